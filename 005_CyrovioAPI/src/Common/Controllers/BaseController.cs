/*
 * Abstract Web API base: GetSingle answers the "{id}" route by handing the id to the derived
 * makeGetSingleResponse, which can load its entity through fillFromContext.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Api.Controllers;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Jwt;
using System.Net.Http;
using System.Web.Http;

namespace Cyrovio.Api.Common.Controllers
{
    public abstract class BaseController<T> : ApiController
    {
        protected abstract System.Web.Http.Results.ResponseMessageResult makeGetSingleResponse(int id);

        [Route("{id}")]
        public System.Web.Http.Results.ResponseMessageResult GetSingle(int id)
        {
            return makeGetSingleResponse(id);
        }

        protected bool fillFromContext(IDomainEntity entity, int id)
        {
            // The ID is set first so FillFromContext runs for the requested id; its bool comes
            // back unchanged.
            entity.ID = id;
            return entity.FillFromContext();
        }
    }
}
