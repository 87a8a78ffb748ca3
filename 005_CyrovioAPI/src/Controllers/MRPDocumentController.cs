/*
 * Serves HTTP endpoints under api/mrpdocument to read, save and delete MRP documents and to list
 * documents for an id. Each action creates its own ProcurementManager or domain entity and
 * converts between MRPDocumentModel and MRPDocument. Read results are wrapped in SingleResultModel
 * or ListResultModel and sent with status 200. Save and delete return the entity ID on success; on
 * failure the ServerError list goes through ErrorParser and is returned with status 500. Post and
 * Delete carry JwtAuthentication, and Delete also carries Authorize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Net.Http;
using System.Net;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Procurement.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.AttachFile.BusinessLayer;

namespace Cyrovio.Api.Controllers
{
    [RoutePrefix("api/mrpdocument")]
    public class MRPDocumentController : BaseController<MRPDocumentModel>
    {
        #region Controller Methods

        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ProcurementManager pm = new ProcurementManager();
            MRPDocument ci = pm.MakeMRPDocumentInstance();

            SingleResultModel<MRPDocumentModel> result = new SingleResultModel<MRPDocumentModel>();

            // When fillFromContext returns false, result.model is never set, but the response is
            // still 200 rather than a not-found status.
            if (fillFromContext(ci, id))
                result.model = new MRPDocumentModel(ci);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody] MRPDocumentModel doc)
        {
            List<ServerError> error = new List<ServerError>();

            MRPDocument entity = doc.MakeFilledDomainEntity();

            // Attachments are saved against entity.ID, so they run only after the document save
            // succeeds; if the attachment step fails, the document stays saved and the 500
            // response is still returned.
            if (entity.Save(ref error))
            {
                if (doc.saveAttachFiles(ref error, entity.ID))
                    return ResponseMessage(Request.CreateResponse(entity.ID));
            }

            ErrorParser ep = new ErrorParser();

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ep.MakeErrorMessages(error)));

        }

        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody] MRPDocumentModel doc)
        {
            List<ServerError> error = new List<ServerError>();

            MRPDocument entity = doc.MakeFillDelete();

            // Remove takes no error list, so nothing is added to error on this path.
            if (entity.Remove())
            {
                AttachFileManager afm = new AttachFileManager();
                // Attached files are looked up and removed only after the document itself was
                // removed.
                var files = afm.GetAttachedFiles(entity.ID, Cyrovio.Common.BusinessLayer.Enums.EntityType.MRPDocument).ToList();

                files.ForEach(p =>
                {
                    // Each file is marked Deleted before Remove is called on it; the result of
                    // each Remove is ignored, and the ID is returned either way.
                    p.State = Cyrovio.Common.BusinessLayer.States.Deleted;
                    p.Remove();
                });

                return ResponseMessage(Request.CreateResponse(entity.ID));
            }

            ErrorParser ep = new ErrorParser();

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ep.MakeErrorMessages(error)));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetMRTDocuments(int id)
        {

            ProcurementManager pm = new ProcurementManager();
            // An empty source list yields an empty data list, still with status 200.
            var docs = pm.GetMRPDocuments(id).Select(e => new MRPDocumentModel(e)).ToList();
            ListResultModel<MRPDocumentModel> lm = new ListResultModel<MRPDocumentModel>();

            lm.data = docs;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, lm));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetNotMRDocuments(Guid id)
        {

            ProcurementManager pm = new ProcurementManager();
            // Maps DocShortName to title and DocTitle to name on a Guid-keyed lookup entry.
            var docs = pm.GetNotMRDocuments(id).Select(e => new LookupGuidValue() { id = e.Id, title = e.DocShortName, name = e.DocTitle }).ToList();
            ListResultModel<LookupGuidValue> lm = new ListResultModel<LookupGuidValue>();

            lm.data = docs;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, lm));
        }

        #endregion Controller Methods
    }
}
