/*
 * Holds one month of planned man-hours for a discipline in a project, next to actual task,
 * activity and overtime figures and an optional available-resource value.
 */
using System;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
   public class DisiplinePlan
    {
       public string project { get; set; }
       public Guid projectId { get; set; }
       public string discipline { get; set; }
       public decimal planManHaur { get; set; }
       public decimal actualTaskTime { get; set; }
       public decimal actualActivityTime { get; set; }
       public decimal overTime { get; set; }
       public decimal? availableResource { get; set; }
       public int month { get; set; }
    }
}
