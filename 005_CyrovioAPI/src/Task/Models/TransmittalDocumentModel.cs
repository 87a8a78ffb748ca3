/*
 * Carries a transmittal document and its attached files between the API and the business layer in
 * both directions. Reading goes through FillFromDomainEntity, which also loads the document's
 * attachments, or through the PlannedTask constructor, which seeds document fields from a task.
 * Writing goes through MakeFilledDomainEntity, which loads the stored document by id and overlays
 * the model's values, followed by saveAttachFiles once the document id is known. MakeFillDelete
 * only loads the stored entity by id, with no overlay.
 */
using System.Collections.Generic;
using System.Linq;

using BL = Cyrovio.Task.BusinessLayer;
using TaskData = Cyrovio.Task.DataAccessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Task.Controllers;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Task.BusinessLayer;
using AttachFileData = Cyrovio.AttachFile.DataAccessLayer;
using Cyrovio.API.Common.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Enums;

namespace Cyrovio.Api.Task.Models
{
    public class TransmittalDocumentModel : BaseModel<BL.TransmittalDocument>
    {

        /// <summary>
        /// Every constructor creates fileAttachs first, so later code can enumerate it without a
        /// null check.
        /// </summary>
        public TransmittalDocumentModel()
        {
            fileAttachs = new List<AttachedFileModel>();
        }

        public TransmittalDocumentModel(BL.TransmittalDocument d)
        {
            fileAttachs = new List<AttachedFileModel>();
            FillFromDomainEntity(d);
        }

        /// <summary>
        /// Only the fields that a task and a document share are copied. taskId, parentId, sheetNo
        /// and pageType stay null, as do transmittal and purposeOfIssue.
        /// </summary>
        public TransmittalDocumentModel(PlannedTask task)
        {
            fileAttachs = new List<AttachedFileModel>();
            FillFromTaskDomainEntity(task);
        }

        public TransmittalModel transmittal { get; set; }

        public int? taskId { get; set; }

        public string documentNo { get; set; }

        public string documentTitle { get; set; }

        public System.Guid projectId { get; set; }

        public int? parentId { get; set; }

        public int disciplineId { get; set; }

        public string disciplineName { get; set; }

        public string revision { get; set; }

        public int? sheetNo { get; set; }

        public int? pageType { get; set; }

        public LookupValue purposeOfIssue { get; set; }

        public List<AttachedFileModel> fileAttachs { get; set; }


        public override void FillFromDomainEntity()
        {
            BL.DocumentManager mgr = new BL.DocumentManager();

            BL.TransmittalDocument d = mgr.MakeTransmittalDocInstance();

            d.ID = this.id;

            if (d.FillFromContext())
                FillFromDomainEntity(d);
        }

        public override void FillFromDomainEntity(BL.TransmittalDocument entity)
        {
            base.FillFromDomainEntity(entity);





            taskId = entity.TaskID;
            disciplineId = entity.DisciplineID;
            disciplineName = entity.DisciplineName;
            projectId = entity.ProjectID;
            revision = entity.Revision;
            parentId = entity.ParentID;
            documentTitle = entity.DocumentTitle;
            documentNo = entity.DocumentNo;
            description = entity.Description;


            transmittal = new TransmittalModel()
            {
                id = entity.TransmittalID,
                transmittalDate = entity.transmittalInfo.DomainEntity.TransmittalDate.Date,
                transmittalNo = entity.transmittalInfo.DomainEntity.TransmittalNo,
                transmittalType = (int)entity.transmittalInfo.DomainEntity.TransmittalType
            };

            purposeOfIssue = new LookupValue() { id = entity.PurposeOfIssueID, title = entity.PurposeOfIssue };
            sheetNo = entity.SheetNo;
            pageType = (int)entity.PageType;
            // Fill Attached File
            AttachFileManager mgrF = new AttachFileManager();
            // Attachments are looked up by the document's own ID under EntityType.Document, the
            // same key that saveAttachFiles writes under.
            fileAttachs = mgrF.GetAttachedFiles(entity.ID, EntityType.Document)
                .Select(a => new AttachedFileModel(a)).ToList();


        }
        /// <summary>
        /// Loads the stored document by id, then overwrites only the fields below. The
        /// FillFromContext result is not checked, so the overlay is applied whether or not the load
        /// succeeded.
        /// </summary>
        public BL.TransmittalDocument MakeFilledDomainEntity()
        {
            BL.DocumentManager mgr = new BL.DocumentManager();
            BL.TransmittalDocument d = mgr.MakeTransmittalDocInstance();

            d.ID = this.id;
            d.FillFromContext();

            d.TaskID = taskId;
            d.DisciplineID = disciplineId;
            d.DisciplineName = disciplineName;
            d.ProjectID = projectId;
            d.Revision = revision;
            d.ParentID = parentId;
            d.DocumentTitle = documentTitle;
            d.DocumentNo = documentNo;
            d.Description = description;
            // purposeOfIssue must be non-null, or this throws NullReferenceException.
            d.PurposeOfIssueID = purposeOfIssue.id;
            d.SheetNo = sheetNo;
            // A null pageType becomes PageType 0; a value of 3 is narrowed to byte and cast to
            // PageType 3.
            d.PageType = (PageType)(pageType.HasValue ? (byte)pageType.Value : 0);

            // Without a nested transmittal, the document gets TransmittalID 0.
            d.TransmittalID = transmittal != null ? transmittal.id : 0;


            return d;
        }

        public BL.TransmittalDocument MakeFillDelete()
        {
            BL.DocumentManager mgr = new BL.DocumentManager();
            BL.TransmittalDocument d = mgr.MakeTransmittalDocInstance();
            d.ID = this.id;
            d.FillFromContext();
            return d;
        }

        /// <summary>
        /// docId must be the saved document's id. An item whose id loads is left as stored; any
        /// other item is built from its model, linked to docId and saved. The method returns false
        /// on the first failed save, keeping earlier saves and doing no deletions. Afterwards,
        /// stored files whose ID is not in fileAttachs are marked deleted and removed. For example,
        /// with files 5 and 6 stored and a list holding 6 plus one unloadable item, that item is
        /// saved and 5 is removed.
        /// </summary>
        public bool saveAttachFiles(ref List<ServerError> error, int docId)
        {
            // to delete before remove old and then insert new
            AttachFileManager mgr = new AttachFileManager();
            // The stored list is read before any save, so files added by this call cannot match
            // the deletion filter below.
            List<AttachedFile> fileattachsExistingInDB = mgr.GetAttachedFiles(docId, EntityType.Document).ToList();
            AttachedFile dAttach;
            foreach (var item in this.fileAttachs)
            {
                dAttach = mgr.MakeAttachedFileInstance();
                dAttach.ID = item.id;
                if (!dAttach.FillFromContext())
                {
                    dAttach = item.MakeFilledDomainEntity();
                    dAttach.EntityID = docId;
                    dAttach.EntityType = EntityType.Document;
                    if (dAttach.Save(ref error) == false)
                        return false;
                }
            }
            fileattachsExistingInDB.Where(p => !this.fileAttachs.Select(v => v.id).Contains(p.ID)).ToList().ForEach(p => { p.State = States.Deleted; p.Remove(); });
            return true;
        }
        /// <summary>
        /// DisciplineID and ProjectID must have values, or .Value throws InvalidOperationException.
        /// </summary>
        public void FillFromTaskDomainEntity(PlannedTask entity)
        {
            id = entity.ID;
            disciplineId = entity.DisciplineID.Value;
            disciplineName = entity.DisciplineName;
            projectId = entity.ProjectID.Value;
            revision = entity.Revision;
            documentTitle = entity.DocumentTitle;
            documentNo = entity.DocumentNo;
            
        }
    }



}
