/*
 * Read-only endpoints that return lookup lists for the signed-in user or for a given project. Each
 * action creates its own CommonManager, fetches domain rows and projects them into small API
 * models. The results are wrapped in a ListResultModel and sent with status 200. The user-scoped
 * actions take the caller from UserManager.GetCurrentUser; when it yields no user they leave data
 * unset and still answer 200.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.User;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

namespace Cyrovio.Api.Common.Controllers
{
    public class CommonController : ApiController
    {
        /// <summary>
        /// Get all project list for logged in user
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Cyrovio.Common.BusinessLayer.Jwt.JwtAuthentication]
        public ResponseMessageResult GetAllProjects()
        {
            var resultModel = new ListResultModel<ProjectModel>();
            // No user does not produce an error status: the response is 200 with a result model
            // whose data was never assigned.
            var u = UserManager.GetCurrentUser();
            if (u != null)
            {
                CommonManager m = new CommonManager();

                // Each project carries its roles as discipline and position pairs. Sorting on the
                // entity's numeric ID in descending order puts the highest first, so IDs 3, 9, 5
                // come out as 9, 5, 3.
                var data = m.GetProjects(u.ID).Select(e => new ProjectModel()
                {
                    id = e.ProjectID,
                    title = e.Title,
                    pmProjectId = e.ID,
                    isTender = e.IsTender,
                    isFeasibility = e.IsFeasibility,
                    roles = e.Roles.Select(x => new RoleModel()
				    {
				        disciplineId = x.DisciplineID,
                        positionId = x.PositionID,
                        disciplineName = x.DisciplineName
				    }).ToList()
                }).OrderByDescending(p => p.pmProjectId).ToList();


                resultModel.data = data;

            }
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resultModel));
        }

        [HttpGet]
        [Route("api/common/UserExpertDiscipline/{projId}/{discipId}")]
        public ResponseMessageResult UserExpertDiscipline(Guid projId, int discipId)
        {
            var resultModel = new ListResultModel<LookupValue>();
            CommonManager m = new CommonManager();
            // The route values select the project and the discipline, and only users holding the
            // Expert role there are returned. FullName goes into name, whereas the other lookups
            // in this controller fill title.
            var data = m.GetUsersByRoles(projId,Cyrovio.Global.Roles.Expert,discipId).Select(
				    e => new LookupValue() {id = e.ID, name = e.FullName}).ToList();

            resultModel.data = data;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resultModel));
        }

        [HttpGet]
        [Cyrovio.Common.BusinessLayer.Jwt.JwtAuthentication]
        public ResponseMessageResult UserOrganizationRole()
        {
            var resultModel = new ListResultModel<LookupValue>();
            CommonManager m = new CommonManager();
            var u = UserManager.GetCurrentUser();
            if (u != null)
            {
                // Each organization role becomes an id and title pair.
                var data = m.GetUserOrganizationRoles(u.ID).Select(
    				    e => new LookupValue() { id = e.ID, title = e.Title }).ToList();

                resultModel.data = data;

            }
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resultModel));
        }

        [HttpGet]
        [Cyrovio.Common.BusinessLayer.Jwt.JwtAuthentication]
        public ResponseMessageResult UserOrganizationRolePositions()
        {
            var resultModel = new ListResultModel<LookupValue>();
            CommonManager m = new CommonManager();
            var u = UserManager.GetCurrentUser();
            if (u != null)
            {
                // Same shape as UserOrganizationRole, but the rows are the user's organization
                // role positions.
                var data = m.GetUserOrganizationRolePositions(u.ID).Select(
    				    e => new LookupValue() { id = e.ID, title = e.Title }).ToList();

                resultModel.data = data;

            }
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resultModel));
        }

    }


}
