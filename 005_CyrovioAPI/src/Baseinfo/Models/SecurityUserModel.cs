/*
 * Maps a security user between the API and the business layer. On read, the domain prefix is
 * stripped from the username and the password is left out. On write, the stored user is loaded by
 * id, the posted fields are laid over it, and the prefix is restored. MakeFillDelete only loads
 * the stored user by id. A model sent back with an empty password keeps whatever password the
 * loaded user holds.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using System;

namespace Cyrovio.Api.Baseinfo.Models
{
    public class SecurityUserModel : BaseModel<SecurityUser>
    {
        public SecurityUserModel() : base() { }
        public SecurityUserModel(SecurityUser m) : base()
        {
            FillFromDomainEntity(m);
        }

        public string companyEmail { get; set; }
        public string username { get; set; }
        public string lastName { get; set; }
        public string firstName { get; set; }
        public string persianLastName { get; set; }
        public string persianFirstName { get; set; }
        public int gender { get; set; }
        public string personelCode { get; set; }
        public string personalEmail { get; set; }
        public string phone { get; set; }
        public bool isActive { get; set; }
        public string password { get; set; }
        public string cellPhone { get; set; }
        public DateTime? startJob { get; set; }
        public string address { get; set; }
        public bool noMandateTimesheet { get; set; }

        public override void FillFromDomainEntity()
        {
            var m = new SecurityManager();
            var u = m.MakeUserInstance();
            u.ID = this.id;
            // The user's fields are copied only when the load by id succeeds.
            if (u.FillFromContext())
                FillFromDomainEntity(u);
        }

        public override void FillFromDomainEntity(SecurityUser entity)
        {
            base.FillFromDomainEntity(entity);
            this.address = entity.Address;
            this.cellPhone = entity.CellPhone;
            this.companyEmail = entity.CompanyEmail;
            this.firstName = entity.FirstName;
            // Gender travels as its integer enum value and is cast back to the enum in
            // MakeFilledDomainEntity.
            this.gender = (int)entity.Gender;
            this.isActive = entity.IsActive;
            this.lastName = entity.LastName;
            this.personalEmail = entity.PersonalEmail;
            this.personelCode = entity.PersonelCode;
            this.phone = entity.Phone;
            this.startJob = entity.StartJob;
            // Replace matches case-sensitively. "CORP-DOMAIN\abc" reads as "abc", but a lower-case
            // prefix stays in place.
            this.username = entity.Username.Replace("CORP-DOMAIN\\", "");
            this.persianFirstName = entity.PersianFirstName;
            this.persianLastName = entity.PersianLastName;
            this.noMandateTimesheet = entity.NoMandateTimesheet;
        }

        public SecurityUser MakeFilledDomainEntity()
        {
            var m = new SecurityManager();
            var u = m.MakeUserInstance();
            u.ID = this.id;
            u.FillFromContext();
            u.Address = this.address;
            u.CellPhone = this.cellPhone;
            u.CompanyEmail = this.companyEmail;
            u.FirstName = this.firstName;
            u.Gender = (Cyrovio.Common.BusinessLayer.Enums.Gender)this.gender;
            u.IsActive = this.isActive;
            u.LastName = this.lastName;
            // Null or empty leaves the loaded password untouched, so a profile edit without a
            // password does not clear it.
            if (!string.IsNullOrEmpty(this.password))
                u.Password = this.password;
            u.PersonalEmail = this.personalEmail;
            u.PersonelCode = this.personelCode;
            u.Phone = this.phone;
            u.StartJob = this.startJob;
            u.PersianFirstName = this.persianFirstName;
            u.PersianLastName = this.persianLastName;
            // The prefix check ignores case. "abc" becomes "CORP-DOMAIN\abc", while
            // "corp-domain\abc" is kept as sent. A null username throws here.
            u.Username = this.username.ToUpper().Contains("CORP-DOMAIN\\") ? this.username : "CORP-DOMAIN\\" + this.username;
            u.NoMandateTimesheet = this.noMandateTimesheet;
            return u;
        }

        /// <summary>
        /// Loads the stored user by id with no posted changes, so the caller has the full record to
        /// delete.
        /// </summary>
        public SecurityUser MakeFillDelete()
        {
            var m = new SecurityManager();
            var u = m.MakeUserInstance();
            u.ID = this.id;
            u.FillFromContext();
            return u;
        }
    }
}
