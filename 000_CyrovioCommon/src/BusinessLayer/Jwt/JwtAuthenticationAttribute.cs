/*
 * Web API authentication filter that turns a bearer token into the request principal.
 * AuthenticateAsync reads the Authorization header, validates the token with
 * JwtManager.GetPrincipal and checks the named user with UserManager.FindEnabledUser. It then sets
 * either context.Principal or a 401 ErrorResult; ChallengeAsync adds nothing.
 */
namespace Cyrovio.Common.BusinessLayer.Jwt
{
    using System;
    using System.Net.Http.Headers;
    using System.Security.Claims;
    using System.Threading;
    using System.Web.Http.Filters;
    using System.Web.Http.Results;
    using Cyrovio.Common.BusinessLayer.User;

    /// <summary>
    /// Signs the request in with its bearer token. Without a token the request stays anonymous; a
    /// token that does not validate, or whose user is missing or disabled, gets 401.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class JwtAuthenticationAttribute : Attribute, IAuthenticationFilter
    {
        public bool AllowMultiple
        {
            get { return false; }
        }

        public System.Threading.Tasks.Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            AuthenticationHeaderValue authorization = context.Request.Headers.Authorization;
            // The scheme test is an exact, case-sensitive match, so a header such as "bearer abc"
            // or "Basic abc" leaves the request anonymous rather than rejected.
            if (authorization != null && authorization.Scheme == "Bearer")
            {
                ClaimsPrincipal principal = JwtManager.GetPrincipal(authorization.Parameter);
                // The principal is rebuilt from the token's claims with authentication type "Jwt",
                // so its identity reports IsAuthenticated; the 401 carries a Bearer challenge
                // header.
                if (principal == null || UserManager.FindEnabledUser(principal.Identity.Name) == null)
                    context.ErrorResult = new UnauthorizedResult(new[] { new AuthenticationHeaderValue("Bearer") }, context.Request);
                else
                    context.Principal = new ClaimsPrincipal(new ClaimsIdentity(principal.Claims, "Jwt"));
            }
            // The work is synchronous, so an already completed task is returned.
            return System.Threading.Tasks.Task.FromResult(0);
        }

        public System.Threading.Tasks.Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            return System.Threading.Tasks.Task.FromResult(0);
        }
    }
}
