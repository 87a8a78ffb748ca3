/*
 * Serves security users over Web API: fetch one by id, save, delete, and list all users. The fetch
 * and list actions make a new SecurityManager, get SecurityUser entities from it and wrap them as
 * SecurityUserModel in a SingleResultModel or ListResultModel. Save and delete ask the posted
 * model for a domain entity, which saves or removes itself. A failure answers 500 with strings
 * made by ErrorParser.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Baseinfo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Cyrovio.Api.Baseinfo.Controllers
{
    [RoutePrefix("api/SecurityUser")]
    public class SecurityUserController : BaseController<SecurityUserModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            SecurityManager manager = new SecurityManager();
            SecurityUser entity = manager.MakeUserInstance();
            SingleResultModel<SecurityUserModel> result = new SingleResultModel<SecurityUserModel>();
            // When fillFromContext returns false, model is left as the new SingleResultModel had
            // it, and the reply is still 200 OK.
            if (fillFromContext(entity, id))
                result.model = new SecurityUserModel(entity);
            return ResponseMessage(Request.CreateResponse(System.Net.HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody]SecurityUserModel user)
        {
            // Save fills this list through its ref parameter. On failure the list is handed to
            // ErrorParser for the 500 reply.
            List<ServerError> errors = new List<ServerError>();
            var entity = user.MakeFilledDomainEntity();
            // On success the reply body is only the saved entity's ID.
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
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody]SecurityUserModel user)
        {
            List<ServerError> errors = new List<ServerError>();
            // The entity comes from MakeFillDelete. Remove returns only a bool, so this list is
            // not passed to it.
            var entity = user.MakeFillDelete();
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
        public System.Web.Http.Results.ResponseMessageResult AllUsers()
        {
            SecurityManager manager = new SecurityManager();
            // Each user from GetUsers becomes one SecurityUserModel, and the list order follows
            // GetUsers. Lookups on the position controller calls GetActiveUsers instead.
            List<SecurityUserModel> users = manager.GetUsers().
                                           Select(p => new SecurityUserModel(p)).ToList();
            ListResultModel<SecurityUserModel> model = new ListResultModel<SecurityUserModel>();
            model.data = users;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, model));
        }
    }
}
