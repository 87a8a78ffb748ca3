/*
 * Carries one person's attendance record for a day with the punch times left as raw HHMM values,
 * copied field by field from the domain entity. The parameterless constructor leaves userTimes
 * null.
 */
using Cyrovio.TimeAttendance.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Web;

namespace Cyrovio.Api.TimeAttendance.Models
{
    public class PersonnelInOutModel
    {
        #region constructor
        public PersonnelInOutModel() { }

        public PersonnelInOutModel(PersonnelInOut d)
        {
            this.userTimes = new List<short>();
            FillFromDomainEntity(d);
        }
        #endregion

        #region property

        public long id { get; set; }
        public double personnelCode { get; set; }

        public DateTime userDate { get; set; }

        public string fullName { get; set; }

        public List<short> userTimes { get; set; }

        public void FillFromDomainEntity(PersonnelInOut entity)
        {
            this.id = entity.ID;
            this.personnelCode = entity.PersonnelCode;
            this.userDate = entity.UserDate;
            // Assigns the entity's list reference, so this model and the entity share one list,
            // and changes made through either are seen by both.
            this.userTimes = entity.UserTimes;
            this.fullName = entity.FullName;
        }
     
        #endregion

    }
}
