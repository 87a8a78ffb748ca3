/*
 * Joins an ActivityID with an OrganisationRoleID, with references to a TActivity and a
 * t100SecutityUserType.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class TSectionActivity : Cyrovio.Common.DataAccessLayer.IEntity
    {

        /// <summary>
        /// Reads return the current time; writes are dropped.
        /// </summary>
        public System.DateTime CreationDate
        {
            get { return System.DateTime.Now; }
            set { }
        }
        public int ID { get; set; }
        public int ActivityID { get; set; }
        public int OrganisationRoleID { get; set; }
    
        public virtual TActivity TActivity { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
