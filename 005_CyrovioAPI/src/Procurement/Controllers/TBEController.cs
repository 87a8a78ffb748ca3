/*
 * Provides TBE endpoints under api/tbe. A single TBE is looked up by its MRP id, a save returns
 * the new ID or a 500 with parsed errors, and an MRP's vendors are listed as lookup values. Data
 * comes from ProcurementManager and is wrapped in the shared result models.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Controllers
{
    [RoutePrefix("api/tbe")]
    public class TBEController : BaseController<TBEModel>
    {

        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var pManager = new ProcurementManager();
            var tbe = pManager.MakeTBEInstance();
            var res = new SingleResultModel<TBEModel>();
            // The route id is written to MRPID and 0 is passed as the id, so the TBE is selected
            // through its MRP. If filling fails, the model stays null and the response is still
            // 200.
            tbe.MRPID = id;
            if (fillFromContext(tbe, 0))
                res.model = new TBEModel(tbe);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, res));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody]TBEModel tbe)
        {

            var errs = new List<ServerError>();
            
            var entity = tbe.MakeFilledDomainEntity();
            if (entity.Save(ref errs) )
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, entity.ID));

            var parser = new ErrorParser();

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errs)));

        }

        [HttpGet]
        public ResponseMessageResult GetMRPVendors(int id)
        {

            var pManager = new ProcurementManager();
            var mrpVendor = pManager.GetMRPVendors(id);
            // Each MRP vendor becomes an id/title pair, with the title read through
            // VendorInfo.DomainEntity.Name.
            var values = mrpVendor.Select(e => new LookupValue
            {
                id = e.ID,
                title = e.VendorInfo.DomainEntity.Name
            }).ToList();
            var resp = new ListResultModel<LookupValue>();
            resp.data = values;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resp));
        }

    }
}
