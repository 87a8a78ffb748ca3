/*
 * Wraps one TTimeSheetState record, a status entry for a time sheet, as a domain entity whose
 * properties read and write the record's fields. The Make factories and the constructor bind it to
 * a ROSEDBTimeSheetEntities context, and Commit fills in the creation date and creating user if
 * they are still unset.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.TimeAttendance.DataAccessLayer;
using System;
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    /// <summary>
    /// وضعیت فعالیت
    /// </summary>
    public class TimeSheetState : DomainEntity<ROSEDBTimeSheetEntities, TTimeSheetState>
    {
        /// <summary>
        /// A null entity is replaced with a new TTimeSheetState, so the base always gets a record
        /// to wrap.
        /// </summary>
        public TimeSheetState(ROSEDBTimeSheetEntities context, IEntity entity, string entityPropName = null) : base(context, entity ?? new TTimeSheetState(), entityPropName) { }

        internal static new TimeSheetState Make(ROSEDBTimeSheetEntities context) => new TimeSheetState(context, null);
        /// <summary>
        /// Unlike the one-argument overload, this returns null when entity is null, and also when
        /// the base leaves Entity null.
        /// </summary>
        internal static new TimeSheetState Make(ROSEDBTimeSheetEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            var obj = new TimeSheetState(context, entity, entityProp);
            if (obj.Entity == null) return null;
            return obj;
        }

        /// <summary>
        /// شماره فعالیت زمانی
        /// </summary>
        public int TimeSheetID
        {
            get { return Entity.TimeSheetID; }
            set { Entity.TimeSheetID = value; }
        }

        /// <summary>
        /// وضعیت
        /// </summary>
        public TimesheetStatus Status
        {
            get { return (TimesheetStatus)Entity.Status; }
            // The status is stored as a byte, so only TimesheetStatus values from 0 to 255
            // round-trip unchanged.
            set { Entity.Status = (byte)value; }
        }

        /// <summary>
        /// توضیحات
        /// </summary>
        public string Description
        {
            get { return Entity.Description; }
            set { Entity.Description = value; }
        }

        /// <summary>
        /// نام کاربر
        /// </summary>
        public string CreationUser
        {
            get
            {
                // First and last name are joined with one space; with no linked user the result is
                // an empty string, not null.
                if (Entity.t100SecurityUsers != null) return Entity.t100SecurityUsers.FirstName + " " + Entity.t100SecurityUsers.LastName;
                else return "";
            }
        }

        /// <summary>
        /// شماره کاربر
        /// </summary>
        public int CreationUserID
        {
            get { return Entity.CreationUserID; }
        }

        /// <summary>
        /// انجام عملیات ثبت در سمت سرور
        /// </summary>
        /// <param name="errors"></param>
        protected override void Commit(ref List<ServerError> errors)
        {
            // The base commit runs first. The creation fields are filled only while they still
            // hold their defaults, so a record that already has a date and user keeps them.
            base.Commit(ref errors);
            var currentUserID = UserManager.GetCurrentUser().ID;

            // تاریخ و زمان ایجاد
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;

            // کاربر ایجاد کننده
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = currentUserID;
        }
    }
}
