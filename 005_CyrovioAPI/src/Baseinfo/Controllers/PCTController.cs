/*
 * Serves PCT levels and related lookup lists over HTTP. Read actions ask a fresh BaseInfoManager
 * or SecurityManager for business entities and wrap them in PCTLevelModel or id/title lookup
 * pairs. Post and Delete turn the posted PCTLevelModel into a domain PCTLevel and call its Save or
 * Remove. Each action builds its own manager, so no state is shared between requests. A successful
 * write returns the entity ID, and a failed one returns status 500 with messages that ErrorParser
 * builds from a ServerError list.
 */
namespace Cyrovio.Api.Baseinfo.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using Cyrovio.Api.Common.Models;
    using Cyrovio.Api.Baseinfo.Models;
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Results;
    using Cyrovio.BaseInfo.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Api.Common.Controllers;
    using Cyrovio.AttachFile.BusinessLayer;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer.Jwt;
    using Cyrovio.Common.BusinessLayer.SecurityManagement;

    /// <summary>
    /// The prefix only applies to actions that carry a Route attribute, so here it gives
    /// ProjectCustomers the URL api/pct/ProjectCustomers/{projectId}.
    /// </summary>
    [RoutePrefix("api/pct")]
    public class PCTController : BaseController<Cyrovio.Api.Baseinfo.Models.PCTLevelModel>
    {
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var manager = new BaseInfoManager();
            var modelEntity = manager.MakePCTLevelInstance();
            var response = new SingleResultModel<PCTLevelModel>();

            // When the fill fails, for example because there is no row for id 7, the client still
            // gets 200 OK with response.model left at its default.
            if (fillFromContext(modelEntity, id))
                response.model = new PCTLevelModel(modelEntity);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody]PCTLevelModel pct)
        {
            var serverErrors = new List<ServerError>();

            // The domain entity is built from the posted fields, and Save reports its failures by
            // adding to serverErrors through the ref parameter.
            Cyrovio.BaseInfo.BusinessLayer.PCTLevel pctLevelInstance = pct.MakeFilledDomainEntity();

            // CreateResponse with a value and no status code yields 200 OK, with the new or saved
            // ID as the body.
            if (pctLevelInstance.Save(ref serverErrors))
                return ResponseMessage(Request.CreateResponse(pctLevelInstance.ID));
            else
            {
                var parser = new ErrorParser();

                // ErrorParser turns the collected ServerError entries into messages that are sent
                // with status 500.
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(serverErrors)));
            }
        }

        /// <summary>
        /// Bound to POST rather than DELETE, and guarded by [Authorize] as well as
        /// [JwtAuthentication], unlike Post.
        /// </summary>
        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]PCTLevelModel pct)
        {
            var serverErrors = new List<ServerError>();

            Cyrovio.BaseInfo.BusinessLayer.PCTLevel pctLevelInstance = pct.MakeFillDelete();
            // Remove takes no error list, so only its boolean result decides between returning the
            // ID and the 500 response.
            if (pctLevelInstance.Remove())
                return ResponseMessage(Request.CreateResponse(pctLevelInstance.ID));
            else
            {
                var parser = new ErrorParser();

                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(serverErrors)));
            }
        }

        [HttpGet]
        public ResponseMessageResult AllPCTs()
        {
            var manager = new BaseInfoManager();
            // Every PCT level becomes a PCTLevelModel. If the manager returns no levels, data is
            // an empty list rather than null.
            var list = manager.GetPCTLevels().Select(e=> new PCTLevelModel(e)).ToList();

            var response = new ListResultModel<PCTLevelModel>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }
        [HttpGet]
        [Route("ProjectCustomers/{projectId}")]
        public ResponseMessageResult ProjectCustomers(Guid projectId)
        {
            var manager = new BaseInfoManager();
            // Each customer of the given project becomes a lookup pair of its GUID and Title.
            var list = manager.GetProjectCustommers(projectId).Select(e => new LookupGuidValue { id = e.GUID, title = e.Title }).ToList();

            var response = new ListResultModel<LookupGuidValue>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }
        [HttpGet]
        public ResponseMessageResult PurposeOfIssues()
        {
            var manager = new BaseInfoManager();
            // Only purposes of type Issue are listed here, while DocumentStatuse asks the same
            // method for the Approval type.
            var list = manager.GetPurposeOfIssues((int)PurposeOfIssueType.Issue).Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();

            var response = new ListResultModel<LookupValue>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }
        [HttpGet]
        public ResponseMessageResult AllProjects()
        {
            var manager = new SecurityManager();
            // Project lookups are keyed by ProjectID and titled with ProjectName, both taken from
            // SecurityManager.
            var list = manager.GetProjects().Select(e => new LookupGuidValue { id = e.ProjectID, title = e.ProjectName }).ToList();

            var response = new ListResultModel<LookupGuidValue>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }
        [HttpGet]
        public ResponseMessageResult DocumentStatuse()
        {
            // The response is a plain dictionary rather than a ListResultModel, so the body has
            // two keys, documentStatus and documentType, each holding id/title pairs.
            var responseData = new Dictionary<string, List<LookupValue>>();
            var manager = new BaseInfoManager();
            var list = manager.GetPurposeOfIssues((int)PurposeOfIssueType.Approval).Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            responseData.Add("documentStatus", list);
            // Reassigning the variable does not touch the documentStatus entry, because that entry
            // already holds the first list.
            list = manager.GetDocumentTypes().Select(e => new LookupValue { id = e.ID, title = e.Title }).ToList();
            responseData.Add("documentType", list);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, responseData));
        }
    }
}
