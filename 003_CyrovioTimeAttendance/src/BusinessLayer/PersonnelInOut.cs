/*
 * Carries one attendance row: ID, personnel code, date, display name and the sorted punch times;
 * AttendanceManager fills these.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
   public class PersonnelInOut
    {
        public long ID { get; set; }
        public double PersonnelCode { get; set; }
        public DateTime UserDate { get; set; }
        public short UserTime { get; set; }
        public string FullName { get; set; }
        public List<short> UserTimes { get; set; }
        public long Duration { get; set; }
    }
}
