/*
 * Wraps a t100SecurityUsers row as the administrator edits it, mapping most columns one to one and
 * renaming Enable to IsActive and SexID to Gender. The password can only be written, and it is
 * passed through User.User.HashPassword before it is stored. The full name comes from
 * User.User.FullNameOf, the same helper the position classes use. Unlike the other wrappers in
 * this folder, this class adds nothing to Commit, so it stamps no creation date.
 */
namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    using System;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A user account as the administrator edits it (t100SecurityUsers).
    /// </summary>
    public class SecurityUser : DomainEntity<ROSEDBCommonEntities, t100SecurityUsers>
    {
        public SecurityUser(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new t100SecurityUsers(), entityPropName) { }

        internal static SecurityUser Make(ROSEDBCommonEntities context)
        {
            return new SecurityUser(context, null);
        }

        /// <summary>
        /// Null in gives null out, as also when the base constructor leaves Entity unset.
        /// </summary>
        internal static SecurityUser Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            SecurityUser item = new SecurityUser(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public string Username { get { return Entity.UserName; } set { Entity.UserName = value; } }

        /// <summary>
        /// Stored the way User.Login checks it.
        /// </summary>
        public string Password { set { Entity.Password = User.User.HashPassword(value); } }

        public string FirstName { get { return Entity.FirstName; } set { Entity.FirstName = value; } }
        public string LastName { get { return Entity.LastName; } set { Entity.LastName = value; } }
        public string PersianFirstName { get { return Entity.PersianFirstName; } set { Entity.PersianFirstName = value; } }
        public string PersianLastName { get { return Entity.PersianLastName; } set { Entity.PersianLastName = value; } }
        public string PersonelCode { get { return Entity.PersonelCode; } set { Entity.PersonelCode = value; } }
        public string CompanyEmail { get { return Entity.CompanyEmail; } set { Entity.CompanyEmail = value; } }
        public string PersonalEmail { get { return Entity.PersonalEmail; } set { Entity.PersonalEmail = value; } }
        public string Phone { get { return Entity.Phone; } set { Entity.Phone = value; } }
        public string CellPhone { get { return Entity.CellPhone; } set { Entity.CellPhone = value; } }
        public string Address { get { return Entity.Address; } set { Entity.Address = value; } }
        public DateTime? StartJob { get { return Entity.StartJob; } set { Entity.StartJob = value; } }
        /// <summary>
        /// Enable is the flag that SecurityManager's active-user and active-position queries filter
        /// on.
        /// </summary>
        public bool IsActive { get { return Entity.Enable; } set { Entity.Enable = value; } }
        public bool NoMandateTimesheet { get { return Entity.NoMandateTimesheet; } set { Entity.NoMandateTimesheet = value; } }
        /// <summary>
        /// A null SexID reads as the Gender value 0. Setting the property writes the enum's int
        /// value, so it cannot set SexID back to null.
        /// </summary>
        public Gender Gender { get { return (Gender)(Entity.SexID ?? 0); } set { Entity.SexID = (int)value; } }

        public string FullName
        {
            get { return User.User.FullNameOf(Entity); }
        }
    }
}
