/*
 * Serves transmittal records over the api/transmittal routes. Reads create their own
 * DocumentManager and wrap what it returns in SingleResultModel or ListResultModel envelopes,
 * always answering 200 OK. Writes turn the posted TransmittalModel into a domain Transmittal and
 * save or remove it: success answers with the entity ID, and failure answers 500 with messages
 * built by ErrorParser. Lookup actions return customers for a project, or the first organization
 * position found through SecurityManager.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Task.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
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
    [RoutePrefix("api/transmittal")]
    public class TransmittalController : BaseController<TransmittalModel>
    {
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            DocumentManager documentManager = new DocumentManager();

            Transmittal transmittal = documentManager.MakeTransmittalInstance();
            var model = new SingleResultModel<TransmittalModel>();
            // When the fill fails, model.model is never assigned, yet the reply is still 200 OK,
            // so callers must check for an empty model rather than the status.
            if (fillFromContext(transmittal, id))
                model.model = new TransmittalModel(transmittal);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody] TransmittalModel transmittal)
        {
            List<ServerError> err = new List<ServerError>();
            // Builds the domain entity from the posted fields; the request model itself is never
            // saved.
            Transmittal ld = transmittal.MakeFilledDomainEntity();

            // Save collects validation or persistence problems into err through the ref argument.
            // On success the body is the saved entity's ID, sent with CreateResponse's default
            // status.
            if (ld.Save(ref err))
                return ResponseMessage(Request.CreateResponse(ld.ID));
            else
            {
                ErrorParser ep = new ErrorParser();
                // ErrorParser turns the collected ServerError list into messages returned as a
                // 500.
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ep.MakeErrorMessages(err)));
            }

        }



        /// <summary>
        /// Deletion uses POST with the model in the body, and it needs the Authorize check as well
        /// as JWT authentication.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody] TransmittalModel transmittal)
        {
            List<ServerError> err = new List<ServerError>();
            // MakeFillDelete builds the entity that Remove acts on; Remove reports only success or
            // failure.
            Transmittal ld = transmittal.MakeFillDelete();

            if (ld.Remove())
                return ResponseMessage(Request.CreateResponse(ld.ID));
            else
            {
                ErrorParser ep = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ep.MakeErrorMessages(err)));
            }

        }

        [HttpGet]
        public ResponseMessageResult AllTransmittal(Guid id)
        {
            DocumentManager documentManager = new DocumentManager();
            // Each transmittal returned for the id becomes a SummaryTransmittalModel; no matches
            // give an empty data list, not an error.
            List<SummaryTransmittalModel> withResult = (from itm in documentManager.GetTransmittals(id)
                                                        select new SummaryTransmittalModel(itm)).ToList();

            ListResultModel<SummaryTransmittalModel> result = new ListResultModel<SummaryTransmittalModel>();
            result.data = withResult;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        [HttpPost]
        public ResponseMessageResult CalculatePCTDocuments([FromBody]PCTFilterModel filter)
        {
            DocumentManager documentManager = new DocumentManager();
            // Passes the filter's project, customer and plan date through unchanged, and returns
            // the resulting WBSTreeNode list as the data of a list envelope.
            var taskWBSWithDocumentsGroup = documentManager.CalculatePCTDocuments(filter.projectId, filter.customerId, filter.planDate);

            ListResultModel<WBSTreeNode> result = new ListResultModel<WBSTreeNode>();
            result.data = taskWBSWithDocumentsGroup;

            return ResponseMessage(response: Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        [Route("GetLookups/{projectId}/{type}")]
        public ResponseMessageResult GetLookups(Guid projectId, int type)
        {
            Dictionary<string, List<Common.Models.LookupGuidValue>> result = new Dictionary<string, List<Common.Models.LookupGuidValue>>();
            DocumentManager documentManager = new DocumentManager();
            // Reduces each customer to its GUID and Title. The client reads this list under the
            // "customers" key, so the key name is part of the response contract.
            List<Common.Models.LookupGuidValue> customers = (from itm in documentManager.GetCustommers(projectId, type)
                                                             select new Common.Models.LookupGuidValue()
                                                             {
                                                                 id = itm.GUID,
                                                                 title = itm.Title
                                                             }).ToList();

            result.Add("customers", customers);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        [Route("OrganizationEngineeringManager")]
        public ResponseMessageResult OrganizationEngineeringManager()
        {
            SecurityManager securityManager = new SecurityManager();
            // Only the first position returned is kept; with none, FirstOrDefault yields null and
            // the reply is still 200 OK with an empty model.
            Common.Models.LookupValue organizationEngineeringManager = securityManager.GetOrganizationPositions(36).Select(e => new Common.Models.LookupValue()
            {
                id = e.OrganizationRoleID,
                name = e.UserFullNameLabel
            }).FirstOrDefault();

            var model = new SingleResultModel<Common.Models.LookupValue>();
            model.model = organizationEngineeringManager;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }
    }
}
