/*
 * Serves customer records over HTTP. Each action creates its own SecurityManager, fetches or saves
 * Customer entities through it, and maps them to or from CustomerModel. Reads answer 200 wrapped
 * in SingleResultModel or ListResultModel. Writes answer with the entity's ID, or 500 with
 * ErrorParser messages when they fail. Post needs JWT authentication, and Delete also needs an
 * authorized principal.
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
    [RoutePrefix("api/customer")]
    public class CustomerController : BaseController<CustomerModel>
    {
        [HttpGet]
        protected override ResponseMessageResult makeGetSingleResponse(int id)
        {

            SecurityManager SecurityManager = new SecurityManager();
            Customer customer = SecurityManager.MakeCustomerInstance();

            SingleResultModel<CustomerModel> rlt = new SingleResultModel<CustomerModel>();
            // When no customer has this id, model is never set, so the caller still gets 200 OK
            // with an empty model rather than a 404.
            customer = SecurityManager.GetCustomerById(id);
            if (customer != null)
                rlt.model = new CustomerModel(customer);

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }

        [HttpPost]
        [JwtAuthentication]
        public ResponseMessageResult Post([FromBody] CustomerModel customer)
        {
            List<ServerError> lstErrors = new List<ServerError>();

            Customer mdl = customer.MakeFilledDomainEntity();
            // Save takes lstErrors by reference and returns whether it succeeded. The ServerError
            // entries left in the list become the 500 body, while success sends only the new or
            // updated ID with the default 200 status.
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
        public ResponseMessageResult Delete([FromBody] CustomerModel customer)
        {
            List<ServerError> lstErrors = new List<ServerError>();

            SecurityManager mng = new SecurityManager();
            Customer mdl = mng.GetCustomerById(customer.id);
            // The null check runs first, so an unknown id goes to the 500 branch without Remove
            // being called on a null entity.
            if (mdl != null && mdl.Remove())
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
        public ResponseMessageResult AllCustomers()
        {

            SecurityManager mng = new SecurityManager();
            // Each domain customer becomes a CustomerModel, and an empty source yields an empty
            // data list rather than null.
            List<CustomerModel> lst = mng.GetCustomers()
                  .Select(e => new CustomerModel(e)).ToList();

            ListResultModel<CustomerModel> rlt = new ListResultModel<CustomerModel>();
            rlt.data = lst;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }

        [HttpGet]
        public ResponseMessageResult CustomerTypes()
        {

            SecurityManager mng = new SecurityManager();
            // Customer types are keyed by GUID instead of an int, which is why they map to
            // LookupGuidValue and not LookupValue.
            List<LookupGuidValue> lst = mng.GetCustomerTypes()
                  .Select(e => new LookupGuidValue{ id = e.GUID, title = e.Title}).ToList();

            ListResultModel<LookupGuidValue> rlt = new ListResultModel<LookupGuidValue>();
            rlt.data = lst;
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, rlt));
        }

    }
}
