/*
 * Web API endpoints for vendor transmittal documents: fetching one, saving one together with its
 * attachments, listing the documents for an id, and supplying lookup lists for editing. Post turns
 * the incoming model into a domain entity and saves it. It then saves the attached files against
 * the entity's ID and sends a notification email only after both saves succeed. Errors from either
 * save collect in one list and fall through to a single 500 response.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Api.Contract.Models;
using Cyrovio.Contract.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace Cyrovio.Api.Contract.Controllers
{
    [RoutePrefix("api/vendorTransmittalDoc")]
    public class VendorTransmittalDocController : Api.Common.Controllers.BaseController<VendorTransmittalDocModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            var m = new ContractManager();
            var c = m.MakeTransmittalDocumentInstance();

            var result = new SingleResultModel<VendorTransmittalDocModel>();
            // If the document is not found, the model stays null but the status is still 200.
            if (this.fillFromContext(c, id))
                result.model = new VendorTransmittalDocModel(c);

            return this.ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody] VendorTransmittalDocModel transmittal)
        {
            var errors = new List<ServerError>();
            var c = transmittal.MakeFilledDomainEntity();
            if (c.Save(ref errors))
            {
                // Attachments are saved after the entity and keyed by c.ID, so they point at the
                // saved document.
                if (transmittal.saveAttachFiles(ref errors, c.ID))
                {
                    // The email goes out only when the saved state is not Draft and the client
                    // supplied a currentState.
                    if (c.State != States.Draft && transmittal.currentState !=null)
                    {
                        var email = new VDREmail();
                        email.SendEmail(c.ID);
                    }
                    return ResponseMessage(Request.CreateResponse(c.ID));
                }
            }

            // Reached when either the entity save or the attachment save fails; both append to the
            // same errors list through ref.
            var pr = new ErrorParser();
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, pr.MakeErrorMessages(errors)));
        }


        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetAll(int id)
        {
            var m = new ContractManager();

            // The id is passed straight to GetTransmittalDocuments, and each returned document is
            // projected into a model.
            var data = (from p in m.GetTransmittalDocuments(id)
                        select new VendorTransmittalDocModel(p)).ToList();

            var result = new ListResultModel<VendorTransmittalDocModel>();
            result.data = data; 
            return this.ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet, Route("GetLookups/{transmittalId}/{type}")]
        public System.Web.Http.Results.ResponseMessageResult GetLookups(int transmittalId, int type)
        {
            var result = new Dictionary<string, List<LookupValue>>();

            var m = new ContractManager();
            var transmittal = m.MakeTransmittalInstance();
            transmittal.ID = transmittalId;
            // The transmittal is loaded only to learn its ContractID, which scopes the VPIS
            // lookup; the purpose-of-issue list depends only on type.
            transmittal.FillFromContext();
            var data = (from p in m.GetVPISs(transmittal.ContractID) select new LookupValue() { id = p.ID, title = p.DocumentNo }).ToList();
            // Clients read the two lists by the dictionary keys "vpiss" and "purposeOfIssues".
            result.Add("vpiss", data);

            data = (from p in m.GetPurposeOfIssues(type) select new LookupValue() { id = p.ID, title = p.Title }).ToList();
            result.Add("purposeOfIssues", data);

            return this.ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

    }

    
}
