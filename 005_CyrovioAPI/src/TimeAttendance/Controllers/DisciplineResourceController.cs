/*
 * Serves discipline resources through TimesheetManager and lists the disciplines used by a
 * project's positions through SecurityManager. Single reads and saves follow the same
 * base-controller pattern as the activity endpoints: load or build an entity, convert, and answer
 * 200, or 500 with ErrorParser messages when Save reports errors.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.TimeAttendance.BusinessLayer;
using Cyrovio.API.TimeAttendance.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.SecurityManagement;

namespace Cyrovio.API.TimeAttendance.Controllers
{
    [RoutePrefix("api/DisciplineResource")]
    public class DisciplineResourceController : BaseController<DisciplineResourceModel>
    {

        /// <summary>
        /// fillFromContext decides whether the loaded resource exists; a false result leaves the
        /// model empty under a 200 status.
        /// </summary>
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var timeManager = new TimesheetManager();
            var resource = timeManager.MakeDisciplineResourceInstance();
            var rsult = new SingleResultModel<DisciplineResourceModel>();
            if (fillFromContext(resource, id))
                rsult.model = new DisciplineResourceModel(resource);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }

        /// <summary>
        /// The saved resource's ID is returned on success; Save fills serverErrors through ref for
        /// the 500 path.
        /// </summary>
        [HttpPost]
        public ResponseMessageResult Post([FromBody]DisciplineResourceModel model)
        {
            var serverErrors = new List<ServerError>();

            var resourceInstance = model.MakeFilledDomainEntity();

            if (resourceInstance.Save(ref serverErrors))
                return ResponseMessage(Request.CreateResponse(resourceInstance.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(serverErrors)));
            }
        }

        /// <summary>
        /// Unlike the activity list, this returns full DisciplineResourceModel objects for every
        /// resource.
        /// </summary>
        [HttpGet]
        public ResponseMessageResult DisciplineResource()
        {
            var serverErrors = new List<ServerError>();
            var timeManager = new TimesheetManager();
            var discip = timeManager.GetDisciplineResource().Select(e => new DisciplineResourceModel(e)).ToList();
            var rsult = new ListResultModel<DisciplineResourceModel>();
            rsult.data = discip;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }

        /// <summary>
        /// Guid.Parse throws on a malformed projectId. Positions without a DisciplineID are
        /// dropped, and the rest are grouped so each discipline appears once; for positions with
        /// disciplines 3, 3 and 5 the result has two entries. Max picks the alphabetically greatest
        /// title when one discipline's positions carry different titles.
        /// </summary>
        [HttpGet]
        [Route("ProjectDisciplines/{projectId}")]
        public ResponseMessageResult ProjectDisciplines(string projectId)
        {
            var serverErrors = new List<ServerError>();
            var secManager = new SecurityManager();
            var disciplines = secManager.GetProjectPositions(Guid.Parse(projectId)).
                Where(x => x.DisciplineID.HasValue).
                GroupBy(g => g.DisciplineID).
                Select(e => new LookupValue
                {
                    id = e.Key.Value,
                    title = e.Max(x => x.DisciplineTitle)
                }).
                ToList();
            var rsult = new ListResultModel<LookupValue>();
            rsult.data = disciplines;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }
    }
}
