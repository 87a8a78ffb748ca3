/*
 * Login request body with user name and password, plus a reply carrying result and id.
 */
namespace Cyrovio.Api.Common.Models
{
    public class Login
    {
        public string userName { get; set; }
        public string pass { get; set; }
    }
    public class LoginResult
    {
        public int result { get; set; }
        public int id { get; set; }
    }
}
