/*
 * Handles a contract's terms of payment under api/ContractTermPayment, with TermOfPaymentModel as
 * the wire shape and ContractTermOfPayment as the domain entity. A single read builds an empty
 * instance from ContractManager and loads it through the inherited fillFromContext. A list read
 * asks the manager for every term tied to id. Post and Delete turn the posted model into an
 * entity, then save or remove it. Each replies with its ID on success or a 500 with messages from
 * ErrorParser.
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

namespace Cyrovio.Api.Contract.Controllers
{
    [RoutePrefix("api/ContractTermPayment")]
    public class ContractTermPaymentController : BaseController<TermOfPaymentModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ContractManager manager = new ContractManager();

            ContractTermOfPayment value = manager.MakeTermOfPaymentInstance();

            SingleResultModel<TermOfPaymentModel> model = new SingleResultModel<TermOfPaymentModel>();
            // When the fill fails, the reply is still 200 OK, with model.model left unset.
            if (fillFromContext(value, id))
                model.model = new TermOfPaymentModel(value);

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]TermOfPaymentModel contractItem)
        {
            List<ServerError> errors = new List<ServerError>();
            ContractTermOfPayment value = contractItem.MakeFilledDomainEntity();
            // The parameter is named contractItem but holds a TermOfPaymentModel. Save gathers
            // failures into errors by reference, and the true branch returns only the saved
            // entity's ID.
            if (value.Save(ref errors))
                return ResponseMessage(Request.CreateResponse<int>(value.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }
        /// <summary>
        /// Delete is exposed as a POST. It adds [Authorize] to the JWT check that Post also
        /// applies.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]TermOfPaymentModel contractItem)
        {
            List<ServerError> errors = new List<ServerError>();
            ContractTermOfPayment value = contractItem.MakeFillDelete();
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

            // Every ContractTermOfPayment returned for id is wrapped in a TermOfPaymentModel. An
            // empty result still yields a 200 reply with an empty data list.
            var data = manager.GetTermOfPayments(id).Select(e => new TermOfPaymentModel(e)).ToList();
            ListResultModel<TermOfPaymentModel> model = new ListResultModel<TermOfPaymentModel>();
            model.data = data;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }



    }
}
