/*
 * Serves the MRP HTTP endpoints under api/mrp: single reads, saves, deletes, filtered lists,
 * document lists and a vendor lookup. Each action either creates a ProcurementManager or has the
 * posted model build an entity, calls into it, and wraps the outcome in SingleResultModel or
 * ListResultModel for a 200 response. Save and delete turn a false result into a 500 whose body
 * ErrorParser builds from a ServerError list. VendorFilterModel carries the ids posted to the
 * vendor lookup.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt; using System.Web.Http;
using Cyrovio.Procurement.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Results;

namespace Cyrovio.Api.Procurement.Controllers
{

    [RoutePrefix("api/mrp")]
    public class MRPController : BaseController<MRPModel>
    {
        /// <summary>
        /// Hook the base controller calls for a single item; when fillFromContext fails the reply
        /// is still 200 with model left unset, so callers must check model, not the status.
        /// </summary>
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var manager = new ProcurementManager();
            var item = manager.MakeMRPInstance();
            var result = new SingleResultModel<MRPModel>();

            if (fillFromContext(item, id))
                result.model = new MRPModel(item);

            return ResponseMessage(Request.CreateResponse(
                    HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthenticationAttribute]
        public ResponseMessageResult Post([FromBody]MRPModel mrp)
        {
            var errors = new List<ServerError>();
            // The model builds the entity by loading it by id and overlaying the posted fields;
            // Save reports problems through the ref list, and on success only the entity ID is
            // returned.
            var res = mrp.MakeFilledDomainEntity();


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
        /// JwtAuthentication and JwtAuthenticationAttribute name the same attribute class; Delete
        /// also carries Authorize, which rejects requests without an authenticated user, while Post
        /// does not.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]MRPModel mrp)
        {
            var errors = new List<ServerError>();
            var item = mrp.MakeFillDelete();

            // Remove takes no error list, so on failure ErrorParser receives the list created
            // above, which nothing in this method adds to.
            if (item.Remove())
                return ResponseMessage(Request.CreateResponse(item.ID));
            else
            {
                var parser = new ErrorParser();

                return ResponseMessage(Request.CreateResponse(
                    HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }

        }


        [HttpPost]
        public ResponseMessageResult GetAll(ProjectModel project)
        {
            var manager = new ProcurementManager();

            var disciplines = new List<int>();
            
            // Discipline ids are collected only when every role has one: roles with 3 and 5 give
            // [3, 5], roles with 3 and none give an empty list, and no roles at all also give an
            // empty list since All is true on an empty sequence. A null roles list throws here.
            if(project.roles.All(p => p.disciplineId.HasValue))
                disciplines = project.roles.Where(p => p.disciplineId.HasValue).Select(p => p.disciplineId.Value).ToList();


            var items = manager.GetMRPs(project.id, disciplines).Select(e => new SummaryMRPModel(e)).ToList();
            var result = new ListResultModel<SummaryMRPModel>();
            result.data = items;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        /// <summary>
        /// Both route segments bind to nullable parameters, and this overload passes a single
        /// discipline id to GetMRPs rather than a list.
        /// </summary>
        [HttpGet]
        [Route("GetAll/{projId}/{discipId}")]
        public ResponseMessageResult GetAll(Guid? projId, int? discipId)
        {
            var manager = new ProcurementManager();
            var items = manager.GetMRPs(projId, discipId).Select(e => new SummaryMRPModel(e)).ToList();
            var result = new ListResultModel<SummaryMRPModel>();
            result.data = items;
            
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public ResponseMessageResult GetSummary(int id)
        {
            var manager = new ProcurementManager();
            var item = manager.MakeMRPInstance();
            var result = new SingleResultModel<SummaryMRPModel>();

            if (fillFromContext(item, id))
                result.model = new SummaryMRPModel(item);

            return ResponseMessage(Request.CreateResponse(
                    HttpStatusCode.OK, result));

        }


        [HttpGet]
        public ResponseMessageResult GetMRDocuments(int id)
        {
            var manager = new ProcurementManager();

            // Rows are copied field by field into MRDocumentModel and materialised with ToList
            // before being wrapped.
            var items = manager.GetMRDocuments(id).Select(e => new MRDocumentModel()
            {
                id        = e.Id,
                mrProjId  = e.MrProjId,
                mrShortName = e.MrShortName,
                mrTitle   = e.MrTitle,
                disciplineId  = e.DisciplineId,
                disciplineName = e.DisciplineName,
                startDate = e.StartDate,
                endDate   = e.EndDate
            }).ToList();
            var result = new ListResultModel<MRDocumentModel>();
            result.data = items;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }


        [HttpPost]
        public ResponseMessageResult VendorsLookup([FromBody] VendorFilterModel filter)
        {
            var manager = new ProcurementManager();

            // Because the VendorFilterModel constructor creates ids, a body that omits ids passes
            // an empty list to GetVendors; a missing body leaves filter null and this line throws.
            var items = manager.GetVendors(filter.ids)
                              .Select(e => new LookupValue()
                              {
                                  id    = e.ID,
                                  title = e.Name
                              })
                              .ToList();

            var result = new ListResultModel<LookupValue>();
            result.data = items;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }
    }

    /// <summary>
    /// Body for VendorsLookup; ids starts as an empty list so the property is non-null unless the
    /// request sets it to null explicitly.
    /// </summary>
    public class VendorFilterModel
    {
        public List<int> ids { get; set; }

        public VendorFilterModel()
        {
            ids = new List<int>();

        }

    }

}
