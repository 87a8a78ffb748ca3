/*
 * Web API endpoints for contracts under the api/contract prefix. Single reads come through the
 * base GetSingle, which calls makeGetSingleResponse to get a Contract from ContractManager, load
 * it by id and wrap it as a ContractModel; GetAll lists a project's contracts the same way. Post
 * and Delete turn the posted ContractModel into a domain entity and answer with its ID, or with
 * HTTP 500 and ErrorParser's messages. GetLookups returns currency units as a named lookup list.
 * No state is kept on the controller; each action creates its own manager.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Contract.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Contract.BusinessLayer;
using Cyrovio.Procurement.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Net.Http;
using Cyrovio.Common.BusinessLayer.Jwt;

namespace Cyrovio.Api.Contract.Controllers
{
    [RoutePrefix("api/contract")]
    public class ContractController : BaseController<ContractModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ContractManager manager = new ContractManager();
            // The instance is empty until fillFromContext sets its ID and calls FillFromContext on
            // it.
            Cyrovio.Contract.BusinessLayer.Contract contract = manager.MakeContractInstance();
            SingleResultModel<ContractModel> result = new SingleResultModel<ContractModel>();
            // When loading fails the model stays null, yet the status is still 200 with errorCode
            // 0, so callers must check model for null.
            if (fillFromContext(contract, id))
                result.model = new ContractModel(contract);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]ContractModel contract)
        {
            // Save receives this list by ref; on failure its entries are what ErrorParser formats.
            List<ServerError> errors = new List<ServerError>();
            Cyrovio.Contract.BusinessLayer.Contract contractEntity = contract.MakeFilledDomainEntity();
            // On success the body is only the saved entity's ID, with CreateResponse's default 200
            // status.
            if(contractEntity.Save(ref errors))
                return ResponseMessage(Request.CreateResponse(contractEntity.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        /// <summary>
        /// Beyond the JWT attribute, [Authorize] answers 401 to requests with no authenticated user
        /// before the body runs.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]ContractModel contract)
        {
            List<ServerError> errors = new List<ServerError>();
            // MakeFillDelete builds the entity to remove from the posted model.
            Cyrovio.Contract.BusinessLayer.Contract contractEntity = contract.MakeFillDelete();
            if(contractEntity.Remove())
                return ResponseMessage(Request.CreateResponse(contractEntity.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        [Route("GetAll/{projId}")]
        public System.Web.Http.Results.ResponseMessageResult GetAll(System.Guid projId)
        {
            ContractManager manager = new ContractManager();
            // Each contract of the project becomes a ContractModel, in the order GetContracts
            // returns them.
            List<ContractModel> items = manager.GetContracts(projId).Select(e => new ContractModel(e)).ToList();
            ListResultModel<ContractModel> result = new ListResultModel<ContractModel>();
            result.data = items;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetLookups()
        {
            // Keyed by lookup name, so the serialized body is an object whose currencyUnits entry
            // holds the list.
            Dictionary<string, List<LookupValue>> result = new Dictionary<string, List<LookupValue>>();
            ProcurementManager manager = new ProcurementManager();
            // Only id and title are copied; name stays null.
            List<LookupValue> currencyUnits = manager.GetCurrencyUnits().Select(e => new LookupValue()
            {
                id = e.ID,
                title = e.Title
            }
            ).ToList();
            result.Add("currencyUnits", currencyUnits);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }
    }
}
