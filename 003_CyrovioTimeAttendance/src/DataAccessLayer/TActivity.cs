/*
 * Holds one activity row with its title, code, type byte, flag columns and optional ParentID. It
 * also has navigation properties for related activities, section links and timesheets.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class TActivity : Cyrovio.Common.DataAccessLayer.IEntity
    {

        /// <summary>
        /// Every read returns the current clock time, and assignments are discarded, so this value
        /// never reflects a stored creation time.
        /// </summary>
        public System.DateTime CreationDate
        {
            get { return System.DateTime.Now; }
            set { }
        }
    /// <summary>
    /// All three collections start empty rather than null, so children can be added to a new row
    /// without null checks.
    /// </summary>
    public TActivity()
        {
            this.TActivities1 = new HashSet<TActivity>();
            this.TSectionActivities = new HashSet<TSectionActivity>();
            this.TTimeSheets = new HashSet<TTimeSheet>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public Nullable<int> ParentID { get; set; }
        public byte ActivityType { get; set; }
        public bool IsMain { get; set; }
        public bool IsProjectize { get; set; }
        public bool NoneProjectize { get; set; }
        public bool IsForFeasibility { get; set; }
        public bool IsForTender { get; set; }
        public bool IsForProcurement { get; set; }
        public bool IsForCunstruction { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<TActivity> TActivities1 { get; set; }
        /// <summary>
        /// Activity.ParentTitle reads Title from this reference.
        /// </summary>
        public virtual TActivity TActivity1 { get; set; }
        public virtual ICollection<TSectionActivity> TSectionActivities { get; set; }
        public virtual ICollection<TTimeSheet> TTimeSheets { get; set; }
    }
}
