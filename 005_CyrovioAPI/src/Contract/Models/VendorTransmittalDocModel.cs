/*
 * Converts a document on a vendor transmittal between the API model and the
 * VendorTransmittalDocument entity, and keeps its attached files in step with the list the client
 * sends. Reading pulls extra read-only values through linked entities: the VPIS document number
 * and discipline, and the vendor and project via the transmittal and its contract. It also loads
 * the attachments stored for the document. MakeFilledDomainEntity writes back only the document's
 * own fields. saveAttachFiles is a separate step that needs the saved document's id, creates
 * attachments the store does not yet know, and removes stored ones the client left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Contract.BusinessLayer;

namespace Cyrovio.Api.Contract.Models
{
    public class VendorTransmittalDocModel : BaseModel<VendorTransmittalDocument>
    {
        public VendorTransmittalDocModel()
          {
                // Only this constructor starts with an empty list; the entity constructor sets
                // fileAttachs from the stored attachments instead.
                fileAttachs = new List<AttachedFileModel>();
          }

        public VendorTransmittalDocModel(VendorTransmittalDocument c)
        {
            FillFromDomainEntity(c);
        }
        public int vendorTransmittalId { get; set; }
		public LookupValue vpis { get; set; }
        public Int32? sheetNo { get; set; }
        public string revision { get; set; }
        public string fileDirection { get; set; }
        public Int32? currentState { get; set; }
       
        public string discipline { get; set; }
        public Guid projectId { get; set; }
        public int disciplineId { get; set; }
        public string vendor { get; set; }
   public bool isVendorIssue { get; set; }
        public DateTime? deadline { get; set; }
       public LookupValue purposeOfIssue { get; set; }
        public List<AttachedFileModel> fileAttachs { get; set; }

        
		public override void FillFromDomainEntity()
		{
            var _cm = new ContractManager();
            var c = _cm.MakeTransmittalDocumentInstance();
            c.ID = id;
		    if (c.FillFromContext())
		        FillFromDomainEntity(c);
		}
		
		public override void FillFromDomainEntity(VendorTransmittalDocument entity)
		{
			base.FillFromDomainEntity(entity);
			vendorTransmittalId = entity.VendorTransmittalID;
          // The VPIS, transmittal and contract navigation values must all resolve here, since each
          // is dereferenced with no null check.
          vpis =new LookupValue{id=entity.VPISID,title = entity.VPISInfo.DomainEntity.DocumentNo};
		  sheetNo = entity.SheetNo;
          description = entity.Description;
          revision = entity.Revision;
          fileDirection = entity.FileDirection;
          currentState = entity.CurrentState;
          deadline = entity.Deadline;
		  discipline =entity.VPISInfo.DomainEntity.DesciplineName;
          disciplineId=entity.VPISInfo.DomainEntity.DesciplineID;
          vendor = entity.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.VendorTitle;
          projectId=entity.VendorTransmittalInfo.DomainEntity.ProjectID;
          purposeOfIssue = new LookupValue
          {
              id = entity.PurposeOfIssueID,
              title = entity.PurposeOfIssue
          };

          var am = new AttachFileManager();
            // Attachments are found by this document's id together with the VendorTransmittalDoc
            // entity type.
            fileAttachs = am.GetAttachedFiles(entity.ID, EntityType.VendorTransmittalDoc).Select(a => new AttachedFileModel(a)).ToList();
        }

		
      public VendorTransmittalDocument MakeFilledDomainEntity()
		{
            var _cm = new ContractManager();
            var c = _cm.MakeTransmittalDocumentInstance();
            c.ID =id;
            c.FillFromContext();
            // vpis and purposeOfIssue are read without null checks, so the client must always send
            // both; discipline, vendor and projectId are never written back.
            c.VPISID = vpis.id;
		    c.VendorTransmittalID = vendorTransmittalId;
		    c.Description = description;
		    c.SheetNo = sheetNo;
		    c.Revision = revision;
		    c.Deadline = deadline == null ? (DateTime?)null : deadline.Value.ToLocalTime();
			c.FileDirection = fileDirection;
          c.PurposeOfIssueID = purposeOfIssue.id;
		      c.CurrentState = currentState;
			return c;
		}

        public bool saveAttachFiles(ref List<ServerError> error, int docId)
        {
            var am = new AttachFileManager();
            // This list is taken before any new file is saved, so files created in the loop can
            // never be picked for removal below.
            var currAttaches = am.GetAttachedFiles(docId, EntityType.VendorTransmittalDoc).ToList();
            foreach (var f in fileAttachs)
            {
                var a = am.MakeAttachedFileInstance();
                a.ID = f.id;
                // A file whose id matches a stored attachment is left as it is; only ids
                // FillFromContext cannot match are built from the model and saved.
                if (!a.FillFromContext())
                {
                    a = f.MakeFilledDomainEntity();
                    a.EntityID = docId;
                    a.EntityType = EntityType.VendorTransmittalDoc;
                    // The first failed save returns false at once, so later files are not saved
                    // and no removals happen.
                    if (!a.Save(ref error)) return false;
                }
            }

            // Stored attachments whose ID is absent from the incoming list are removed; for
            // example stored {1, 2} and incoming {2, 7} saves 7 if unknown and removes 1.
            currAttaches.Where(p => !fileAttachs.Select(v => v.id).Contains(p.ID)).ToList().ForEach(p =>
            {
                // The state is marked Deleted before Remove is called.
                p.State = States.Deleted;
                p.Remove();
            });


            return true;
        }
    }
}
