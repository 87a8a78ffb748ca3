/*
 * Provides vendor transmittal endpoints under api/vendortransmittal, converting between
 * VendorTransmittalModel and the VendorTransmittal entity. A single read creates a blank
 * transmittal through ContractManager and lets the inherited fillFromContext load it by id. GetAll
 * fetches the transmittals that GetContractTransmittals returns for id. Post and Delete build the
 * entity from the posted model and call its own Save or Remove. Each answers with the entity ID or
 * with a 500 whose body ErrorParser produces.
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
    [RoutePrefix("api/vendortransmittal")]
    public class VendorTransmittalController : BaseController<VendorTransmittalModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            ContractManager manager = new ContractManager();

            VendorTransmittal value = manager.MakeTransmittalInstance();

            SingleResultModel<VendorTransmittalModel> model = new SingleResultModel<VendorTransmittalModel>();
            // An id that fails to fill still gets status 200, just with no model set.
            if (fillFromContext(value, id))
                model.model = new VendorTransmittalModel(value);

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]VendorTransmittalModel transmittal)
        {
            List<ServerError> errors = new List<ServerError>();
            VendorTransmittal value = transmittal.MakeFilledDomainEntity();
            // errors is passed by reference so that Save can record what went wrong for
            // ErrorParser to format. On success only the ID is sent back.
            if (value.Save(ref errors))
                return ResponseMessage(Request.CreateResponse<int>(value.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }
        /// <summary>
        /// Bound to POST rather than the DELETE verb, this action needs [Authorize] in addition to
        /// the JWT attribute that Post uses.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]VendorTransmittalModel transmittal)
        {
            List<ServerError> errors = new List<ServerError>();
            VendorTransmittal value = transmittal.MakeFillDelete();
            // MakeFillDelete has prepared the entity, and Remove's boolean result alone picks
            // between the ID reply and the 500 reply.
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

            // Each transmittal becomes a VendorTransmittalModel. Zero matches produce an empty
            // data list with status 200.
            var data = manager.GetContractTransmittals(id).Select(e => new VendorTransmittalModel(e)).ToList();
            ListResultModel<VendorTransmittalModel> model = new ListResultModel<VendorTransmittalModel>();
            model.data = data;

            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, model));

        }



    }
}
