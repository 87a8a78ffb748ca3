/*
 * Finds the user signed in to the current web request and keeps it in the request's Items, so
 * repeated calls in one request cost one lookup. GetCurrentUser tries the cached User first, then
 * the HTTP or thread principal, then a bearer token that JwtManager turns into a principal. The
 * name of an authenticated principal is matched against enabled accounts, and GetCurrentUserID
 * reduces the result to an int.
 */
namespace Cyrovio.Common.BusinessLayer.User
{
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using System.Web;
    using Cyrovio.Common.BusinessLayer.Jwt;
    using Cyrovio.Common.DataAccessLayer;

    public class UserManager : BaseManager<ROSEDBCommonEntities>
    {
        private const string CurrentUserKey = "Cyrovio.CurrentUser";

        public UserManager()
            : base(new ROSEDBCommonEntities())
        { }

        public User MakeUserInstance()
        {
            return User.Make(Context);
        }

        /// <summary>
        /// The signed-in user of this request: the principal set by [JwtAuthentication], else the
        /// request's bearer token; null when nobody is signed in.
        /// </summary>
        public static User GetCurrentUser()
        {
            HttpContext http = HttpContext.Current;
            if (http != null && http.Items[CurrentUserKey] is User cached)
                return cached;
            // Outside a web request, where http is null, only the thread principal is consulted.
            IPrincipal principal = http != null && http.User != null ? http.User : Thread.CurrentPrincipal;
            if ((principal == null || !principal.Identity.IsAuthenticated) && http != null)
            {
                string header = http.Request.Headers["Authorization"];
                // For "Bearer abc.def" the seven-character prefix is cut and the rest trimmed. The
                // check is case-sensitive, so a header starting "bearer " is ignored.
                if (header != null && header.StartsWith("Bearer "))
                    principal = JwtManager.GetPrincipal(header.Substring(7).Trim());
            }
            if (principal == null || !principal.Identity.IsAuthenticated)
                return null;
            User user = FindEnabledUser(principal.Identity.Name);
            // Only a found user is cached; a miss is looked up again on the next call in the same
            // request.
            if (http != null && user != null)
                http.Items[CurrentUserKey] = user;
            return user;
        }

        public static int GetCurrentUserID()
        {
            User user = GetCurrentUser();
            // 0 means nobody is signed in or no enabled account has that name.
            return user == null ? 0 : user.ID;
        }

        internal static User FindEnabledUser(string userName)
        {
            var context = new UserManager().Context;
            // A missing or disabled account gives a null row, which Make turns into a null User.
            return User.Make(context, context.t100SecurityUsers.FirstOrDefault(u => u.UserName == userName && u.Enable));
        }
    }
}
