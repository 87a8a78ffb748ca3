/*
 * Exposes organization positions, the users assigned to them, and the position hierarchy over
 * HTTP. Each action creates its own SecurityManager and maps domain entities to
 * OrganizationPositionModel or to lookup and chart types. Reads answer 200 wrapped in
 * SingleResultModel, ListResultModel or a plain dictionary. Writes are JWT-protected and return
 * the entity ID, or 500 with ErrorParser messages when Save or Remove returns false. Lookups and
 * OrganizationChart supply the id/title lists and parent links a client needs for pickers and for
 * drawing the chart.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Baseinfo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.DataAccessLayer;

namespace Cyrovio.Api.Baseinfo.Controllers
{
    [RoutePrefix("api/OrganizationPosition")]
    public class OrganizationPositionController : BaseController<OrganizationPositionModel>
    {
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {

            SecurityManager SecurityManager = new SecurityManager();
            OrganizationPosition pos = SecurityManager.MakeOrganizationPositionInstance();

            SingleResultModel<OrganizationPositionModel> rlt = new SingleResultModel<OrganizationPositionModel>();
            // fillFromContext, inherited from BaseController, receives the blank instance and the
            // id and returns whether it succeeded. Only then is model set, so a failed fill still
            // answers 200 with an empty model.
            if (fillFromContext(pos, id))
                rlt.model = new OrganizationPositionModel(pos);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody] OrganizationPositionModel pos)
        {
            List<ServerError> lstErrors = new List<ServerError>();

            OrganizationPosition mdl = pos.MakeFilledDomainEntity();
            // As in the other Save calls, lstErrors goes in by reference, and its entries form the
            // 500 body when Save returns false.
            if (mdl.Save(ref lstErrors))
                return ResponseMessage(Request.CreateResponse(mdl.ID));
            else
            {
                ErrorParser errs = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errs.MakeErrorMessages(lstErrors)));
            }
        }

        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody] OrganizationPositionModel pos)
        {
            List<ServerError> lstErrors = new List<ServerError>();

            // The entity to remove is built from the posted model by MakeFillDelete instead of
            // being fetched through SecurityManager. Remove's boolean result then picks between
            // returning the ID and the 500 branch.
            OrganizationPosition mdl = pos.MakeFillDelete();
            if (mdl.Remove())
            {
                return ResponseMessage(Request.CreateResponse(mdl.ID));
            }
            else
            {
                ErrorParser errs = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, errs.MakeErrorMessages(lstErrors)));
            }
        }

        [HttpGet]
        public ResponseMessageResult Lookups()
        {

            SecurityManager mng = new SecurityManager();
            // Both lists go into one dictionary, so the body is a single JSON object such as
            // {"positions":[{"id":3,"title":"…"}],"users":[…]}, not a ListResultModel.
            // Dictionary.Add throws on a repeated key, so each key is added exactly once.
            Dictionary<string, List<LookupValue>> dct = new Dictionary<string, List<LookupValue>>();

            var lstPositions = mng.GetAllPositons().Select(e => new LookupValue
            {
                id = e.ID,
                title = e.Position
            }).ToList();

            dct.Add("positions", lstPositions);

            // Only users returned by GetActiveUsers are offered, each titled by FullName.
            var lstUsers = mng.GetActiveUsers().Select(e => new LookupValue
            {
                id = e.ID,
                title = e.FullName
            }).ToList();

            dct.Add("users", lstUsers);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, dct));
        }

        /// <summary>
        /// Combined with the prefix, this route takes positionId from the path, so
        /// api/OrganizationPosition/OrganizationPositionUsers/5 passes 5 to
        /// GetOrganizationPositions.
        /// </summary>
        [HttpGet]
        [Route("OrganizationPositionUsers/{positionId}")]
        public ResponseMessageResult OrganizationPositionUsers(int positionId)
        {

            SecurityManager mng = new SecurityManager();
            List<OrganizationPositionModel> lst = mng.GetOrganizationPositions(positionId)
                  .Select(e => new OrganizationPositionModel(e)).ToList();

            ListResultModel<OrganizationPositionModel> rlt = new ListResultModel<OrganizationPositionModel>();
            rlt.data = lst;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }

        [HttpGet]
        public ResponseMessageResult AllOrganizationPositionUsers()
        {

            SecurityManager mng = new SecurityManager();
            // Same mapping as OrganizationPositionUsers, but with no position filter.
            List<OrganizationPositionModel> lst = mng.GetAllOrganizationPositions()
                  .Select(e => new OrganizationPositionModel(e)).ToList();

            ListResultModel<OrganizationPositionModel> rlt = new ListResultModel<OrganizationPositionModel>();
            rlt.data = lst;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }


        [HttpGet]
        public ResponseMessageResult OrganizationChart()
        {

            SecurityManager mng = new SecurityManager();
            // The chart is sent flat: each node carries parentId and a hasChild flag, and the
            // client rebuilds the tree from these links. For example, a node with parentId 1 sits
            // under the node whose id is 1.
            List<PositionModel> lst = mng.GetOrganizationChart()
                  .Select(e => new PositionModel
                  {
                      id = e.ID,
                      title = e.Title,
                      hasChild = e.HasChild,
                      parentId = e.ParentID
                  }).ToList();

            ListResultModel<PositionModel> rlt = new ListResultModel<PositionModel>();
            rlt.data = lst;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }

    }
}
