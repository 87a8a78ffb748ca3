/*
 * Maps one MRP document record between the procurement business layer and an API model, holding
 * the linked document as an id/title pair plus its attached files. The parameterless
 * FillFromDomainEntity loads the record by the model's id and, when that load succeeds, hands it
 * to the entity overload, which also queries the record's attachments under entity type
 * MRPDocument. MakeFilledDomainEntity and MakeFillDelete both start from the stored record for the
 * same id. saveAttachFiles then syncs the attachments stored for a document id with
 * documentAttachs, adding new files and removing missing ones.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Procurement.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Cyrovio.Api.Procurement.Models
{
    public class MRPDocumentModel : BaseModel<MRPDocument>
    {
        /// <summary>
        /// Starts with an empty attachment list, so saveAttachFiles can loop over it even when no
        /// attachments were supplied.
        /// </summary>
        public MRPDocumentModel()
        {
            documentAttachs = new List<AttachedFileModel>();
        }

        /// <summary>
        /// Here documentAttachs is set by the fill, from the attachments stored for d.ID, instead
        /// of starting empty.
        /// </summary>
        public MRPDocumentModel(MRPDocument d)
        {
            FillFromDomainEntity(d);
        }
        public LookupGuidValue document { get; set; }

        public int mrpId { get; set; }
        public List<AttachedFileModel> documentAttachs { get; set; }
        public override void FillFromDomainEntity()
        {
            ProcurementManager mgrProcurement = new ProcurementManager();

            // The id is set before FillFromContext; when that call returns false the model keeps
            // its current values.
            MRPDocument mrpDocument = mgrProcurement.MakeMRPDocumentInstance(); mrpDocument.ID = this.id;

            if (mrpDocument.FillFromContext())
                FillFromDomainEntity(mrpDocument);
        }

        public override void FillFromDomainEntity(MRPDocument entity)
        {
            base.FillFromDomainEntity(entity);
            AttachFileManager mgrAttachFile = new AttachFileManager();
            this.mrpId = entity.MRPID;

            this.document = new LookupGuidValue
            {
                id = entity.DocumentID,
                title = entity.DocumentTitle
            };
            // Attachments are keyed by the entity's ID and EntityType.MRPDocument, the same key
            // saveAttachFiles reads and writes.
            this.documentAttachs = mgrAttachFile.GetAttachedFiles(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPDocument)
                    .Select(a => new AttachedFileModel(a)).ToList();
        }
        public MRPDocument MakeFilledDomainEntity()
        {
            ProcurementManager mgrmrpDocument = new ProcurementManager();
            MRPDocument mrpDocument = mgrmrpDocument.MakeMRPDocumentInstance();
            mrpDocument.ID = id;
            // Loading the stored record first keeps its values for any field not set below;
            // document must be non-null, since both its id and title are read.
            mrpDocument.FillFromContext();
            mrpDocument.DocumentID = document.id;
            mrpDocument.MRPID = mrpId;
            mrpDocument.DocumentTitle = this.document.title;
            return mrpDocument;
        }

        /// <summary>
        /// Returns the stored record for the model's id; no other model field is copied onto it.
        /// </summary>
        public MRPDocument MakeFillDelete()
        {
            ProcurementManager mgrmrpDocument = new ProcurementManager();
            MRPDocument mrpDocument = mgrmrpDocument.MakeMRPDocumentInstance();
            mrpDocument.ID = id;
            mrpDocument.FillFromContext();

            return mrpDocument;
        }
        public bool saveAttachFiles(ref List<ServerError> error, int docId)
        {
            AttachFileManager mgrAttach = new AttachFileManager();
            // This list is taken before the loop, so files saved in the loop are not in it and
            // cannot be removed below.
            List<AttachedFile> attachFiles = mgrAttach.GetAttachedFiles(docId, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPDocument).ToList();

            foreach (AttachedFileModel file in this.documentAttachs)
            {

                AttachedFile attachFile = mgrAttach.MakeAttachedFileInstance();
                attachFile.ID = file.id;
                // A file whose id already loads is left as is; only files that don't load are
                // built from the model, bound to docId and saved, and the first failed save
                // returns false before any removal.
                if (!attachFile.FillFromContext())
                {
                    attachFile = file.MakeFilledDomainEntity();
                    attachFile.EntityID = docId;
                    attachFile.EntityType = Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPDocument;
                    if (!attachFile.Save(ref error))
                        return false;
                }
            }

            // Any stored file whose id is not in documentAttachs is marked for delete and removed;
            // a removal that fails makes the result false.
            bool removed = true;
            attachFiles.Where(p => ! this.documentAttachs.Select(v => v.id).Contains(p.ID)).ToList().ForEach(p => {
                p.State = Cyrovio.Common.BusinessLayer.States.Delete;
                removed &= p.Remove();
            });

            return removed;
        }
    }
}
