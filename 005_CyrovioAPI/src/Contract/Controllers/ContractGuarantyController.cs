/*
 * Exposes contract guaranty records through Web API under the api/contractGuaranty prefix. Reads
 * go through a ContractManager. A single record starts as an empty instance that the inherited
 * fillFromContext loads, and a list is fetched by id and wrapped in models. Writes run the other
 * way: the posted ContractGuarantyModel becomes a domain entity that saves or removes itself. Each
 * write replies with the entity's ID or a 500 holding the parsed errors.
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
    [RoutePrefix("api/contractGuaranty")]
    public class ContractGuarantyController : BaseController<ContractGuarantyModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ContractManager manager = new ContractManager();

            ContractItemGuaranty value = manager.MakeContractGuarantyInstance();

            SingleResultModel<ContractGuarantyModel> model = new SingleResultModel<ContractGuarantyModel>();
            // When fillFromContext returns false, model.model stays unset, yet the reply is still
            // 200 OK. Callers must therefore test for an empty model rather than rely on the
            // status code.
            if (fillFromContext(value, id))
                model.model = new ContractGuarantyModel(value);

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]ContractGuarantyModel contractGuaranty)
        {
            List<ServerError> errors = new List<ServerError>();
            ContractItemGuaranty value = contractGuaranty.MakeFilledDomainEntity();
            // Save reports its problems through errors by reference. On success the reply body is
            // only the entity's ID as an int.
            if (value.Save(ref errors))
                return ResponseMessage(Request.CreateResponse<int>(value.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }
        /// <summary>
        /// This is bound as a POST, not an HTTP DELETE. Unlike Post it also requires [Authorize] on
        /// top of the JWT check, and MakeFillDelete builds the entity to remove from the posted
        /// model.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]ContractGuarantyModel contractGuaranty)
        {
            List<ServerError> errors = new List<ServerError>();
            ContractItemGuaranty value = contractGuaranty.MakeFillDelete();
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

            // Each entity returned for id becomes one ContractGuarantyModel. No match gives an
            // empty data list, still sent with status 200.
            var data = manager.GetContractGuaranties(id).Select(e => new ContractGuarantyModel(e)).ToList();
            ListResultModel<ContractGuarantyModel> model = new ListResultModel<ContractGuarantyModel>();
            model.data = data;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }



    }
}
