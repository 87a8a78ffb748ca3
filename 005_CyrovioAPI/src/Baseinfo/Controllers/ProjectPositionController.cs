/*
 * Serves project positions over Web API: fetch one by id, save, delete, several read-only lists,
 * and lookup data for choosing disciplines and users. Each read action makes a new SecurityManager
 * (Lookups also makes a CommonManager), asks it for domain entities, and maps them to
 * ProjectPositionModel or a small view model. The result is wrapped in a SingleResultModel,
 * ListResultModel or dictionary. Writes go the other way: the posted model builds its own domain
 * entity, which saves or removes itself. A failed write answers 500 with strings made by
 * ErrorParser.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Baseinfo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Cyrovio.Api.Baseinfo.Controllers
{
    [RoutePrefix("api/ProjectPosition")]
    public class ProjectPositionController : BaseController<ProjectPositionModel>
    {

        [System.Web.Http.HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            SecurityManager manager = new SecurityManager();
            ProjectPosition entity = manager.MakeProjectPositionInstance();
            SingleResultModel<ProjectPositionModel> result = new SingleResultModel<ProjectPositionModel>();
            // If fillFromContext reports false, result.model keeps whatever value the new
            // SingleResultModel started with. The reply is still 200 OK, so a missing id shows up
            // as an unset model rather than as an error status.
            if (fillFromContext(entity, id))
                result.model = new ProjectPositionModel(entity);
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody] ProjectPositionModel pos)
        {
            // Save fills this list through the ref parameter; ErrorParser turns it into the
            // strings sent back to the caller.
            List<ServerError> errors = new List<ServerError>();
            var entity = pos.MakeFilledDomainEntity();
            // On success the body is the entity's ID after saving, sent with the default status of
            // CreateResponse.
            if (entity.Save(ref errors))
                return ResponseMessage(Request.CreateResponse<int>(entity.ID));
            else
            {
                ErrorParser ep = new ErrorParser();
                return ResponseMessage(Request.CreateResponse<List<string>>(HttpStatusCode.InternalServerError,
                                                                            ep.MakeErrorMessages(errors)));
            }
        }

        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody] ProjectPositionModel pos)
        {
            List<ServerError> errors = new List<ServerError>();
            // MakeFillDelete, not MakeFilledDomainEntity, builds the entity here. Remove reports
            // success as a bool and takes no error list.
            var entity = pos.MakeFillDelete();
            if (entity.Remove())
            {
                return ResponseMessage(Request.CreateResponse<int>(entity.ID));
            }
            else
            {
                ErrorParser ep = new ErrorParser();
                return ResponseMessage(Request.CreateResponse<List<string>>(HttpStatusCode.InternalServerError,
                                                                            ep.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult Lookups()
        {
            SecurityManager manager = new SecurityManager();
            CommonManager cmanager = new CommonManager();
            // Each key maps to its own list of id/title pairs; Dictionary.Add throws on a repeated
            // key, so every key must stay distinct.
            Dictionary<string, List<LookupValue>> result = new Dictionary<string, List<LookupValue>>();


            // Disciplines come from CommonManager, with the title taken straight from each
            // entity's Title.
            List<LookupValue> lookups = cmanager.GetDeciplines().Select(e => 
                                                    new LookupValue() { id= e.ID,
                                                                        title=e.Title}).ToList();
            result.Add("disciplines", lookups);

            // The same variable is reused for a new list; the list already added under
            // "disciplines" stays in the dictionary. Only users returned by GetActiveUsers appear,
            // titled by their FullName.
            lookups = manager.GetActiveUsers().Select(e =>
                                                    new LookupValue()
                                                    {
                                                        id = e.ID,
                                                        title = e.FullName
                                                    }).ToList();
            result.Add("users", lookups);
            return ResponseMessage(Request.CreateResponse<Dictionary<string, List<LookupValue>>>(HttpStatusCode.OK, result));
        }

        [HttpGet]
        [Route("ProjectPositionUsers/{projectId}/{positionId}")]
        public System.Web.Http.Results.ResponseMessageResult ProjectPositionUsers(Guid projectId, int positionId)
        {
            SecurityManager manager = new SecurityManager();
            // Every entry returned by GetProjectPositions for this project and position pair
            // becomes one ProjectPositionModel; an empty result gives an empty data list.
            List<ProjectPositionModel> users = manager.GetProjectPositions(projectId, positionId).
                                           Select(p => new ProjectPositionModel(p)).ToList();
            ListResultModel<ProjectPositionModel> model = new ListResultModel<ProjectPositionModel>();
            model.data = users;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult AllProjectPositionUsers()
        {
            SecurityManager manager = new SecurityManager();
            // Same shape as ProjectPositionUsers but with no project or position filter.
            List<ProjectPositionModel> users = manager.GetAllProjectPositions().
                                           Select(p => new ProjectPositionModel(p)).ToList();
            ListResultModel<ProjectPositionModel> model = new ListResultModel<ProjectPositionModel>();
            model.data = users;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult ProjectizedPositions()
        {
            SecurityManager manager = new SecurityManager();
            ListResultModel<PositionModel> model = new ListResultModel<PositionModel>();
            // Keeps only positions whose IsProjectized compares equal to true; if the flag is
            // nullable, null values are dropped too. Each row keeps hasChild and parentId, so a
            // row's place in the position hierarchy is kept in the flat list.
            model.data = manager.GetAllPositons()
                                .Where(p => p.IsProjectized == true)
                                .Select(e => new PositionModel()
                                {
                                    id = e.ID,
                                    title = e.Position,
                                    hasChild = e.HasChild,
                                    parentId = e.ParentID
                                }).ToList();
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }
    }
}
