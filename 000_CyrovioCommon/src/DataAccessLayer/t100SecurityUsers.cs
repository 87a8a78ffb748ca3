/*
 * The user account row: sign-in data, names in Latin and Persian script, contact details, a stored
 * picture, and flags. ID and CreationDate satisfy IEntity without columns of their own. The two
 * collections hold the user's organisation and project positions.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// User account; the organisation and project positions point here.
    /// </summary>
    public class t100SecurityUsers : IEntity
    {
        public t100SecurityUsers()
        {
            // Both collections start empty, so a new user can take positions before saving.
            this.TOrganizationPositions = new HashSet<TOrganizationPosition>();
            this.TProjectPositions = new HashSet<TProjectPosition>();
        }

        public int UserID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Holds the lowercase hex SHA-256 text that User.HashPassword produces, so sign-in
        /// compares hashes, not the password itself.
        /// </summary>
        public string Password { get; set; }
        public string PersonelCode { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PersianLastName { get; set; }
        public string PersianFirstName { get; set; }
        public Nullable<bool> IsMan { get; set; }
        /// <summary>
        /// User exposes SexID and not IsMan.
        /// </summary>
        public Nullable<int> SexID { get; set; }
        public string Phone { get; set; }
        public string CellPhone { get; set; }
        public string ExtensionNo { get; set; }
        public Nullable<System.DateTime> StartJob { get; set; }
        /// <summary>
        /// User.EMail falls back to PersonalEmail when this is null or empty.
        /// </summary>
        public string CompanyEmail { get; set; }
        public string PersonalEmail { get; set; }
        public string Address { get; set; }
        public string Image { get; set; }
        public byte[] Pic { get; set; }
        public string PicName { get; set; }
        public Nullable<int> PicSize { get; set; }
        public string PicContentType { get; set; }
        /// <summary>
        /// Both User.Login and UserManager.FindEnabledUser match only rows where this is true.
        /// </summary>
        public bool Enable { get; set; }
        public string HisUserName { get; set; }
        public string HisPassword { get; set; }
        public Nullable<bool> IsChangedUserPassword { get; set; }
        public bool NoMandateTimesheet { get; set; }

        /// <summary>
        /// Not mapped: the key under the name IEntity gives it.
        /// </summary>
        public int ID { get => UserID; set => UserID = value; }

        /// <summary>
        /// Not mapped: the table keeps no creation date.
        /// </summary>
        public DateTime CreationDate { get => DateTime.Now; set { } }

        public virtual ICollection<TOrganizationPosition> TOrganizationPositions { get; set; }
        public virtual ICollection<TProjectPosition> TProjectPositions { get; set; }
    }
}
