/*
 * Exposes time-attendance activities over HTTP by turning JSON models into domain entities from
 * TimesheetManager and back into response models. Reads build a fresh TimesheetManager per request
 * and wrap results in SingleResultModel or ListResultModel, always answering 200 even when nothing
 * is found. Writes hand the model's domain entity its own Save or Remove call and turn collected
 * ServerError entries into a 500 body through ErrorParser. Only Delete carries JWT and Authorize
 * attributes.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.TimeAttendance.BusinessLayer;
using Cyrovio.API.TimeAttendance.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;

namespace Cyrovio.API.TimeAttendance.Controllers
{
    [RoutePrefix("api/Activity")]
    public class ActivityController : BaseController<ActivityModel>
    {
        /// <summary>
        /// The base controller calls this for single-item reads; fillFromContext loads the blank
        /// activity for the id, and when it returns false the model stays unset but the status is
        /// still 200.
        /// </summary>
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var timeManager = new TimesheetManager();
            var activity = timeManager.MakeActivityInstance();
            var rsult = new SingleResultModel<ActivityModel>();
            if (fillFromContext(activity, id))
                rsult.model = new ActivityModel(activity);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }

        /// <summary>
        /// Save reports problems by adding to serverErrors through ref, so the list must exist
        /// before the call; on success the body is the saved entity's ID with the default 200
        /// status.
        /// </summary>
        [HttpPost]
        public ResponseMessageResult Post([FromBody]ActivityModel activity)
        {
            var serverErrors = new List<ServerError>();

            var actInstance = activity.MakeFilledDomainEntity();

            if (actInstance.Save(ref serverErrors))

                return ResponseMessage(Request.CreateResponse(actInstance.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError,
                    parser.MakeErrorMessages(serverErrors)));
            }
        }

        /// <summary>
        /// Deletion is bound to POST, and Remove returns only a bool, so failure takes the same
        /// ErrorParser 500 path as Post.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]ActivityModel activity)
        {
            var serverErrors = new List<ServerError>();

            var actInstance = activity.MakeFillDelete();

            if (actInstance.Remove())

                return ResponseMessage(Request.CreateResponse(actInstance.ID));
            else
            {
                ErrorParser parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError,
                    parser.MakeErrorMessages(serverErrors)));
            }
        }

        /// <summary>
        /// Every activity is projected to the lighter SummaryActivityModel, and ToList runs the
        /// query here so the response serializes a finished list.
        /// </summary>
        [HttpGet]
        public ResponseMessageResult GetAll()
        {
            var timeManager = new TimesheetManager();
            var act = timeManager.GetActivities().Select(e => new SummaryActivityModel(e)).ToList();
            var rsult = new ListResultModel<SummaryActivityModel>();
            rsult.data = act;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }

        /// <summary>
        /// Root activities are reduced to id and title pairs, the shape used for lookup lists.
        /// </summary>
        [HttpGet]
        public ResponseMessageResult RootActivities()
        {
            var timeManager = new TimesheetManager();
            var rootActivities = timeManager.GetRootActivities()
                .Select(e => new LookupValue { id = e.ID, title = e.Title })
                .ToList();
            var rsult = new ListResultModel<LookupValue>();
            rsult.data = rootActivities;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }

        /// <summary>
        /// The type segment of the route is bound to a byte; when GetActivityByType returns null
        /// the client gets 200 with an empty model instead of 404.
        /// </summary>
        [HttpGet]
        [Route("ActivityByType/{type}")]
        public ResponseMessageResult ActivityByType(byte type)
        {
            var serverErrors = new List<ServerError>();
            var timeManager = new TimesheetManager();
            var act = timeManager.GetActivityByType(type);
            var rsult = new SingleResultModel<ActivityModel>();
            if (act != null)
                rsult.model = new ActivityModel(act);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }

        /// <summary>
        /// The id goes straight to GetSectionActivities and the results use the same summary shape
        /// as GetAll.
        /// </summary>
        [HttpGet]
        public ResponseMessageResult SectionActivities(int id)
        {
            var timeManager = new TimesheetManager();
            var act = timeManager.GetSectionActivities(id).Select(e => new SummaryActivityModel(e)).ToList();
            var rsult = new ListResultModel<SummaryActivityModel>();
            rsult.data = act;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rsult));
        }
    }
}
