/*
 * Groups the criteria a timesheet query can be narrowed by: an optional project, a user or
 * personnel code, a date range or a year and month, event types, and several flags.
 */
using System;
using System.Collections.Generic;


namespace Cyrovio.Api.TimeAttendance.Models
{
    public class TimeSheetFilter
    {
        public TimeSheetFilter()
        {
            // Starts eventTypes as an empty list so callers can add to it without a null check.
            eventTypes = new List<byte>();
        }

        public Guid? projectId { get; set; }

        public int userId { get; set; }

        public Double personnelCode { get; set; }
       
        public DateTime startDate { get; set; }

        public DateTime endDate { get; set; }

        public bool isAllDay { get; set; }

        public int year { get; set; }

        public int month { get; set; }

        public List<byte> eventTypes { get; set; }

        public bool isProjectActivities { get; set; }

        public bool allUser { get; set; }
    }
}
