/*
 * Web API endpoints for vendor document approvals: reading one transmittal document as an approval
 * view, moving it to a new workflow state, and listing a project's documents filtered by the
 * caller's roles. Each action creates a fresh ContractManager or VendorDocumentManager, loads or
 * queries domain entities, wraps the projection in a SingleResultModel or ListResultModel and
 * returns it as an HTTP response. ChangeState saves the approval record first and only then copies
 * its flow state onto the transmittal document. A failed save at either step returns 500 with
 * messages built by ErrorParser.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Api.Contract.Models;
using Cyrovio.Contract.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace Cyrovio.Api.Contract.Controllers
{
    [RoutePrefix("api/vdr")]
    public class VDRController : Api.Common.Controllers.BaseController<VDRApprovalModel>
    {
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            var m = new ContractManager();
            var c = m.MakeTransmittalDocumentInstance();

            var result = new SingleResultModel<VDRApprovalModel>();
            // When no document matches the id, the response is still 200 and the result's model
            // stays null.
            if (this.fillFromContext(c, id))
                result.model = new VDRApprovalModel(c);

            return this.ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult ChangeState([FromBody] VendorApprovalModel approval)
        {
            var errors = new List<ServerError>();
            // The entity type is set here, overriding anything the client sent, so the approval is
            // always recorded against a VDR.
            approval.entityType = EntityType.VDR;
            if (approval.Save(ref errors))
            {
                var m = new ContractManager();
                var vTransmittal = m.MakeTransmittalDocumentInstance();
                vTransmittal.ID = approval.entityId;
                // The stored document is loaded before CurrentState is overwritten, so its other
                // fields are kept when it is saved again.
                vTransmittal.FillFromContext();
                vTransmittal.CurrentState = approval.flowState;
                if (!vTransmittal.Save(ref errors))
                    return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, new ErrorParser().MakeErrorMessages(errors)));

                // Any flow state other than 8 sends a notification email for the document; state 8
                // is saved without one.
                if (approval.flowState != 8)
                {
                    var email = new VDREmail();
                    email.SendEmail(vTransmittal.ID);
                }

                // On success the body is the document ID, with the default status code.
                return ResponseMessage(Request.CreateResponse(vTransmittal.ID));
            }
            else
            {
                var pr = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, pr.MakeErrorMessages(errors)));
            }
        }

        [HttpPost]
        public System.Web.Http.Results.ResponseMessageResult VdrCartable([FromBody] Common.Models.ProjectModel project)
        {
            var m = new VendorDocumentManager();

            // Each role becomes one Role constraint that pairs its discipline with its position.
            var constraints = (from p in project.roles select new Cyrovio.Common.BusinessLayer.Role() { DisciplineID = p.disciplineId, PositionID = p.positionId }).ToList();

            var data = (from p in m.GetVDRCartable(project.id, constraints) select new VDRApprovalModel(p)).ToList();
            
            var result = new ListResultModel<VDRApprovalModel>();
            result.data = data;

            return this.ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        public System.Web.Http.Results.ResponseMessageResult VDRList([FromBody] ProjectModel project)
        {
            var m = new VendorDocumentManager();

            List<int> constraints = new List<int>();
            // The discipline filter is built only when every role has a discipline. For example,
            // roles with disciplines 3 and 5 give [3, 5], while roles with 3 and null leave the
            // list empty.
            if(project.roles.All(p=>p.disciplineId!=null))
                   constraints = project.roles.Where(p => p.disciplineId != null).Select(p => p.disciplineId.Value).ToList();

            var data = (from p in m.GetVDRs(project.id, constraints) select new VDRSummaryModel(p)).ToList();

            var result = new ListResultModel<VDRSummaryModel>();
            result.data = data;

            return this.ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }
    }

  
}
