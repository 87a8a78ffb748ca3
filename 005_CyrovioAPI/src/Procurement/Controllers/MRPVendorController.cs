/*
 * Serves the MRP vendor endpoints under api/mrpVendor in the same shape as the item controller:
 * single read, list, save, delete and lookups. Each action builds a fresh ProcurementManager or
 * domain entity and converts between MRPVendorModel and MRPVendor. Two lookup actions label each
 * MRP vendor by the name held in VendorInfo.DomainEntity. The general vendor lookup instead reads
 * vendors directly and needs no id. Writes need a JWT, delete also needs [Authorize], and failed
 * writes answer 500 with ErrorParser messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Results;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Procurement.BusinessLayer;
using System.Web.Http;
using Cyrovio.Common.BusinessLayer.Jwt;

namespace Cyrovio.Api.Procurement.Controllers
{
    [RoutePrefix("api/mrpVendor")]
    public class MRPVendorController : BaseController<MRPVendorModel>
    {
        /// <summary>
        /// If fillFromContext returns false, the response is still 200 with model.model left unset.
        /// </summary>
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            ProcurementManager manager = new ProcurementManager();
            MRPVendor entity = manager.MakeMRPVendorInstance();

            SingleResultModel<MRPVendorModel> model = new SingleResultModel<MRPVendorModel>();
            if (fillFromContext(entity, id))
                model.model = new MRPVendorModel(entity);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody]MRPVendorModel mrpVendor)
        {
            List<ServerError> errors = new List<ServerError>();

            MRPVendor item = mrpVendor.MakeFilledDomainEntity();
            // Save fills the ref error list on failure. On success only the vendor's ID is
            // returned.
            if (item.Save(ref errors))
                return ResponseMessage(Request.CreateResponse(item.ID));
            else
            {
                ErrorParser errorParser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(errors)));
            }
        }

        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]MRPVendorModel mrpVendor)
        {
            List<ServerError> errors = new List<ServerError>();
            
            // Deletion builds its entity with the same MakeFilledDomainEntity used for saving,
            // then calls Remove. A true result returns the ID.
            MRPVendor item = mrpVendor.MakeFilledDomainEntity();
            if (item.Remove())
                return ResponseMessage(Request.CreateResponse(item.ID));
            else
            {
                ErrorParser errorParser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        public ResponseMessageResult GetMRPVendors(int id)
        {
            ProcurementManager manager = new ProcurementManager();
            // Every MRPVendor for the id becomes a full model. No matches give an empty data list
            // with 200.
            List<MRPVendorModel> list = manager.GetMRPVendors(id)
                .Select(e => new MRPVendorModel(e)).ToList();

            ListResultModel<MRPVendorModel> model = new ListResultModel<MRPVendorModel>();
            model.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpGet]
        public ResponseMessageResult GetMRPVendorsLookup(int id)
        {
            ProcurementManager manager = new ProcurementManager();
            // Each lookup title reads e.VendorInfo.DomainEntity.Name. Every returned MRPVendor
            // therefore needs both objects present, or the projection throws
            // NullReferenceException. For example, an MRPVendor with ID 7 becomes {id: 7, title:
            // that vendor's name}.
            List<LookupValue> list = manager.GetMRPVendors(id)
                .Select(e => new LookupValue()
                {
                    id = e.ID,
                    title = e.VendorInfo.DomainEntity.Name
                }).ToList();

            ListResultModel<LookupValue> model = new ListResultModel<LookupValue>();
            model.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpGet]
        public ResponseMessageResult GetQualifiedMRPVendors(int id)
        {
            ProcurementManager manager = new ProcurementManager();
            // Same projection as the plain lookup, but the source set comes from
            // GetQualifiedMRPVendors. The same non-null VendorInfo and DomainEntity rule applies.
            List<LookupValue> list = manager.GetQualifiedMRPVendors(id)
                .Select(e => new LookupValue()
                {
                    id = e.ID,
                    title = e.VendorInfo.DomainEntity.Name
                }).ToList();

            // Unlike GetLookups, this list is wrapped in ListResultModel under data rather than in
            // a keyed dictionary.
            ListResultModel<LookupValue> model = new ListResultModel<LookupValue>();
            model.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpGet]
        public ResponseMessageResult GetLookups()
        {
            // Takes no id, so the result lists every vendor GetVendors returns rather than only
            // vendors tied to an MRP.
            Dictionary<string, List<LookupValue>> lookups = new Dictionary<string, List<LookupValue>>();

            ProcurementManager manager = new ProcurementManager();
            List<LookupValue> list;
            list = manager.GetVendors().Select(e => new LookupValue()
            {
                id = e.ID,
                title = e.Name
            }).ToList();
            // Single key "vendors". Here the title comes straight from the vendor's Name, with no
            // VendorInfo step.
            lookups.Add("vendors", list);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, lookups));
        }
    }
}
