/*
 * Maps one approval step of a vendor transmittal document, with its attachments, to and from the
 * API model. Reading copies the step's fields and loads the files attached under the step's own
 * ID. Save writes a new step entity and then attaches each file to that step's ID, using the
 * model's entity type.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Contract.BusinessLayer;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Contract.Models
{
  public class VendorApprovalModel : Api.Common.Models.BaseModel<Cyrovio.Contract.BusinessLayer.VendorApprovalFlow>
    {
        public VendorApprovalModel()
        {
            flowAttachs = new List<AttachedFileModel>();
        }
        public VendorApprovalModel(Cyrovio.Contract.BusinessLayer.VendorApprovalFlow d)
        {
            FillFromDomainEntity(d);
        }
        public int entityId { get; set; }
        public Cyrovio.Common.BusinessLayer.Enums.EntityType entityType { get; set; }

        public int flowState { get; set; }
        public string comment { get; set; }
        public string creationUser { get; set; }
        public int creationUserId { get; set; }
        public string expertUser { get; set; }
        public int? expertUserId { get; set; }
        public string fileDirection { get; set; }
        public List<AttachedFileModel> flowAttachs { get; set; }

        /// <summary>
        /// Loads by the inherited id; if FillFromContext returns false, the model keeps its current
        /// values.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var manager = new ContractManager();
            Cyrovio.Contract.BusinessLayer.VendorApprovalFlow entity = manager.MakeApprovalInstance();

            entity.ID = id;
            if (entity.FillFromContext())
                FillFromDomainEntity(entity);
        }

        public override void FillFromDomainEntity(Cyrovio.Contract.BusinessLayer.VendorApprovalFlow entity)
        {
            AttachFileManager attachManager = new AttachFileManager();
            base.FillFromDomainEntity(entity);

            entityId = entity.EntityID;
            entityType = entity.EntityType;
            comment = entity.Comment;
            flowState = entity.FlowState;
            creationUser = entity.CreationUser;
            expertUser = entity.ExpertUser;
            expertUserId = entity.ExpertUserID;
            creationUserId=entity.CreationUserID;
            creationDate = entity.CreationDate;
            fileDirection = entity.FileDirection;
            // Attachments are keyed by the step's own ID together with the parent entity's type,
            // the same pair Save writes for them below.
            flowAttachs = attachManager.GetAttachedFiles(entity.ID, entity.EntityType).Select(a => new AttachedFileModel(a)).ToList();
        }


        /// <summary>
        /// Builds the step on a fresh instance, so the creation user and date, the expert name and
        /// the id are not copied; it returns false as soon as the step or any attachment fails to
        /// save, with the errors in error.
        /// </summary>
        public bool Save( ref List<ServerError> error)
        {
            var manager = new ContractManager();
            var entity= manager.MakeApprovalInstance();
            entity.FlowState = flowState;
            entity.Comment = comment;
            entity.ExpertUserID = expertUserId;
            entity.EntityID = entityId;
            entity.EntityType= entityType;
            entity.FileDirection = fileDirection;

            var saved = entity.Save(ref error);

            if (saved)
            {

                AttachFileManager attachmanager = new AttachFileManager();
                foreach (var item in flowAttachs)
                {
                    var a = item.MakeFilledDomainEntity();
                    // entity.ID is read after the step's Save, so each file is linked to the ID
                    // the step carries once it has been saved.
                    a.EntityID = entity.ID;
                    a.EntityType = entityType;
                    var SaveFile=a.Save(ref error);
                    // Files saved before a failing one stay saved, and nothing here undoes them or
                    // the step.
                    if (!SaveFile)
                        return SaveFile;
                }
                // An empty flowAttachs list also reaches here, so a saved step with no files
                // returns true.
                return true;
            }

            return saved;



        }



    }
}
