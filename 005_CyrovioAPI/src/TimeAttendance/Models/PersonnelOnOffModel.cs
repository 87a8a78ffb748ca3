/*
 * Carries one personnel record to API clients. Identity, date and name are copied from a
 * PersonnelInOut entity, and the latest time and an odd/even flag are derived from its list of
 * recorded times.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.TimeAttendance.BusinessLayer;
using System;
using System.Linq;

namespace Cyrovio.Api.TimeAttendance.Models
{
    public class PersonnelOnOffModel
    {
        public PersonnelOnOffModel()
        {

        }
        public PersonnelOnOffModel(PersonnelInOut d) : this()
        {
            FillFromDomainEntity(d);
        }

        public long id { set; get; }

        public double personnelCode { set; get; }

        public DateTime userDate { set; get; }

        public short userTime { set; get; }

        public string fullName { set; get; }

        public string lastName { set; get; }

        public short lastTime { set; get; }

        public bool inOut { set; get; }

        public void FillFromDomainEntity(Cyrovio.TimeAttendance.BusinessLayer.PersonnelInOut entity)
        {
            id = entity.ID;
            personnelCode = entity.PersonnelCode;
            userDate = entity.UserDate;
            fullName = entity.FullName;
            // An empty UserTimes list gives 0 here.
            lastTime = entity.UserTimes.LastOrDefault();
            // True when the number of recorded times is odd. For example, times [480] give true,
            // and [480, 1020] give false with lastTime 1020.
            inOut = entity.UserTimes.Count % 2 == 0 ? false : true;
        }
    }

    
}
