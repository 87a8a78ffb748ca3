/*
 * Serves contract items under api/contractitem, using the same read, save and delete flow as the
 * sibling contract controllers. Single reads fill a fresh ContractManager instance through
 * fillFromContext, and writes turn the posted ContractItemModel into an entity that saves or
 * removes itself. Two extra endpoints feed lookup lists. GetLookups loads a contract by id so that
 * its MRPID can select MRP items, and sends them with the currency units from ProcurementManager.
 * AllForLookup cuts the list GetAll returns down to id and title pairs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Contract.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Contract.BusinessLayer;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Contract.Controllers
{
    [RoutePrefix("api/contractitem")]
    public class ContractItemController : BaseController<ContractItemModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ContractManager manager = new ContractManager();

            ContractItem value = manager.MakeContractItemInstance();

            SingleResultModel<ContractItemModel> model = new SingleResultModel<ContractItemModel>();
            // A false result from fillFromContext leaves model.model unset, but the status is
            // still 200.
            if (fillFromContext(value, id))
                model.model = new ContractItemModel(value);

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]ContractItemModel contractItem)
        {
            List<ServerError> errors = new List<ServerError>();
            ContractItem value = contractItem.MakeFilledDomainEntity();
            // Save fills errors by reference, and ErrorParser turns that list into the body of the
            // 500 reply.
            if (value.Save(ref errors))
                return ResponseMessage(Request.CreateResponse<int>(value.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }
        /// <summary>
        /// Delete is reached by POST and needs both the JWT attribute and [Authorize], whereas Post
        /// carries only the JWT attribute.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]ContractItemModel contractItem)
        {
            List<ServerError> errors = new List<ServerError>();
            ContractItem value = contractItem.MakeFillDelete();
            if (value.Remove())
                return ResponseMessage(Request.CreateResponse<int>(value.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetAll(int id)
        {

            ContractManager manager = new ContractManager();

            var data = manager.GetContractItems(id).Select(e => new ContractItemModel(e)).ToList();
            ListResultModel<ContractItemModel> model = new ListResultModel<ContractItemModel>();
            model.data = data;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }
        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetLookups(int id)
        {
            var contract = new ContractManager().MakeContractInstance();
            // The ID must be set before FillFromContext, because the fill loads the contract that
            // this ID names.
            contract.ID = id;
            // The fill has to happen before MRPID is read below. MRPID is the only part of the
            // contract this method uses, and it chooses which MRP items are returned.
            contract.FillFromContext();

            // The keys currencyUnits and mrpItems are the names the client reads the two lists by.
            // Both are distinct, so neither Add call collides.
            var result = new Dictionary<string, List<LookupValue>>();
            ProcurementManager manager = new ProcurementManager();
            // Currency units are not filtered by the contract, so the full set goes out on every
            // call.
            var currencyUnits = manager.GetCurrencyUnits().Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            result.Add("currencyUnits", currencyUnits);
            // Each title is read through ItemInfo.DomainEntity, so a null at either step throws
            // and ends the whole request.
            var mrpItems = manager.GetMRPItems(contract.MRPID).Select(e => new LookupValue { id = e.ID, title = e.ItemInfo.DomainEntity.Title }).ToList();
            result.Add("mrpItems", mrpItems);
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));

        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult AllForLookup(int id)
        {

            ContractManager manager = new ContractManager();

            // This uses the same GetContractItems query as GetAll but sends only ID and ItemTitle,
            // which keeps the lookup payload small.
            var data = manager.GetContractItems(id).Select(e => new LookupValue { id = e.ID, title = e.ItemTitle }).ToList();
            ListResultModel<LookupValue> model = new ListResultModel<LookupValue>();
            model.data = data;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }



    }
}
