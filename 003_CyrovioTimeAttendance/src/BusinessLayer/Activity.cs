/*
 * Wraps a TActivity row in a domain object whose properties read and write its columns through
 * Entity, using the ROSEDBTimeSheetEntities context it is given. The two factories choose between
 * a newly built row and an existing one. SectionActivities turns the row's TSectionActivities into
 * SectionActivity wrappers once and caches them. Commit runs the base commit first, then hands
 * that cached list to the collection helpers, so section changes made through the list are what
 * Commit works from.
 */
using Cyrovio.TimeAttendance.DataAccessLayer;
using System.Collections.Generic;
using System.Linq;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.BusinessLayer.Enums;


namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class Activity: DomainEntity<ROSEDBTimeSheetEntities, TActivity>
    {
 
       #region CTORS

        /// <summary>
        /// A null entity is replaced with a new TActivity before it reaches the base constructor,
        /// so the base constructor never receives null from here; entityPropName passes through
        /// unchanged.
        /// </summary>
        public Activity(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
           : base(context, entity ?? new TActivity(), entityPropName)
        {
        }

        #endregion

        #region Factories
        /// <summary>
        /// Passes a null entity to the constructor, which yields a wrapper over a newly constructed
        /// TActivity.
        /// </summary>
        internal static Activity Make(ROSEDBTimeSheetEntities context)
        {
            return new Activity(context, null, null);
        }

        /// <summary>
        /// Unlike the one-argument Make, a null entity gives null instead of a new row. The built
        /// wrapper is also discarded, and null returned, when its Entity comes back null.
        /// </summary>
        internal static Activity Make(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            else
            {
                Activity p = new Activity(context, entity, entityProp);
                if (p.Entity == null)
                    return null;
                else
                    return p;
            }
        }
        /// <summary>
        /// Builds a SectionActivity from this activity's Context and Entity. The result is not put
        /// into SectionActivities, so Commit does not see it unless the caller adds it to that
        /// list.
        /// </summary>
        public SectionActivity MakeSectionActivityInstance()
        {
            return SectionActivity.Make(Context, Entity);
        }
        #endregion
        #region PrimitivePropeties
        [Description(Name="Title")]
        [RequieredField("")]
        public string Title
        {
            get
            {
                return Entity.Title;
            }
            set
            {
                Entity.Title = value;
            }
        }
        [Description(Name = "Code")]
        [RequieredField("")]
        public string Code
        {
            get
            {
                return Entity.Code;
            }
            set
            {
                Entity.Code = value;
            }
        }

        /// <summary>
        /// Stored as a byte column and cast to EventType on read. The setter's byte cast keeps only
        /// values 0 to 255, so only those round-trip.
        /// </summary>
        public EventType ActivityType
        {
            get
            {
                return (EventType)Entity.ActivityType;
            }
            set
            {
                Entity.ActivityType = (byte)value;
            }
        }

        public int? ParentID
        {
            get
            {
                return Entity.ParentID;
            }
            set
            {
                Entity.ParentID = value;
            }
        }
        #endregion

        #region Calculated

        /// <summary>
        /// Reads Title from the TActivity held in TActivity1. It returns an empty string when that
        /// reference is null, so callers never get null from it.
        /// </summary>
        public string ParentTitle
        {
            get
            {
                if (Entity.TActivity1 != null)
                    return Entity.TActivity1.Title;
                return "";
            }
        }
        #endregion
        #region Derived
        public bool IsForCunstruction
        {
            get
            {
                return Entity.IsForCunstruction;
            }
            set
            {
                Entity.IsForCunstruction = value;
            }
        }

        public bool IsForFeasibility
        {
            get
            {
                return Entity.IsForFeasibility;
            }
            set
            {
                Entity.IsForFeasibility = value;
            }
        }

        public bool IsForProcurement
        {
            get
            {
                return Entity.IsForProcurement;
            }
            set
            {
                Entity.IsForProcurement = value;
            }
        }

        public bool IsForTender
        {
            get
            {
                return Entity.IsForTender;
            }
            set
            {
                Entity.IsForTender = value;
            }
        }

        public bool IsMain
        {
            get
            {
                return Entity.IsMain;
            }
            set
            {
                Entity.IsMain = value;
            }
        }

        public bool IsProjectize
        {
            get
            {
                return Entity.IsProjectize;
            }
            set
            {
                Entity.IsProjectize = value;
            }
        }

        public bool NoneProjectize
        {
            get
            {
                return Entity.NoneProjectize;
            }
            set
            {
                Entity.NoneProjectize = value;
            }
        }

        public string Description
        {
            get
            {
                return Entity.Description;
            }
            set
            {
                Entity.Description = value;
            }
        }


        /// <summary>
        /// Cache behind SectionActivities; null means the list has not been built yet.
        /// </summary>
        List<SectionActivity> sections = null;
        public List<SectionActivity> SectionActivities
        {
            get
            {
                // Built once, on first read. Later changes made to Entity.TSectionActivities
                // outside this list are not picked up, while items added to or removed from the
                // returned list are what Commit passes on.
                if (sections == null)
                {
                    sections = new List<SectionActivity>();
                    // Each row is wrapped together with this activity's Context and Entity.
                    foreach (TSectionActivity i in Entity.TSectionActivities)
                        sections.Add(SectionActivity.Make(Context, Entity, i));
                }
                return sections;
            }
        }

        #endregion
        #region Functions

        #endregion

        #region SelfValidaton

        protected override void Commit(ref List<ServerError> errors)
        {
            // The base commit runs before the section collection is reconciled.
            base.Commit(ref errors);

            // ToList gives each helper its own copy of the cached list. Reading SectionActivities
            // here also builds the cache if it was never read, so an untouched activity passes
            // wrappers of its current rows.
            AddToEntityCollection(Entity.TSectionActivities, SectionActivities.ToList(), ref errors);
            DeleteFromEntityCollection(Entity.TSectionActivities, SectionActivities.ToList(), ref errors);
        }


        #endregion
    }
}
