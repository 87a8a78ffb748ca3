namespace Cyrovio.Common.BusinessLayer.User
{
    using System;
    using System.Collections.Generic;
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
        /// The distinct users of a query, each over its row.
        /// </summary>
        internal static List<User> MakeList(ROSEDBCommonEntities context, IQueryable<t100SecurityUsers> query)
        {
            return query.Distinct().ToList().Select(u => new User(context, u)).ToList();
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
            get { return FullNameOf(Entity); }
        }

        /// <summary>
        /// A user's display name: first name, then last name; null for no user.
        /// </summary>
        internal static string FullNameOf(t100SecurityUsers user)
        {
            return user == null ? null : user.FirstName + " " + user.LastName;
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
