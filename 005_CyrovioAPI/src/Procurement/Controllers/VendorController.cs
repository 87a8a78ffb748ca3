/*
 * Serves the vendor HTTP endpoints under api/vendor: single reads, saves, deletes, a full list, an
 * id and name lookup, and a title search. Read actions build entities through a ProcurementManager
 * and wrap them in SingleResultModel or ListResultModel with status 200. Save and delete let the
 * posted VendorModel build the entity, then return its ID or a 500 with messages from ErrorParser.
 * GetAll and GetVendorsLookup both call GetVendors with no arguments and differ only in how much
 * of each vendor they return.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt; using System.Web.Http;
using Cyrovio.Procurement.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Results;

namespace Cyrovio.Api.Procurement.Controllers
{
    [RoutePrefix("api/vendor")]
    public class VendorController : BaseController<VendorModel>
    {
        /// <summary>
        /// Hook the base controller calls for a single vendor; a failed load still answers 200,
        /// with model left unset.
        /// </summary>
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var manager = new ProcurementManager();
            var item = manager.MakeVendorInstance();
            var result = new SingleResultModel<VendorModel>();

            if (fillFromContext(item, id))
                result.model = new VendorModel(item);

            return ResponseMessage(Request.CreateResponse(
                    HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthenticationAttribute]
        public ResponseMessageResult Post([FromBody]VendorModel vendor)
        {
            var errors = new List<ServerError>();
            // The model supplies the entity to save; Save fills errors by ref, and on success the
            // body is just the vendor ID.
            var res = vendor.MakeFilledDomainEntity();


            if (res.Save(ref errors))
                return ResponseMessage(Request.CreateResponse(res.ID));
            else
            {
                var parser = new ErrorParser();

                return ResponseMessage(Request.CreateResponse(
                    HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }


        /// <summary>
        /// Same attribute class as the one on Post, written without its suffix; Authorize
        /// additionally requires an authenticated user.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]VendorModel vendor)
        {
            var errors = new List<ServerError>();
            // Loads the stored vendor by the posted id only; the other posted fields are not
            // applied.
            var item = vendor.MakeFillDelete();

            // Remove takes no error list, so a failure hands ErrorParser the list created above,
            // which nothing in this method adds to.
            if (item.Remove())
                return ResponseMessage(Request.CreateResponse(item.ID));
            else
            {
                var parser = new ErrorParser();

                return ResponseMessage(Request.CreateResponse(
                    HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }

        /// <summary>
        /// Returns every vendor as a full VendorModel, whereas GetVendorsLookup maps the same call
        /// to id and Name pairs only.
        /// </summary>
        [HttpGet]
        public ResponseMessageResult GetAll()
        {
            var manager = new ProcurementManager();
            var items = manager.GetVendors()
                .Select(e => new VendorModel(e))
                .ToList();
            var result = new ListResultModel<VendorModel>();
            result.data = items;

            
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public ResponseMessageResult GetVendorsLookup()
        {
            var manager = new ProcurementManager();

            var items = manager.GetVendors()
                              .Select(e => new LookupValue()
                              {
                                  id = e.ID,
                                  title = e.Name
                              })
                              .ToList();

            var result = new ListResultModel<LookupValue>();
            result.data = items;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        /// <summary>
        /// title is taken from the route path and passed to GetVendors unchanged; each vendor
        /// returned is mapped to a full VendorModel.
        /// </summary>
        [HttpGet]
        [Route("VendorItemFilter/{title}")]
        public ResponseMessageResult VendorItemFilter(string title)
        {
            var manager = new ProcurementManager();

            var items = manager.GetVendors(title)
                .Select(e => new VendorModel(e))
                .ToList();
            var result = new ListResultModel<VendorModel>();
            result.data = items;
            
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

    }
}
