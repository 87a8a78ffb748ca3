/*
 * Serves projects over HTTP through a SecurityManager created inside each action. Single reads
 * look a project up by integer or Guid id and wrap it in the Baseinfo ProjectModel. List reads
 * turn manager results into summaries, common ProjectModel items or id/title lookups, and most of
 * them sort by id in descending order. Post saves a domain Project built from the body, and Delete
 * removes the stored project that matches the posted id. Either write returns the project ID on
 * success, or status 500 with ErrorParser messages on failure.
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
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Api.Common.Controllers;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer.Jwt;
    using Cyrovio.Common.BusinessLayer.SecurityManagement;
    using ProjectModel = Cyrovio.Api.Baseinfo.Models.ProjectModel;

    [RoutePrefix("api/project")]
    public class ProjectController : BaseController<ProjectModel>
    {
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var manager = new SecurityManager();
            var modelEntity = manager.MakeProjectInstance();
            var response = new SingleResultModel<ProjectModel>();
            modelEntity = manager.GetProjectById(id);
            if (modelEntity != null)
                response.model = new ProjectModel(modelEntity);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }

        [HttpGet]
        public ResponseMessageResult SingleProject(Guid id)
        {
            var manager = new SecurityManager();
            var modelEntity = manager.MakeProjectInstance();
            var response = new SingleResultModel<ProjectModel>();
            modelEntity = manager.GetProjectById(id);
            if (modelEntity != null)
                response.model = new ProjectModel(modelEntity);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody]ProjectModel project)
        {
            var serverErrors = new List<ServerError>();

            Project projectModel = project.MakeFilledDomainEntity();

            // Save adds any failures to serverErrors by ref, and that list feeds ErrorParser on
            // the failure branch.
            if (projectModel.Save(ref serverErrors))
                return ResponseMessage(Request.CreateResponse(projectModel.ID));
            else
            {
                var parser = new ErrorParser();

                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(serverErrors)));
            }
        }

        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]ProjectModel project)
        {
            var serverErrors = new List<ServerError>();
            var manager = new SecurityManager();

            // The stored project is fetched by the posted id instead of being built from the body,
            // so only id matters. When the lookup returns null, && skips Remove and the 500 branch
            // runs.
            Project projectModel = manager.GetProjectById(project.id);
            if (projectModel != null && projectModel.Remove())
            {
                return ResponseMessage(Request.CreateResponse(projectModel.ID));
            }
            else
            {
                var parser = new ErrorParser();

                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(serverErrors)));
            }
        }

        [HttpGet]
        public ResponseMessageResult AllProjects()
        {
            var manager = new SecurityManager();
            // The list is left unsorted, in whatever order GetProjects returns.
            var list = manager.GetProjects().Select(e => new ProjectSummaryModel(e)).ToList();

            var response = new ListResultModel<ProjectSummaryModel>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }

        [HttpGet]
        public ResponseMessageResult ActiveProjects()
        {
            var manager = new SecurityManager();
            // Each active project becomes a common ProjectModel, with id set from ProjectID and
            // pmProjectId from the entity's own ID. The list is then sorted by ProjectID in
            // descending order.
            var list = manager.GetActiveProjects().Select(e => new Cyrovio.Api.Common.Models.ProjectModel {id = e.ProjectID, title = e.ProjectName,pmProjectId=e.ID}).OrderByDescending(p=>p.id).ToList();

            var response = new ListResultModel<Cyrovio.Api.Common.Models.ProjectModel>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }

        [HttpGet]
        public ResponseMessageResult PrimaveraProjects()
        {
            var manager = new SecurityManager();
            // The lookup list is sorted by ID in descending order.
            var list = manager.GetPrimaveraProjects().Select(e => new LookupValue { id = e.ID, title = e.Title }).OrderByDescending(x=>x.id).ToList();

            var response = new ListResultModel<LookupValue>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }

        [HttpGet]
        public ResponseMessageResult AllPrimaveraProjectIds()
        {
            var manager = new SecurityManager();
            // Only active projects with a ProjectP3ID are kept, and that value becomes the lookup
            // id. For example, P3 ids 12, null and 40 give [40, 12].
            var list = manager.GetActiveProjects().Where(e => e.ProjectP3ID.HasValue).Select(e => new LookupValue { id = e.ProjectP3ID.Value, title = e.ProjectName }).OrderByDescending(p=>p.id).ToList();

            var response = new ListResultModel<LookupValue>();
            response.data = list;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, response));
        }
    }
}
