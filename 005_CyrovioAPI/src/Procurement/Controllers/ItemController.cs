/*
 * Serves procurement items under api/item: fetch one, list all, save with a duplicate-description
 * check, delete, and supply category, unit-of-measure and item lookups. Save and delete turn the
 * incoming ItemModel into a domain entity, run Save or Remove, and answer with the entity ID or
 * with status 500 and a list of error strings built by ErrorParser. Read actions create a
 * ProcurementManager per call and project its results into ItemModel objects or id/title pairs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Controllers
{
    [RoutePrefix("api/item")]
    public class ItemController : BaseController<ItemModel>
    {
        /// <summary>
        /// The id is passed straight to fillFromContext. When that returns false, the reply is
        /// still status 200, with a null model.
        /// </summary>
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            var procurementManager = new ProcurementManager();
            var item = procurementManager.MakeItemInstance();
            var result = new SingleResultModel<ItemModel>();

            if (fillFromContext(item, id))
                result.model = new ItemModel(item);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost, JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody] ItemModel item)
        {
            var serverErrors = new List<ServerError>();

            // The duplicate check runs before any entity is built, so a duplicated description is
            // rejected without calling Save. The reply is status 500 with the parsed messages
            // followed by a fixed duplicate message.
            if (item.CheckDuplicatedItem())
            {
                var errorP = new ErrorParser();
                var ErrorMsgs = errorP.MakeErrorMessages(serverErrors);
                ErrorMsgs.AddRange(new List<string> { "Item Description is Duplicated!" });

                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, ErrorMsgs));
            }

           // Only a request that passed the duplicate check reaches this point, and only here is
           // the domain entity built and saved.
           var  entity = item.MakeFilledDomainEntity();

           if (entity.Save(ref serverErrors))
               return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, entity.ID));
           else
           {
               var errorP = new ErrorParser();
               return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorP.MakeErrorMessages(serverErrors)));
           }
        }

        /// <summary>
        /// Removal is exposed as a POST that also requires Authorize in addition to
        /// JwtAuthentication. MakeFillDelete supplies the entity, and its ID is echoed back when
        /// Remove returns true.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody] ItemModel item)
        {
            var serverErrors = new List<ServerError>();
            var entity = item.MakeFillDelete();
            if (entity.Remove())
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, entity.ID));
            else
            {
                var errorP = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorP.MakeErrorMessages(serverErrors)));
            }
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetAll()
        {
            var procurementManager = new ProcurementManager();
            // Every item from the manager becomes a full ItemModel, in the order the manager
            // returns them.
            var data = procurementManager.GetItems().Select(e => new ItemModel(e)).ToList();
            var result = new ListResultModel<ItemModel>();
            result.data = data;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetLookups()
        {
            var result = new Dictionary<string, List<LookupValue>>();
            var procurementManager = new ProcurementManager();
            var commonManager = new CommonManager();

            // Categories come from the disciplines held by CommonManager, while units of measure
            // come from ProcurementManager. Both lists go into one dictionary keyed by name.
            var categories = commonManager.GetDeciplines()
                .Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            result.Add("categories", categories);

            var unitOfMeasures = procurementManager.GetAllUnitofMeasures()
                .Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            result.Add("unitOfMeasures", unitOfMeasures);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetItemsLookup()
        {
            var procurementManager = new ProcurementManager();
            // This reads the same item source as GetAll, but reduces each item to an id/title pair
            // instead of a full ItemModel.
            var data = procurementManager.GetItems().Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            var result = new ListResultModel<LookupValue>();
            result.data = data;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }
    }
}
