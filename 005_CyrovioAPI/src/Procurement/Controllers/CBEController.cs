/*
 * Exposes CBE data over HTTP under api/cbe: one record looked up by MRP identifier, a save action,
 * the qualified vendors for an MRP, and currency lookups. Each action creates its own
 * ProcurementManager, maps the business objects to API models or id/title pairs, and wraps them in
 * a response message. In this controller only Post carries the JwtAuthentication attribute.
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
    [RoutePrefix("api/cbe")]
    public class CBEController : BaseController<CBEModel>
    {
        /// <summary>
        /// The record is keyed by setting MRPID to id, while fillFromContext is given 0. When
        /// fillFromContext returns false, the reply is still status 200, with a null model.
        /// </summary>
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            var procurementManager = new ProcurementManager();
            var cbe = procurementManager.MakeCBEInstance();
            cbe.MRPID = id;
            var result = new SingleResultModel<CBEModel>();

            if (fillFromContext(cbe, 0))
                result.model = new CBEModel(cbe);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost, JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody] CBEModel cbe)
        {
            var serverErrors = new List<ServerError>();
            var entity = cbe.MakeFilledDomainEntity();

            // Save reports problems through the ref list. On failure ErrorParser turns them into
            // message strings sent with status 500; on success the body is the entity ID.
            if (entity.Save(ref serverErrors))
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, entity.ID));
            else
            {
                var errorP = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errorP.MakeErrorMessages(serverErrors)));
            }
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetQualifiedMRPVendors(int id)
        {
            var procurementManager = new ProcurementManager();
            // Each qualified vendor becomes an id/title pair whose title is the vendor name,
            // reached through VendorInfo.DomainEntity.
            var data = procurementManager.GetQualifiedMRPVendors(id).Select(e => new LookupValue { id = e.ID, title = e.VendorInfo.DomainEntity.Name }).ToList();
            var result = new ListResultModel<LookupValue>();
            result.data = data;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult GetLookups()
        {
            // Lookups are keyed by name, so a client reads this list as currencyUnits.
            var result = new Dictionary<string, List<LookupValue>>();
            var procurementManager = new ProcurementManager();
            var currency = procurementManager.GetCurrencyUnits()
                .Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            result.Add("currencyUnits", currency);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

    }
}
