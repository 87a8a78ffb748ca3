namespace Cyrovio.Common.BusinessLayer.User
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Cyrovio.Common.DataAccessLayer;

    public enum Sex
    {
        Male = 3,
        Female = 4
    }

    /// <summary>
    /// A user account (t100SecurityUsers).
    /// </summary>
    public class User : DomainEntity<ROSEDBCommonEntities, t100SecurityUsers>
    {
        /// <summary>
        /// Stored user names carry the domain; users sign in without it.
        /// </summary>
        private const string DomainPrefix = "CORP-DOMAIN\\";

        public User(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new t100SecurityUsers(), entityPropName) { }

        internal static User Make(ROSEDBCommonEntities context)
        {
            return new User(context, null);
        }

        internal static User Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            User item = new User(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        /// <summary>
        /// The enabled user of that name (with or without the domain) and password; null when
        /// there is none.
        /// </summary>
        public static User Login(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                return null;
            var context = new ROSEDBCommonEntities();
            string name = username.ToLower();
            string domainName = (DomainPrefix + username).ToLower();
            string stored = HashPassword(password);
            var row = context.t100SecurityUsers.FirstOrDefault(u => u.Enable && u.Password == stored
                && (u.UserName.ToLower() == name || u.UserName.ToLower() == domainName));
            return Make(context, row);
        }

        /// <summary>
        /// How a password is stored: the hex SHA-256 of its UTF-8 text.
        /// </summary>
        internal static string HashPassword(string password)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
        }

        public string Username
        {
            get { return Entity.UserName; }
        }

        public string FullName
        {
            get { return Entity.FirstName + " " + Entity.LastName; }
        }

        public string PersonelCode
        {
            get { return Entity.PersonelCode; }
        }

        public string EMail
        {
            get { return string.IsNullOrEmpty(Entity.CompanyEmail) ? Entity.PersonalEmail : Entity.CompanyEmail; }
        }

        public int? SexID
        {
            get { return Entity.SexID; }
        }

        public string LastName
        {
            get { return Entity.LastName; }
        }

        public string PersianFirstName
        {
            get { return Entity.PersianFirstName; }
        }

        public string PersianLastName
        {
            get { return Entity.PersianLastName; }
        }
    }
}
