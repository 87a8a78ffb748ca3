/*
 * Maps a vendor transmittal document and its approval history into an API model, and records a new
 * approval step for a document. A model is filled either from an entity passed in or by loading
 * the entity through its inherited id; the fill pulls VPIS, vendor and project details from the
 * entity's linked records. The fill also loads the approval steps and the document's attachments
 * through ContractManager and AttachFileManager. saveApprovalState builds a VendorApprovalModel
 * from this model's comment, expert and attachments plus the document's current state, and hands
 * the save to it.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Contract.BusinessLayer;
using Cyrovio.Contract.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Contract.Models
{
    public class VDRApprovalModel : Api.Common.Models.BaseModel<Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument>
    {
        public VDRApprovalModel()
        {
            vendorAttachs=new List<AttachedFileModel>();
            vendorFlowStates= new List<VendorApprovalModel>();
        }

        /// <summary>
        /// Fills from the given entity only: unlike the parameterless constructor it does not
        /// create the two lists first, and the fill assigns vendorFlowStates but never
        /// vendorAttachs.
        /// </summary>
        public VDRApprovalModel(Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument c)
        {
            FillFromDomainEntity(c);
        }
        public LookupValue vpis { get; set; }
        public string discipline { get; set; }
        public string vendor { get; set; }
        public string revision { get; set; }
        public int? currentState { get; set; }
        public DateTime? deadline { get; set; }
        public string purposeOfIssue { get; set; }
        public Guid projectId { get; set; }
        public int disciplineId { get; set; }
        public LookupValue toExpert { get; set; }
        public string comment { get; set; }
        public VendorOffer vendorOffer { get; set; }
        public List<AttachedFileModel> vendorAttachs { get; set; }
        public List<VendorApprovalModel> vendorFlowStates { get; set; }

        /// <summary>
        /// Loads by the inherited id: a fresh entity gets that ID and FillFromContext loads it;
        /// when that returns false the model keeps its current values.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var manager = new ContractManager();
            Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument entity = manager.MakeTransmittalDocumentInstance();

            entity.ID = id;
            if (entity.FillFromContext())
                FillFromDomainEntity(entity);

        }

        public override void FillFromDomainEntity(Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument entity)
        {
            var manager = new ContractManager();
            AttachFileManager attachManager = new AttachFileManager();
            base.FillFromDomainEntity(entity);

            vpis = new LookupValue
            {
                id = entity.VPISID,
                title = entity.VPISInfo.DomainEntity.DocumentNo
            };
            discipline = entity.VPISInfo.DomainEntity.DesciplineName;
            disciplineId = entity.VPISInfo.DomainEntity.DesciplineID;
            vendor = entity.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.VendorTitle;
            projectId = entity.VendorTransmittalInfo.DomainEntity.ProjectID;
            description = entity.Description;
            revision = entity.Revision;
            deadline = entity.Deadline;
            purposeOfIssue = entity.PurposeOfIssue;
            currentState = entity.CurrentState;
            // Steps are listed in ascending ID order; VDREmail sorts the same flows descending to
            // pick the latest step.
            vendorFlowStates = manager.GetApprovalFlows(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.Vendor_Transmittal_Document)
                    .OrderBy(x=>x.ID).Select(a => (new VendorApprovalModel(a))).ToList();



            // The document's attachments land in vendorOffer.vendorAttachs, not in the top-level
            // vendorAttachs, and are looked up with EntityType.VendorTransmittalDoc, a different
            // member from the Vendor_Transmittal_Document used for the flows.
            vendorOffer = new VendorOffer
            {
                fileDirection=entity.FileDirection,
                deadline=entity.Deadline,
                vendorAttachs = attachManager.GetAttachedFiles(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.VendorTransmittalDoc)
       .Select(a => new AttachedFileModel(a)).ToList()
            };
            
    }
        /// <summary>
        /// Returns the result of VendorApprovalModel.Save, with any errors added to error; the step
        /// takes its state from vendorDoc, but its comment, expert and attachments come from this
        /// model.
        /// </summary>
        public bool saveApprovalState(ref List<ServerError> error, VendorTransmittalDocument vendorDoc)
        {
            VendorApprovalModel approvalModel = new VendorApprovalModel();
            // CurrentState must have a value, or .Value throws InvalidOperationException; the byte
            // cast keeps 0 to 255 unchanged, so state 6 is stored as 6.
            approvalModel.flowState = (byte)(vendorDoc.CurrentState).Value;
            approvalModel.entityId = vendorDoc.ID;
            approvalModel.comment = comment;
            approvalModel.entityType = Cyrovio.Common.BusinessLayer.Enums.EntityType.Vendor_Transmittal_Document;
            approvalModel.expertUserId = toExpert == null ? (int?)null : toExpert.id;
            // These are the top-level vendorAttachs, so the step saves whatever list the caller
            // put there, not the attachments loaded into vendorOffer.
            approvalModel.flowAttachs = vendorAttachs;
            return approvalModel.Save(ref error);
        }




    }
}
