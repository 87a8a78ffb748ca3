/*
 * Maps approval entries of a planned task between the API shape and the TaskApproval domain
 * entity, including the files attached to each entry. Reading copies the entity's fields and looks
 * up its attachments under EntityType.TaskApproval. Save always stores a fresh approval for the
 * task in entityId and then stores each attachment against the new approval's id.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.Api.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Task.BusinessLayer;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Task.Models
{
    /// <summary>
    /// مدل تائیدات استانداردهای برنامه ریزی شده
    /// </summary>
    public class TaskApprovalModel : BaseModel<TaskApproval>
    {
        #region ctor
        public TaskApprovalModel()
        {
            // flowAttachs starts empty so Save can loop over it even when no attachments were
            // sent.
            flowAttachs = new List<AttachedFileModel>();
        }

        /// <summary>
        /// دریافت یک برنامه
        /// </summary>
        /// <param name="d"></param>
        public TaskApprovalModel(TaskApproval d)
        {
            this.FillFromDomainEntity(d);
        }
        #endregion

        #region properties
        /// <summary>
        /// شماره برنامه
        /// </summary>
        public int entityId { get; set; }

        /// <summary>
        /// فرایند
        /// </summary>
        public int flowState { get; set; }

        /// <summary>
        /// توضیحات
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// مهندس
        /// </summary>
        public string creationUser { get; set; }

        /// <summary>
        /// مهندس - کد
        /// </summary>
        public int creationUserId { get; set; }

        /// <summary>
        /// کارشناس
        /// </summary>
        public string expertUser { get; set; }

        /// <summary>
        /// کارشناس - کد
        /// </summary>
        public int? expertUserId { get; set; }

        public string fileDirection { get; set; }

        public string rev { get; set; }

        /// <summary>
        /// پیوست ها
        /// </summary>
        public List<AttachedFileModel> flowAttachs { get; set; }

        #endregion

        #region operations

        /// <summary>
        /// فیلددومین خودش
        /// </summary>
        public override void FillFromDomainEntity()
        {
            TaskManager hm = new TaskManager();
            TaskApproval d = hm.MakeApprovalInstance();
            d.ID = this.id;

            // If no stored approval has this id, the model stays unchanged.
            if (d.FillFromContext())
                FillFromDomainEntity(d);
        }

        /// <summary>
        /// فیل شدن از دومین
        /// </summary>
        public override void FillFromDomainEntity(TaskApproval entity)
        {
            var fm = new AttachFileManager();

            base.FillFromDomainEntity(entity);
            comment = entity.Comment;
            flowState = entity.FlowState;
            creationUser = entity.CreationUser;
            expertUser = entity.ExpertUser;
            expertUserId = entity.ExpertUserID;
            creationUserId = entity.CreationUserID;
            creationDate = entity.CreationDate;
            fileDirection = entity.FileDirection;
            // Attachments are keyed by approval id with EntityType.TaskApproval, kept apart from
            // the task's own files that use EntityType.Task.
            flowAttachs = fm.GetAttachedFiles(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.TaskApproval)
                .Select(a => new AttachedFileModel(a)).ToList();
        }

        /// <summary>
        /// ذخیره
        /// </summary>
        /// <returns></returns>
        public bool Save(ref List<ServerError> error)
        {
            TaskManager hm = new TaskManager();
            // No ID is set on the new instance, so every call adds another approval record for the
            // task rather than editing an existing one.
            TaskApproval d = hm.MakeApprovalInstance();
            d.FlowState = this.flowState;
            d.Comment = this.comment;
            d.ExpertUserID = this.expertUserId;
            d.TaskID = this.entityId;
            d.FileDirection = this.fileDirection;
            if (d.Save(ref error))
            {
                //ذخیره پیوست ها
                var fm = new AttachFileManager();
                foreach (var a in flowAttachs)
                {
                    var f = a.MakeFilledDomainEntity();
                    // d.ID is read after the approval's Save to link each attachment to the record
                    // just stored.
                    f.EntityID = d.ID;
                    f.EntityType = Cyrovio.Common.BusinessLayer.Enums.EntityType.TaskApproval;
                    var r = f.Save(ref error);
                    // The first failing attachment ends Save with false; the approval and any
                    // attachments saved before it remain stored.
                    if (!r)
                        return r;
                }
                return true;
            }
            return false;
        }
        #endregion
    }
}
