/*
 * Exposes a GET endpoint at api/common/SortFille that always answers with an empty response
 * created from the request. That response carries the default status 200 OK and no body.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.Jwt;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Cyrovio.Idc.BusinessLayer;

namespace Cyrovio.API.Common.Controllers
{
    public class SortFilleController : ApiController
    {

        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("api/common/SortFille")]
        public System.Web.Http.Results.ResponseMessageResult SortFille()
        {
            List<ServerError> errors = new List<ServerError>();

            return ResponseMessage(Request.CreateResponse());
        }

    }
}
