/*
 * Issues and validates HMAC-SHA256 JSON Web Tokens whose only claim is the user name. Both
 * GenerateToken and GetPrincipal build the key from configuration on every call, so a token
 * validates only while the JwtSecret setting matches the one it was signed with.
 */
namespace Cyrovio.Common.BusinessLayer.Jwt
{
    using System;
    using System.Configuration;
    using System.IdentityModel.Tokens.Jwt;
    using System.Security.Claims;
    using Microsoft.IdentityModel.Tokens;

    /// <summary>
    /// Signed tokens (HMAC-SHA256) naming a user, with the key of appSettings JwtSecret (base64).
    /// </summary>
    public static class JwtManager
    {
        /// <summary>
        /// A missing or non-base64 JwtSecret throws here; GenerateToken lets that exception escape,
        /// while GetPrincipal catches it and returns null.
        /// </summary>
        private static SymmetricSecurityKey Key
        {
            get { return new SymmetricSecurityKey(Convert.FromBase64String(ConfigurationManager.AppSettings["JwtSecret"])); }
        }

        /// <summary>
        /// The lifetime runs from the moment of the call: with expireMinutes 30, a token issued at
        /// time t has nbf t and exp t plus 30 minutes.
        /// </summary>
        public static string GenerateToken(string username, int expireMinutes)
        {
            DateTime now = DateTime.UtcNow;
            var handler = new JwtSecurityTokenHandler();
            var token = handler.CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, username) }),
                IssuedAt = now,
                NotBefore = now,
                Expires = now.AddMinutes(expireMinutes),
                SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.HmacSha256Signature)
            });
            return handler.WriteToken(token);
        }

        /// <summary>
        /// The principal of a token whose signature and lifetime hold; null otherwise.
        /// </summary>
        public static ClaimsPrincipal GetPrincipal(string token)
        {
            if (string.IsNullOrEmpty(token))
                return null;
            try
            {
                var parameters = new TokenValidationParameters
                {
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    RequireExpirationTime = true,
                    IssuerSigningKey = Key
                };
                SecurityToken validated;
                // Issuer and audience are skipped. The signature against Key is checked, and so is
                // the lifetime under the library's defaults, with its default five-minute clock
                // skew.
                return new JwtSecurityTokenHandler().ValidateToken(token, parameters, out validated);
            }
            catch (Exception)
            {
                // Any validation failure, such as a malformed, expired or wrongly signed token,
                // ends here as null instead of an exception.
                return null;
            }
        }
    }
}
