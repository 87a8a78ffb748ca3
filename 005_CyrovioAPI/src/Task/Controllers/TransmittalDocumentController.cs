/*
 * Serves transmittal documents over the api/transmittalDocument routes, in the same style as the
 * transmittal controller. Each read creates a DocumentManager, maps its results into models and
 * returns them in result envelopes with 200 OK. Post saves the document first and only then saves
 * its attached files under the new document's ID. Other actions list approved documents for a
 * project and customer, list issued documents, return purpose-of-issue lookups and fetch one
 * approved document file.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Task.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Task.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;

namespace Cyrovio.Api.Task.Controllers
{
    [RoutePrefix("api/transmittalDocument")]
    public class TransmittalDocumentController : BaseController<TransmittalDocumentModel>
    {
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            DocumentManager documentManager = new DocumentManager();

            TransmittalDocument transmittalDocument = documentManager.MakeTransmittalDocInstance();
            var model = new SingleResultModel<TransmittalDocumentModel>();
            // If the fill fails, model.model stays unassigned and the status is still 200 OK.
            if (fillFromContext(transmittalDocument, id))
                model.model = new TransmittalDocumentModel(transmittalDocument);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody] TransmittalDocumentModel transmittal)
        {
            List<ServerError> err = new List<ServerError>();
            // Converts the posted model into the domain TransmittalDocument that will be saved.
            TransmittalDocument ld = transmittal.MakeFilledDomainEntity();

            // The && short-circuits, so attachments are saved only after the document saves, and
            // they are keyed by its new ID. Both steps add to the same err list. If the
            // attachments fail after a successful save, the reply is still 500.
            if (ld.Save(ref err) && transmittal.saveAttachFiles(ref err, ld.ID))
                return ResponseMessage(Request.CreateResponse(ld.ID));
            else
            {
                ErrorParser ep = new ErrorParser();
                // Errors from either step reach the client through ErrorParser in one 500 reply.
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ep.MakeErrorMessages(err)));
            }

        }

        [HttpGet]
        public ResponseMessageResult AllTransmittalDocuments(Guid id)
        {
            DocumentManager documentManager = new DocumentManager();
            // Each document found for the id is mapped to its summary model; no matches give an
            // empty list.
            List<SummatyTransmittalDocumentModel> withResult = (from itm in documentManager.GetTransmittalDocumernts(id)
                                                                select new SummatyTransmittalDocumentModel(itm)).ToList();

            ListResultModel<SummatyTransmittalDocumentModel> result = new ListResultModel<SummatyTransmittalDocumentModel>();
            result.data = withResult;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        /// <summary>
        /// Delete is a POST that needs both JWT authentication and Authorize, and it returns the
        /// removed entity's ID on success.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody] TransmittalDocumentModel transmittal)
        {
            List<ServerError> err = new List<ServerError>();
            TransmittalDocument ld = transmittal.MakeFillDelete();

            if (ld.Remove())
                return ResponseMessage(Request.CreateResponse(ld.ID));
            else
            {
                ErrorParser ep = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ep.MakeErrorMessages(err)));
            }

        }


        [HttpGet]
        [Route("AllApprovedDocuments/{projectId}/{customerId}")]
        public ResponseMessageResult AllApprovedDocuments(Guid projectId, Guid customerId)
        {
            DocumentManager documentManager = new DocumentManager();
            // Both the project and the customer GUID must come from the route; the results use the
            // full TransmittalDocumentModel, not the summary one.
            List<TransmittalDocumentModel> withResult = (from itm in documentManager.GetTaskApprovedDocumernts(projectId, customerId)
                                                         select new TransmittalDocumentModel(itm)).ToList();

            ListResultModel<TransmittalDocumentModel> result = new ListResultModel<TransmittalDocumentModel>();
            result.data = withResult;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        [HttpGet]
        public ResponseMessageResult IssuedTransmittalDocuments(Guid id)
        {
            DocumentManager documentManager = new DocumentManager();
            // Issued documents for the id are returned as full models, not summaries.
            List<TransmittalDocumentModel> withResult = (from itm in documentManager.GetIssuedTransmittalDocuments(id)
                                                         select new TransmittalDocumentModel(itm)).ToList();

            ListResultModel<TransmittalDocumentModel> result = new ListResultModel<TransmittalDocumentModel>();
            result.data = withResult;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        [HttpGet]
        [Route("GetLookups/{type}")]
        public ResponseMessageResult GetLookups(int type)
        {
            Dictionary<string, List<Common.Models.LookupValue>> result = new Dictionary<string, List<Common.Models.LookupValue>>();
            DocumentManager documentManager = new DocumentManager();
            // Lookup entries carry the integer ID and Title, under the single key
            // "purposeOfIssues", which clients read by name.
            List<Common.Models.LookupValue> purposeOfIssues = (from itm in documentManager.GetPurposeOfIssues(type)
                                                               select new Common.Models.LookupValue()
                                                               {
                                                                   id = itm.ID,
                                                                   title = itm.Title
                                                               }).ToList();

            result.Add("purposeOfIssues", purposeOfIssues);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        [HttpGet]
        public ResponseMessageResult ApprovedDocumentFile(int id)
        {
            DocumentManager documentManager = new DocumentManager();
            // Looks up an approved document file by its integer id and returns it as a
            // TaskApprovalModel.
            TaskApproval taskApproval = documentManager.GetApprovedDocumentFile(id);
            var model = new SingleResultModel<TaskApprovalModel>();
            // A null result leaves the model empty, but the reply is still 200 OK, not 404.
            if (taskApproval != null)
                model.model = new TaskApprovalModel(taskApproval);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

    }
}
