/*
 * Serves the MRP item endpoints under api/mrpItem: reading one item, listing items for an id,
 * saving, deleting, and building the lookup lists used when editing an item. Each action creates
 * its own ProcurementManager or domain entity per request, so no state is shared between calls.
 * Data moves between the MRPItemModel sent by clients and the MRPItem domain entity. Writes need a
 * JWT and delete also needs [Authorize]. A failed write answers 500 with messages built by
 * ErrorParser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Results;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Procurement.BusinessLayer;
using System.Web.Http;
using Cyrovio.Common.BusinessLayer.Jwt;

namespace Cyrovio.Api.Procurement.Controllers
{
    [RoutePrefix("api/mrpItem")]
    public class MRPItemController : BaseController<MRPItemModel>
    {
        /// <summary>
        /// Overrides the base single-item read. If fillFromContext returns false, model.model is
        /// left unset but the status is still 200, so clients must check the model rather than the
        /// status.
        /// </summary>
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            ProcurementManager manager = new ProcurementManager();
            MRPItem entity = manager.MakeMRPItemInstance();

            SingleResultModel<MRPItemModel> model = new SingleResultModel<MRPItemModel>();
            if (fillFromContext(entity, id))
                model.model = new MRPItemModel(entity);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody]MRPItemModel mrpItem)
        {
            List<ServerError> errors = new List<ServerError>();

            MRPItem item = mrpItem.MakeFilledDomainEntity();
            // Save reports problems through the ref list. On success the body is just the item's
            // ID, not the full model.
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
        public ResponseMessageResult Delete([FromBody]MRPItemModel mrpItem)
        {
            List<ServerError> errors = new List<ServerError>();

            // Delete is a POST with the model in the body, and MakeFillDelete builds the entity
            // passed to Remove. A true result returns the item's ID.
            MRPItem item = mrpItem.MakeFillDelete();
            if (item.Remove())
                return ResponseMessage(Request.CreateResponse(item.ID));
            else
            {
                ErrorParser errorParser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorParser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        public ResponseMessageResult GetMRTItems(int id)
        {
            ProcurementManager manager = new ProcurementManager();
            // Every entity returned by GetMRPItems(id) is wrapped in a model. An empty result
            // still gives 200 with an empty data list.
            List<MRPItemModel> list = manager.GetMRPItems(id)
                .Select(e => new MRPItemModel(e)).ToList();

            ListResultModel<MRPItemModel> model = new ListResultModel<MRPItemModel>();
            model.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpGet]
        public ResponseMessageResult GetLookups(int id)
        {
            // The MRP is loaded first because the item lookup below is filtered by its
            // DisciplineID.
            var mrp = new ProcurementManager().MakeMRPInstance();
            mrp.ID = id;
            mrp.FillFromContext();
            Dictionary<string, List<LookupValue>> lookups = new Dictionary<string, List<LookupValue>>();

            ProcurementManager manager = new ProcurementManager();
            List<LookupValue> list;
            list = manager.GetCurrencyUnits().Select(e => new LookupValue()
            {
                id = e.ID,
                title = e.Title
            }).ToList();
            // The dictionary keys are the names clients read. Each is added once, so Add never
            // hits a duplicate key.
            lookups.Add("currencyUnits", list);

            list = manager.GetByDisciplineItems(mrp.DisciplineID).Select(e => new LookupValue()
            {
                id = e.ID,
                title = e.Title
            }).ToList();
            lookups.Add("items", list);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, lookups));
        }
    }
}
