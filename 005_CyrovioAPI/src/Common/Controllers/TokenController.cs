/*
 * Issues a JWT for a valid username and password, and returns the profile of the user a JWT
 * identifies. GetLoggedUser carries the JwtAuthentication attribute, and
 * UserManager.GetCurrentUser then supplies the caller.
 */
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.BusinessLayer.Jwt;
using System.Web.Http;
using System.Web.Http.Results;
using System.Net;
using System.Net.Http;
using Cyrovio.Api.Common.Models;

namespace Cyrovio.Api.Common.Controllers
{
    /// <summary>
    /// Body of a token request; the property names are lower case as written.
    /// </summary>
    public class TokenRequestInfo
    {
        public string username { get; set; }
        public string password { get; set; }
    }

    public class TokenController : ApiController
    {
        [AllowAnonymous]
        [HttpPost]
        [Route("api/token/post")]
        public string Post([FromBody] TokenRequestInfo reqInfo)
        {
            // A failed login returns a null body instead of an error status. A successful one
            // returns a token for the username, with 600 passed as the second argument.
            var user = Cyrovio.Common.BusinessLayer.User.User.Login(reqInfo.username, reqInfo.password);
            if (user != null)
                return JwtManager.GenerateToken(user.Username, 600);
            return null;
        }

        [HttpGet]
        [Route("api/token/GetLoggedUser")]
        [Cyrovio.Common.BusinessLayer.Jwt.JwtAuthentication]
        public ResponseMessageResult GetLoggedUser()
        {
            User u = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser();

            var usrinfo = new UserModel();
            // NotFound is sent both when no user is resolved and when FillFromDomainEntity reports
            // false.
            if (u!=null && usrinfo.FillFromDomainEntity(u))
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, usrinfo));
            else
                return ResponseMessage(Request.CreateResponse<bool>(HttpStatusCode.NotFound, false));

        }
    }
}
