/*
 * Serves the api/idc endpoints that read, create, delete and complete IDC records and list them
 * for a project. Each action builds a fresh business-layer manager, turns domain entities into API
 * models, and wraps the payload in a SingleResultModel or ListResultModel sent with status 200.
 * Write actions pass a ServerError list by ref into the business calls and, when a step reports
 * false, answer status 500 with messages built by ErrorParser. Single-record reads go through the
 * base class's fillFromContext and leave the model unset when it returns false.
 */
using Cyrovio.Api.Common.Controllers;
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Idc.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;


namespace Cyrovio.API.Common.Controllers
{
    [RoutePrefix("api/idc")]
    public class IdcController : BaseController<IDCModel>
    {
        
        [HttpGet]
        protected override System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id)
        {
            var manager = new IdcManager();
            var idc = manager.MakeIDCInstance();
            var result = new SingleResultModel<IDCModel>();
            // When fillFromContext returns false the response is still 200, but result.model keeps
            // its default value.
            if (fillFromContext(idc, id))
                result.model = new IDCModel(idc);
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult Post([FromBody] IDCModel idc)
        {
            var errors = new List<ServerError>();
            var idcEntity = idc.MakeFilledDomainEntity();
            // The steps are chained: attached files are saved only after the entity is saved,
            // because they need its new ID. The email is sent only when both steps succeed. If
            // either returns false, control falls through to the 500 response below.
            if (idcEntity.Save(ref errors))
            {
                if (idc.saveAttachFiles(ref errors, idcEntity.ID))
                {
                    var email = new IdcEmail();
                    email.SendEmail(idcEntity);
                    // The body of a successful response is just the saved entity's ID.
                    return ResponseMessage(Request.CreateResponse<int>(idcEntity.ID));
                }
            }
            var parser = new ErrorParser();
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
        }

        [HttpPost]
        [JwtAuthentication]
        [Authorize]
        public System.Web.Http.Results.ResponseMessageResult Delete([FromBody] IDCModel idc)
        {
            var errors = new List<ServerError>();
            var idcEntity = idc.MakeFillDelete();
            // Attached files are cleaned up only after the entity itself is removed. If Remove
            // returns false, no file is touched.
            if (idcEntity.Remove())
            {
                AttachFile.BusinessLayer.AttachFileManager manager = new AttachFile.BusinessLayer.AttachFileManager();
                // Only files attached under EntityType.VendorAndOutsiderReply for this ID are
                // fetched. Each file is marked Deleted before its Remove call.
                List<AttachFile.BusinessLayer.AttachedFile> fileList = manager.GetAttachedFiles(idcEntity.ID, EntityType.VendorAndOutsiderReply).ToList();
                fileList.ForEach(p =>
                {
                    p.State = States.Deleted;
                    p.Remove();
                });
                return ResponseMessage(Request.CreateResponse<int>(idcEntity.ID));
            }
            else
            {
                var parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        [HttpPost]
        [JwtAuthentication]
        public System.Web.Http.Results.ResponseMessageResult CompleteIdc([FromBody] IDCModel model)
        {
            var errors = new List<ServerError>();
            var manager = new IdcManager();
            var idcEntity = manager.MakeIDCInstance();
            idcEntity.ID = model.id;
            // Status is assigned after FillFromContext, so whatever that call loads,
            // ReplyCompleted is the status that gets saved.
            idcEntity.FillFromContext();
            idcEntity.Status = IDCStatus.ReplyCompleted;
            if (idcEntity.Save(ref errors))
            {
                return ResponseMessage(Request.CreateResponse<int>(idcEntity.ID));
            }
            else
            {
                var parser = new ErrorParser();
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, parser.MakeErrorMessages(errors)));
            }
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult IdcDisciplines(Guid id)
        {
            var manager = new CommonManager();
            // Each project discipline becomes a plain id/title pair.
            var disciplineList = manager.GetProjectDeciplines(id)
                .Select(e => new LookupValue() { id = e.ID, title = e.Title }).ToList();
            var result = new ListResultModel<LookupValue>();
            result.data = disciplineList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        public System.Web.Http.Results.ResponseMessageResult IdcDistributions(int id)
        {
            var manager = new IdcManager();
            var idcList = manager.GetIdcDistributions(id)
                .Select(e => new IDCDistributionModel(e)).ToList();
            var result = new ListResultModel<IDCDistributionModel>();
            result.data = idcList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        public System.Web.Http.Results.ResponseMessageResult IdcCartable([FromBody] ProjectModel project)
        {
            var outsideIDCManager = new IdcManager();
            // Roles without a disciplineId are dropped, so roles [3, null, 5] give [3, 5].
            var projectRoleIds = project.roles.Where(p => p.disciplineId.HasValue).Select(p => p.disciplineId.Value).ToList();
            var outsideIDCList = outsideIDCManager.GetIDCCartable(project.id, projectRoleIds).Select(e => new SummaryIDCModel(e)).ToList();
            var result = new ListResultModel<SummaryIDCModel>();
            result.data = outsideIDCList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        public System.Web.Http.Results.ResponseMessageResult TaskIdcCartable([FromBody] ProjectModel project)
        {
            var manager = new IdcManager();
            var projectRoleIds = project.roles.Where(p => p.disciplineId.HasValue).Select(p => p.disciplineId.Value).ToList();
            // This is the same query as IdcCartable, but it also passes the OutsiderCorrespondence
            // entity type as a number.
            var outsideIDCList = manager.GetIDCCartable(project.id, projectRoleIds, (int)EntityType.OutsiderCorrespondence).Select(e => new SummaryIDCModel(e)).ToList();
            var result = new ListResultModel<SummaryIDCModel>();
            result.data = outsideIDCList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        public System.Web.Http.Results.ResponseMessageResult VendorIdcs([FromBody] ProjectModel project)
        {
            var manager = new IdcManager();
            var projectRoleIds = new List<int>();
            // Unlike IdcCartable, a single role without a disciplineId empties the whole filter.
            // Roles [3, 5] give [3, 5], but [3, null] gives an empty list. No roles at all also
            // gives an empty list.
            if (project.roles.All(p => p.disciplineId.HasValue))
                projectRoleIds = project.roles.Where(p => p.disciplineId.HasValue).Select(p => p.disciplineId.Value).ToList();
            var outsideIDCList = manager.GetVendorOfferIDC(project.id, projectRoleIds).Select(e => new SummaryIDCModel(e)).ToList();
            var result = new ListResultModel<SummaryIDCModel>();
            result.data = outsideIDCList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpPost]
        public System.Web.Http.Results.ResponseMessageResult TaskIdcs([FromBody] ProjectModel project)
        {
            var manager = new IdcManager();
            var projectRoleIds = new List<int>();
            // This uses the same all-or-nothing rule as VendorIdcs: one role without a
            // disciplineId leaves the list empty.
            if (project.roles.All(p => p.disciplineId.HasValue))
                projectRoleIds = project.roles.Where(p => p.disciplineId.HasValue).Select(p => p.disciplineId.Value).ToList();
            var outsideIDCList = manager.GetIDCByType(project.id, projectRoleIds, EntityType.OutsiderCorrespondence).Select(e => new SummaryIDCModel(e)).ToList();
            var result = new ListResultModel<SummaryIDCModel>();
            result.data = outsideIDCList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        [Route("EntityIdc/{entityId}/{entityType}")]
        public System.Web.Http.Results.ResponseMessageResult EntityIdc(int entityId, int entityType)
        {
            var manager = new IdcManager();
            var idcEntity = manager.GetEntityIdc(entityId, entityType);
            var result = new SingleResultModel<IDCModel>();
            // A missing entity gives a 200 response with a null model, not a 404.
            if (idcEntity != null)
            {
                if (fillFromContext(idcEntity, idcEntity.ID))
                    result.model = new IDCModel(idcEntity);
            }
            else
                result.model = null;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }

        [HttpGet]
        [Route("AutoIdc/{docNo}")]
        public System.Web.Http.Results.ResponseMessageResult AutoIdc(string docNo)
        {
            var manager = new IdcManager();
            var idcDictionary = manager.GetAutoIdc(docNo);
            List<IDCDistributionModel> distributionList = new List<IDCDistributionModel>();
            // Each dictionary key becomes a discipline with only its id set (no title), and the
            // matching value becomes its response status.
            foreach (var item in idcDictionary)
            {                
                    var model = new IDCDistributionModel();
                    model.discipline = new LookupValue {id= item.Key};
                    model.responseStatus = item.Value;
                    distributionList.Add(model);
            }
            var result = new ListResultModel<IDCDistributionModel>();
            result.data = distributionList;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, result));
        }
    }
}
