/*
 * Provides the MRP vendor-flow endpoints under api/mrpvendorflow: fetching one flow, saving or
 * removing a flow, changing its state, and listing flows, biddings and delays. Writes build a
 * domain entity from the posted model. Failures are collected as ServerError entries, which
 * ErrorParser turns into a 500 response body. Reads go to ProcurementManager or
 * VendorOfferManager, and the results are wrapped in SingleResultModel or ListResultModel with a
 * 200 status. A VendorFlowEmail is sent for the flow's ID after a successful save or state change,
 * but only in the cases each action checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Procurement.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Controllers
{
    [RoutePrefix("api/mrpvendorflow")]
    public class MRPVendorFlowController : BaseController<MRPVendorFlowModel>
    {

        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {
            var pManager = new ProcurementManager();
            var mrpFlow = pManager.MakeMRPVendorFlowInstance();
            var res = new SingleResultModel<MRPVendorFlowModel>();
            if (fillFromContext(mrpFlow,id))
                res.model = new MRPVendorFlowModel(mrpFlow);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, res));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody]MRPVendorFlowModel mrpFlow)
        {

            var errs = new List<ServerError>();

            var entity = mrpFlow.MakeFilledDomainEntity();
            
            // The entity is saved first. The approval state and the email are handled only after a
            // successful save, and only for entities whose State is not New.
            if (entity.Save(ref errs))

            {
                if (entity.State != States.New)
                    if (mrpFlow.saveApprovalState(ref errs, entity))
                    {
                        //Send Email
                        var email = new VendorFlowEmail();
                        email.SendEmail(entity.ID);

                    }

                // Once the entity save succeeds, the response is 200 with the ID, whether or not
                // saveApprovalState succeeded or an email was sent.
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, entity.ID));
            }

            var parser = new ErrorParser();

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errs)));

        }


        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public ResponseMessageResult Delete([FromBody]MRPVendorFlowModel mrpVendor)
        {

            var errs = new List<ServerError>();

            // Remove reports only success or failure as a bool; errs is not passed to it.
            var entity = mrpVendor.MakeFillDelete();

            if (entity.Remove())
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, entity.ID));

            var parser = new ErrorParser();

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errs)));

        }

        [HttpGet]
        public ResponseMessageResult GetMRTVendorFlow(int id)
        {
            var manager = new ProcurementManager();
            var vendors = manager.GetMRPVendorFlows(id).Select(e => new SummaryVendorFlowModel(e)).ToList();
            var resp = new ListResultModel<SummaryVendorFlowModel>();
            resp.data = vendors;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resp));
            
        }

        [HttpGet]
        public ResponseMessageResult GetMRPVendors(int id)
        {
            var manager = new VendorOfferManager();
            var vendors = manager.GetMRPVendorBiddings(id);
            var resp = new ListResultModel<MRPVendorBidding>();
            resp.data = vendors;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resp));

        }

        [HttpPost]
        public ResponseMessageResult MRPVendorFlowCartable([FromBody]ProjectModel project)
        {
            var manager = new VendorOfferManager();
            // Each posted role becomes a Role that pairs its discipline and position. These roles
            // go to the manager together with the project id.
            var roles = project.roles.Select(p => new Role { DisciplineID = p.disciplineId, PositionID = p.positionId })
                .ToList();
            var offerSendted = manager.GetVendorFlowCartable(project.id, roles);

            var resualt = offerSendted.Select(e => new SummaryVendorFlowModel(e)).ToList();
            var resp2 = new ListResultModel<SummaryVendorFlowModel>();
            resp2.data = resualt;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resp2));
        }

        [HttpPost]
        public ResponseMessageResult ChangeState([FromBody]OfferApprovalModel approval)
        {

            var errs = new List<ServerError>();
            // entityType is set on the server, so the saved approval is tied to MRP vendor flows
            // whatever value the client posted.
            approval.entityType = EntityType.MRPVendorflow;


            if (approval.Save(ref errs))
            {

                var manager = new ProcurementManager();
                // The flow is reloaded by entityId before its state changes, so the save below
                // stores the loaded values with only CurrentState replaced. The approval has
                // already been saved at this point, even if the flow save then fails.
                var flow = manager.MakeMRPVendorFlowInstance();
                flow.ID = approval.entityId;
                flow.FillFromContext();
                // flowState is an int cast directly to VendorFlowState. For example, a flowState
                // equal to VendorsOffersQualified updates the state but skips the email below.
                flow.CurrentState = (VendorFlowState)approval.flowState;
                if (!flow.Save(ref errs))
                    return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, new ErrorParser().MakeErrorMessages(errs)));
                if (approval.flowState != (int)VendorFlowState.VendorsOffersQualified)
                {
                    //Send Email
                    var email = new VendorFlowEmail();
                    email.SendEmail(flow.ID);
                }
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, flow.ID));
            }

            var parser = new ErrorParser();
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errs)));

        }

        [HttpPost]
        public ResponseMessageResult VendorOffers([FromBody]ProjectModel project)
        {
            var manager = new VendorOfferManager();
            var disIds = new List<int>();
            // Discipline ids are collected only when every role has one; if any role lacks a
            // discipline, disIds stays empty. For example, roles with disciplines 3 and 5 give [3,
            // 5], while roles with 3 and null give an empty list.
            if(project.roles.All(p => p.disciplineId.HasValue))
                disIds = project.roles.Where(p => p.disciplineId.HasValue).Select(p => p.disciplineId.Value).ToList();
            var flows = manager.GetVendorFlows(project.id, disIds);
            var summaryflow = flows.Select(e => new SummaryVendorFlowModel(e)).ToList();
            var resp = new ListResultModel<SummaryVendorFlowModel>();
            resp.data = summaryflow;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resp));
        }


        [HttpPost]
        public ResponseMessageResult VendorDelay([FromBody]ProjectModel project)
        {
            var manager = new VendorOfferManager();
           
            var vendorDelay = manager.GetVendorDelay(project.id, project.pmProjectId);
         
            var resp = new ListResultModel<VensorDocumnetDelay>();
            resp.data = vendorDelay;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, resp));
        }
    }

}
