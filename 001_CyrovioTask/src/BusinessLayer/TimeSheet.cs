/*
 * Wraps one row of the v007GetAllTimeSheets view as a read-only domain object whose properties
 * read straight from that row. The constructor substitutes a blank row for a null entity, while
 * the entity-taking factory returns null instead; TimeReportManager.TimeSheetReport builds its
 * results through that factory.
 */
using Cyrovio.Global;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Task.DataAccessLayer;
using System;

namespace Cyrovio.Task.BusinessLayer
{
    public class TimeSheet : DomainEntity<ROSEDBTaskEntities, DataAccessLayer.v007GetAllTimeSheets>
    {
        public TimeSheet(ROSEDBTaskEntities context, Common.DataAccessLayer.IEntity entity, string entityPropName = null)
            : base(context, (entity == null) ? new Cyrovio.Task.DataAccessLayer.v007GetAllTimeSheets() : entity, entityPropName)
        {
        }
        #region Factories

        internal static TimeSheet Make(ROSEDBTaskEntities context)
        {
            return new TimeSheet(context, null);
        }
        /// <summary>
        /// Returns null rather than a blank wrapper when no entity is given or when the base class
        /// leaves Entity unset.
        /// </summary>
        internal static TimeSheet Make(ROSEDBTaskEntities context, Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            var e = new TimeSheet(context, entity, entityProp);
            if (e.Entity == null)
                return null;
            return e;
        }
        #endregion

        public string Project
        {
            get { return Entity.Project; }
        }
        public string Activity
        {
            get { return Entity.Activity; }
        }
        public string Detail
        {
            get { return Entity.Detail; }
        }
        public string DocNo
        {
            get { return Entity.DocNo; }
        }
        public DateTime StartTask
        {
            get { return Entity.StartTask; }
        }
        public DateTime EndTask
        {
            get { return Entity.EndTask; }
        }
        public string Status
        {
            get { return Entity.Status; }
        }
        public string Type
        {
            get { return Entity.Type; }
        }
        /// <summary>
        /// Hours between the stored start and end times, so 09:00 to 17:30 gives 8.5; the result is
        /// negative when EndTask precedes StartTask.
        /// </summary>
        public double Duration
        {
            get { return (Entity.EndTask - Entity.StartTask).TotalHours; }
        }
    }
}
