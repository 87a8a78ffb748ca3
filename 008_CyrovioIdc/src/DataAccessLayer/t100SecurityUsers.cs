/*
 * Entity for a user account, linked to the checks the user created and to two sets of
 * distributions, those the user created and those the user last modified. It is reached from TIDC
 * and TIDCDistribution through their navigation properties, which point back at these collections.
 */
namespace Cyrovio.Idc.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// User account, read only here: the creators and repliers of checks.
    /// </summary>
    public class t100SecurityUsers
    {
        public t100SecurityUsers()
        {
            // Every collection starts empty, so a newly constructed user never exposes a null
            // navigation collection.
            this.TIDCs = new HashSet<TIDC>();
            this.TIDCDistributions = new HashSet<TIDCDistribution>();
            // Two collections of the same type are needed because TIDCDistribution references
            // users twice; each collection pairs with one of those references, t100SecurityUsers
            // or t100SecurityUsers1.
            this.TIDCDistributions1 = new HashSet<TIDCDistribution>();
        }

        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PersonelCode { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PersianLastName { get; set; }
        public string PersianFirstName { get; set; }
        public Nullable<bool> IsMan { get; set; }
        public Nullable<int> SexID { get; set; }
        public string Phone { get; set; }
        public string CellPhone { get; set; }
        public string ExtensionNo { get; set; }
        public Nullable<System.DateTime> StartJob { get; set; }
        public string CompanyEmail { get; set; }
        public string PersonalEmail { get; set; }
        public string Address { get; set; }
        public string Image { get; set; }
        public byte[] Pic { get; set; }
        public string PicName { get; set; }
        public Nullable<int> PicSize { get; set; }
        public string PicContentType { get; set; }
        /// <summary>
        /// Enable and NoMandateTimesheet are non-nullable, so every row carries a value and a new
        /// instance starts with both false.
        /// </summary>
        public bool Enable { get; set; }
        public string HisUserName { get; set; }
        public string HisPassword { get; set; }
        public Nullable<bool> IsChangedUserPassword { get; set; }
        public bool NoMandateTimesheet { get; set; }

        /// <summary>
        /// TIDCDistributions are the distributions the user created, TIDCDistributions1 those the
        /// user last modified.
        /// </summary>
        public virtual ICollection<TIDC> TIDCs { get; set; }
        public virtual ICollection<TIDCDistribution> TIDCDistributions { get; set; }
        public virtual ICollection<TIDCDistribution> TIDCDistributions1 { get; set; }
    }
}
