/*
 * Maps a transmittal document to a summary API model without attached files, loading it through
 * DocumentManager by id when no instance is passed. Besides the document's own fields, it builds a
 * small nested TransmittalModel from the parent transmittal's number, type and date, so a caller
 * can see which transmittal the document belongs to.
 */
using BL = Cyrovio.Task.BusinessLayer;
using TaskData = Cyrovio.Task.DataAccessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Api.Task.Controllers;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Task.BusinessLayer;


namespace Cyrovio.Api.Task.Models
{
    public class SummatyTransmittalDocumentModel : BaseModel<BL.TransmittalDocument>
    {

        public SummatyTransmittalDocumentModel()
        {

        }

        public SummatyTransmittalDocumentModel(BL.TransmittalDocument d)
        {
            FillFromDomainEntity(d);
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


        /// <summary>
        /// Loads by this.id; a false result from FillFromContext leaves every field untouched.
        /// </summary>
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


            // The parameterless TransmittalModel constructor is used here, so the nested model's
            // transmittalDocuments stays null and no document list is built back from the parent.
            // entity.transmittalInfo and its DomainEntity must be non-null, or this throws
            // NullReferenceException. The date is reduced to its day.
            transmittal = new TransmittalModel()
            {
                id = entity.TransmittalID,
                transmittalDate = entity.transmittalInfo.DomainEntity.TransmittalDate.Date,
                transmittalNo = entity.transmittalInfo.DomainEntity.TransmittalNo,
                transmittalType = (int)entity.transmittalInfo.DomainEntity.TransmittalType
            };

            purposeOfIssue = new LookupValue() { id = entity.PurposeOfIssueID, title = entity.PurposeOfIssue };
            sheetNo = entity.SheetNo;
            // PageType is cast to int, so pageType always has a value after this fill even though
            // the property is nullable.
            pageType = (int)entity.PageType;


        }


    }
}
