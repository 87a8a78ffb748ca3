/*
 * Wraps a TTimeSheet entity in the DomainEntity base. Most properties pass straight through to
 * entity columns, and byte columns are cast to and from enums. CreationUserName and PersonnelCode
 * read from the related security user, and Duration is computed from the dates. ApprovePosition
 * lives only in this wrapper. Commit runs the base commit first and then stamps the creation and
 * modification audit fields.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.TimeAttendance.DataAccessLayer;
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class TimeSheet : DomainEntity<ROSEDBTimeSheetEntities, TTimeSheet>
    {
        #region Constructor

        public TimeSheet(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TTimeSheet(), entityPropName)
        {
        }
        /// <summary>
        /// Passing a null entity makes the constructor create a fresh TTimeSheet, so this always
        /// yields a wrapper around a new record.
        /// </summary>
        internal static TimeSheet Make(ROSEDBTimeSheetEntities context)
        {
            return new TimeSheet(context, null);
        }
        /// <summary>
        /// Returns null instead of throwing when no entity is given or none ends up attached.
        /// </summary>
        internal static TimeSheet Make(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;

            var item = new TimeSheet(context, entity, entityProp);
            if (item.Entity == null) return null;

            return item;
        }



        #endregion
        #region Properties

        public int? ActivityID
        {
            get { return base.Entity.ActivityID; }
            set { base.Entity.ActivityID = value; }
        }
        public string Title
        {
            get { return base.Entity.Title; }
            set { base.Entity.Title = value; }
        }

        public int FiscalYear
        {
            get { return base.Entity.FiscalYearID; }
            set { base.Entity.FiscalYearID = value; }
        }

        public int? TaskID
        {
            get { return base.Entity.TaskID; }
            set { base.Entity.TaskID = value; }
        }

        public DateTime StartDate
        {
            get { return base.Entity.StartDate; }
            set { base.Entity.StartDate = value; }
        }

        public DateTime EndDate
        {
            get { return base.Entity.EndDate; }
            set { base.Entity.EndDate = value; }
        }

        public TimesheetStatus CurrentStatus
        {
            // A plain cast from the stored byte: the value is not checked against the defined enum
            // members.
            get { return (TimesheetStatus)base.Entity.CurrentStatus; }
            set { base.Entity.CurrentStatus = (byte)value; }
        }
        public EventType EventType
        {
            get { return (EventType)base.Entity.EventType; }
            set { base.Entity.EventType = (byte)value; }
        }
        public Guid? ProjectID
        {
            get { return base.Entity.ProjectID; }
            set { base.Entity.ProjectID = value; }
        }

        public int OrganizationRoleID
        {
            get { return base.Entity.OrganizationRoleID; }
            set { base.Entity.OrganizationRoleID = value; }
        }


        public string Description
        {
            get { return base.Entity.Description; }
            set { base.Entity.Description = value; }
        }

        public int? LocationID
        {
            get { return base.Entity.LocationID; }
            set { base.Entity.LocationID = value; }
        }
        public int? CompanyID
        {
            get { return base.Entity.CompanyID; }
            set { base.Entity.CompanyID = value; }
        }
        public bool? IsAllDay
        {
            get { return base.Entity.IsAllDay; }
            set { base.Entity.IsAllDay = value; }
        }
        public int CreationUserID
        {
            get { return base.Entity.CreationUserID; }
            set { base.Entity.CreationUserID = value; }
        }
        public string CreationUserName
        {
            get
            {
                if (base.Entity.t100SecurityUsers == null)
                    return "";
                else return base.Entity.t100SecurityUsers.FirstName + " " + base.Entity.t100SecurityUsers.LastName;
            }
        }
        public string PersonnelCode
        {
            get
            {
                if (base.Entity.t100SecurityUsers == null)
                    return "";
                else return base.Entity.t100SecurityUsers.PersonelCode;
            }
        }

        public DailyVacationType? DailyVacationType
        {
            // The nullable casts carry a null column through as null in both directions.
            get { return (DailyVacationType?)base.Entity.DailyVacationType; }
            set { base.Entity.DailyVacationType = (byte?)value; }
        }

        /// <summary>
        /// Kept in this field and not in the entity, so it is not written through Entity and starts
        /// as null on every new wrapper.
        /// </summary>
        Position? approvePosition;
        public Position? ApprovePosition
        {
            get
            {
                return approvePosition;
            }
            set { approvePosition = value; }
        }
        public TransportType? TransportType
        {
            get { return (TransportType?)base.Entity.TransportType; }
            set { base.Entity.TransportType = (byte?)value; }
        }

        List<TimeSheetState> eventStates = null;
        public List<TimeSheetState> EventStates
        {
            get
            {
                // Rebuilt when the list is null or empty. A time sheet with no states therefore
                // rescans TTimeSheetStates on every read. Once filled, the list is cached and does
                // not pick up states added to the entity later.
                if (eventStates == null || eventStates.Count == 0)
                {
                    eventStates = new List<TimeSheetState>();
                    foreach (var item in base.Entity.TTimeSheetStates)
                        eventStates.Add(TimeSheetState.Make(base.Context, item));
                }
                return eventStates;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                // Example: a start of 08:00 and an end of 17:30 on the same day give 9:30. An end
                // before the start gives a negative span.
                return Entity.EndDate - Entity.StartDate;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The audit fields are set only after base.Commit returns.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            int userId = UserManager.GetCurrentUserID();
            // A default DateTime means the creation date was never set, so it is stamped only
            // once. A CreationUserID of zero is handled the same way.
            if (base.Entity.CreationDate == DateTime.MinValue)
                base.Entity.CreationDate = DateTime.Now;
            if (base.Entity.CreationUserID == 0)
                base.Entity.CreationUserID = userId;

            // The last-modified user and time are overwritten on every commit, using the local
            // clock.
            base.Entity.LastModifiedUserID = userId;
            base.Entity.LastModifiedDate = DateTime.Now;
        }
        #endregion

    }
}
