/*
 * Maps a vendor correspondence flow record between the business layer and the API shape, in both
 * directions. Reading goes through FillFromDomainEntity: the parameterless overload loads the
 * record by id, and the entity overload copies its fields. It also pulls the flow's approval-step
 * history and, when the record has a parent, the parent's direction, deadline and first
 * attachments. Writing goes through MakeFilledDomainEntity, which reloads the stored record by id
 * and overwrites it with the model's values. saveApprovalState then records an approval step for a
 * flow, carrying the model's comment, expert and attachments.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Procurement.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Procurement.Models
{
    public class MRPVendorFlowModel : BaseModel<MRPVendorFlow>
    {
        /// <summary>
        /// Starts both lists empty so a model built for input has no null collections; the entity
        /// constructor below does not set them up front.
        /// </summary>
        public MRPVendorFlowModel()
        {
            vendorAttachs = new List<AttachedFileModel>();
            vendorFlowStates = new List<OfferApprovalModel>();
        }

        public MRPVendorFlowModel(MRPVendorFlow d)
        {
            FillFromDomainEntity(d);
        }

        public string letterNo { get; set; }
        public string subject { get; set; }
        public string mrpNo { get; set; }
        public string discipline { get; set; }
        public int disciplineId { get; set; }
        public Guid projectId { get; set; }
        public int? parentId { get; set; }
        /// <summary>
        /// id holds the MRP-vendor link id (MRPVendorID), not the vendor's own id, while title is
        /// the vendor's name.
        /// </summary>
        public LookupValue vendor { get; set; }
        /// <summary>
        /// Used on input only and never filled from the entity: it picks the initial state of a new
        /// flow and the expert on the saved approval step.
        /// </summary>
        public LookupValue toExpert { get; set; }
        public System.DateTime? letterDate { get; set; }
        public System.DateTime? deadline { get; set; }
        public string fileDirection { get; set; }
        public bool direction { get; set; }
        public int correspondenceType { get; set; }
        public int vendorFlowStatus { get; set; }
        public int currentState { get; set; }
        public string comment { get; set; }
        public VendorOffer vendorOffer { get; set; }
        public List<AttachedFileModel> vendorAttachs { get; set; }
        public List<OfferApprovalModel> vendorFlowStates { get; set; }

        public override void FillFromDomainEntity()
        {
            var pm = new ProcurementManager();
            var fr = pm.MakeMRPVendorFlowInstance();
            fr.ID = id;
            // Loads the stored flow by the model's id; when FillFromContext reports failure the
            // model keeps its current values.
            if (fr.FillFromContext())
                FillFromDomainEntity(fr);
        }

        public override void FillFromDomainEntity(MRPVendorFlow entity)
        {
            var pm = new ProcurementManager();
            base.FillFromDomainEntity(entity);
            subject = entity.Subject;
            letterNo = entity.LetterNo;
            letterDate = entity.LetterDate;
            description = entity.Description;
            creationDate = entity.CreationDate;
            deadline = entity.DeadLine;
            fileDirection = entity.FileDirection;
            vendor = new LookupValue
            {
                title = entity.VendorInfo.DomainEntity.Name,
                id = entity.MRPVendorID
            };
            vendorFlowStatus = (int)entity.VendorFlowStatus;
            direction = entity.Direction;
            correspondenceType = (int)entity.CorrespondenceType;
            currentState = (int)entity.CurrentState;
            parentId = entity.ParentID;
            mrpNo = entity.MRPInfo.DomainEntity.MRPNo;
            projectId = entity.MRPInfo.DomainEntity.ProjectID;
            discipline = entity.MRPInfo.DomainEntity.DesciplineName;
            disciplineId = entity.MRPInfo.DomainEntity.DisciplineID;

            // The approval-step history of this flow, oldest first by ID, rebuilt on every fill.
            vendorFlowStates = pm.GetApprovalFlows(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPVendorFlow).OrderBy(x => x.ID)
                .Select(a => new OfferApprovalModel(a)).ToList();

            var am = new AttachFileManager();

            // For a flow with a parent, the parent's direction, deadline and attachments are
            // exposed as vendorOffer; without a parent, vendorOffer is not assigned here.
            if (entity.ParentID.HasValue)
            {
                var parentFlows = pm.GetApprovalFlows(entity.ParentID.Value, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPVendorFlow).OrderByDescending(x => x.ID)
                .Select(a => new OfferApprovalModel(a)).ToList();
                vendorOffer = new VendorOffer
                {
                    fileDirection = entity.Parent.DomainEntity.FileDirection,
                    deadline = entity.Parent.DomainEntity.DeadLine,
                    vendorAttachs = parentFlows.Count > 0 ?
                    am.GetAttachedFiles(parentFlows.OrderBy(x => x.id).FirstOrDefault().id, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPVendorFlow).Select(a => new AttachedFileModel(a)).ToList() : new List<AttachedFileModel>()
                };
            }
            // Attachments are read only when direction is true, again from the lowest-ID step;
            // with direction false this method does not assign vendorAttachs.
            if (direction)
            {

                if (vendorFlowStates.Count > 0)
                    vendorAttachs = am.GetAttachedFiles(vendorFlowStates.OrderBy(x => x.id).FirstOrDefault().id, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPVendorFlow).Select(a => new AttachedFileModel(a)).ToList();
                else
                    vendorAttachs = new List<AttachedFileModel>();
            }

        }

        /// <summary>
        /// Reloads the stored flow by id (0 for a new one) and overwrites it, so fields the model
        /// does not carry keep their stored values. vendor must be non-null, since its id is read
        /// unconditionally.
        /// </summary>
        public MRPVendorFlow MakeFilledDomainEntity()
        {
            var pm = new ProcurementManager();
            var si = pm.MakeMRPVendorFlowInstance();
            si.ID = id;
            si.FillFromContext();

            si.MRPVendorID = vendor.id;
            si.LetterNo = letterNo;
            // Both dates are converted to local time before they are stored.
            si.LetterDate = letterDate.HasValue ? letterDate.Value.ToLocalTime() : (DateTime?)null;
            si.Description = description;
            si.FileDirection = fileDirection;
            si.DeadLine = deadline.HasValue ? deadline.Value.ToLocalTime() : (DateTime?)null;
            // The int is narrowed to byte before the enum cast, so in an unchecked context
            // out-of-range values wrap; for example, 300 becomes 44.
            si.VendorFlowStatus = (Cyrovio.Common.BusinessLayer.Enums.VendorFlowStatus)(byte)vendorFlowStatus;
            si.Direction = direction;
            si.CorrespondenceType = (Cyrovio.Common.BusinessLayer.Enums.CorrespondenceType)(byte)correspondenceType;
            si.Subject = subject;
            // A null parentId leaves any stored parent unchanged rather than clearing it.
            if (parentId.HasValue) si.ParentID = parentId;
            // The initial state is chosen only for new records (id 0). Direction true gives Offer;
            // otherwise a null toExpert gives AdminOffer and a set one gives Expert. Existing
            // records keep their state.
            if (id == 0) si.CurrentState = direction ? Cyrovio.Common.BusinessLayer.Enums.VendorFlowState.Offer : toExpert == null ? Cyrovio.Common.BusinessLayer.Enums.VendorFlowState.AdminOffer : Cyrovio.Common.BusinessLayer.Enums.VendorFlowState.Expert;
            return si;
        }

        /// <summary>
        /// Loads the flow by id for deletion without changing any field; the FillFromContext result
        /// is ignored, so the instance is returned whatever it reports.
        /// </summary>
        public MRPVendorFlow MakeFillDelete()
        {
            var pm = new ProcurementManager();
            var fr = pm.MakeMRPVendorFlowInstance();
            fr.ID = id;
            fr.FillFromContext();

            return fr;
        }

        /// <summary>
        /// Builds an approval step for the given flow at its current state, with the model's
        /// comment, attachments and expert (null when toExpert is unset), and saves it. Errors come
        /// back through the ref list, and the return value is Save's result.
        /// </summary>
        public bool saveApprovalState(ref List<ServerError> error, MRPVendorFlow flow)
        {
            var ra = new OfferApprovalModel
            {
                flowState = (int)flow.CurrentState,
                entityId = flow.ID,
                comment = comment,
                entityType = Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPVendorFlow,
                expertUserId = toExpert?.id,
                flowAttachs = vendorAttachs
            };
            return ra.Save(ref error);
        }


    }
    /// <summary>
    /// The parent flow's details shown alongside a reply; it is filled only by
    /// MRPVendorFlowModel.FillFromDomainEntity.
    /// </summary>
    public class VendorOffer
    {
        public VendorOffer()
        {
            vendorAttachs = new List<AttachedFileModel>();
        }
        public string fileDirection { get; set; }
        public System.DateTime? deadline { get; set; }
        public List<AttachedFileModel> vendorAttachs { get; set; }
    }
}
