/*
 * Declares an API controller with no actions, and a request shape holding a username with its old
 * and new passwords.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.User;

namespace Cyrovio.Api.Common.Controllers
{
    public class UserController : ApiController
    {
    }

    public class ChangeUserPass
    {
        public string username;
        public string oldPassword;
        public string newPassword;

    }
}
