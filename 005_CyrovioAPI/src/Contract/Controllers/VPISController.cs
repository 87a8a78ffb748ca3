/*
 * Web API endpoints for VPIS records under the api/vpis prefix, following the same pattern as the
 * contract controller. Single reads get a VPIS from ContractManager, load it by id through
 * fillFromContext and wrap it as a VPISModel; GetAll maps the records ContractManager returns for
 * an integer id. Post and Delete convert the posted VPISModel into a domain entity and answer with
 * its ID, or with HTTP 500 and ErrorParser's messages. GetLookups returns disciplines from
 * CommonManager, and VPISReport returns VendorDocument entities for a project Guid without mapping
 * them to API models.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Contract.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Contract.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Cyrovio.Common.BusinessLayer.Jwt;

namespace Cyrovio.Api.Contract.Controllers
{
    [RoutePrefix("api/vpis")]
    public class VPISController : BaseController<VPISModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ContractManager manager = new ContractManager();
            VPIS vendorDocument = manager.MakeVPISInstance();
            SingleResultModel<VPISModel> result = new SingleResultModel<VPISModel>();
            // A failed load still yields status 200 with a null model and errorCode 0.
            if (fillFromContext(vendorDocument, id))
                result.model = new VPISModel(vendorDocument);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]VPISModel VPIS)
        {
            List<ServerError> errors = new List<ServerError>();
            // In a declaration VPIS names the class, while VPIS.MakeFilledDomainEntity() is called
            // on the VPISModel parameter of the same name.
            VPIS VPISEntity = VPIS.MakeFilledDomainEntity();
            // Save fills errors through the ref parameter; success returns the new ID with status
            // 200.
            if(VPISEntity.Save(ref errors))
                return ResponseMessage(Request.CreateResponse(VPISEntity.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        /// <summary>
        /// [Authorize] answers 401 to requests with no authenticated user before Delete runs.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]VPISModel VPIS)
        {
            List<ServerError> errors = new List<ServerError>();
            // As in Post, VPIS here is the posted parameter, not the class.
            VPIS vpis = VPIS.MakeFillDelete();
            if (vpis.Remove())
                return ResponseMessage(Request.CreateResponse(vpis.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetAll(int id)
        {
            ContractManager manager = new ContractManager();
            // The int id goes to GetVPISs unchanged; each record becomes a VPISModel, in the order
            // returned.
            List<VPISModel> items = manager.GetVPISs(id).Select(e => new VPISModel(e)).ToList();
            ListResultModel<VPISModel> result = new ListResultModel<VPISModel>();
            result.data = items;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetLookups()
        {
            Dictionary<string, List<LookupValue>> result = new Dictionary<string, List<LookupValue>>();
            
            CommonManager manager = new CommonManager();

            // Only id and title are copied from each discipline; name stays null.
            List<LookupValue> desciplines = manager.GetDeciplines().Select(e => new LookupValue()
            {
                id = e.ID,
                title = e.Title
            }
            ).ToList();
            // The key is spelled desciplines, so clients must read that exact name.
            result.Add("desciplines", desciplines);
            
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [Route("VPISReport/{projId}")]
        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult VPISReport(System.Guid projId)
        {
            VendorDocumentManager vendorDocumentManager = new VendorDocumentManager();
            // Items go out as VendorDocument entities, so the serialized shape follows that class
            // rather than an API model.
            List<VendorDocument> items = vendorDocumentManager.VPISReport(projId);
            ListResultModel<VendorDocument> result = new ListResultModel<VendorDocument>();
                result.data = items;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }
    }
}
