/*
 * Converts between the OfferApprovalFlow domain entity and its API shape, including the files
 * attached to the flow. Reading loads the flow by id, copies its fields and fetches its
 * attachments. Save builds a new flow from the request fields, saves it, then saves each
 * attachment under the new flow ID and the model's entity type, stopping at the first failure.
 */
using System.Collections.Generic;
using System.Linq;
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.API.Common.Models;

namespace Cyrovio.Api.Procurement.Models
{
    public class OfferApprovalModel : BaseModel<OfferApprovalFlow>
    {

        /// <summary>
        /// Starts with an empty attachment list so Save can iterate it when no files are sent.
        /// </summary>
        public OfferApprovalModel() {
            flowAttachs = new List<AttachedFileModel>();
        }

        public OfferApprovalModel(OfferApprovalFlow d) {
            FillFromDomainEntity(d);
        }
        public int entityId { get; set; }
        public EntityType entityType { get; set; }
        public int flowState { get; set; }
        public string comment { get; set; }
        public string creationUser { get; set; }
        public int creationUserId { get; set; }
        public string expertUser { get; set; }
        public int? expertUserId { get; set; }
        public string fileDirection { get; set; }
        public List<AttachedFileModel> flowAttachs { get; set; }

        public override void FillFromDomainEntity() {
            ProcurementManager pm = new ProcurementManager();
            OfferApprovalFlow flow = pm.MakeApprovalInstance();
            flow.ID = id;

            // If FillFromContext fails, nothing is copied.
            if (flow.FillFromContext())
                FillFromDomainEntity(flow);
        }

        public override void FillFromDomainEntity(OfferApprovalFlow entity)
        {
            AttachFileManager afm = new AttachFileManager();
            base.FillFromDomainEntity(entity);
            entityId = entity.EntityID;
            entityType = entity.EntityType;
            comment = entity.Comment;
            flowState = entity.FlowState;
            creationUser = entity.CreationUser;
            expertUser = entity.ExpertUser;
            expertUserId = entity.ExpertUserID;
            creationUserId = entity.CreationUserID;
            this.creationDate = entity.CreationDate;
            fileDirection = entity.FileDirection;
            // Attachments are looked up by the flow's own ID together with the flow's EntityType.
            flowAttachs = afm.GetAttachedFiles(entity.ID, entity.EntityType).Select(a => new AttachedFileModel(a)).ToList();
        }
        
        /// <summary>
        /// A fresh instance is used with no ID set and no load, so each call saves a new flow;
        /// creation user and date are not copied from the model.
        /// </summary>
        public bool Save(ref List<ServerError> error) {

            ProcurementManager pm = new ProcurementManager();
            OfferApprovalFlow flow = pm.MakeApprovalInstance();
            flow.FlowState = this.flowState;
            flow.Comment = this.comment;
            flow.ExpertUserID = this.expertUserId;
            flow.EntityID = this.entityId;
            flow.EntityType = this.entityType;
            flow.FileDirection = this.fileDirection;
            if (flow.Save(ref error)) {
                AttachFileManager afm=new AttachFileManager();
                foreach(AttachedFileModel flowAttach in this.flowAttachs){
                    AttachedFile flowAT = flowAttach.MakeFilledDomainEntity();
                    // Each attachment is linked to the ID the flow received from its save, so this
                    // must follow the flow save.
                    flowAT.EntityID = flow.ID;
                    flowAT.EntityType = this.entityType;
                    var isSaveAttach = flowAT.Save(ref error);
                    // Returns false at the first failed attachment; the flow and any earlier
                    // attachments stay saved.
                    if (!isSaveAttach) return isSaveAttach;
                    
                }
                return true;
            } else return false;
        }

    }
}
