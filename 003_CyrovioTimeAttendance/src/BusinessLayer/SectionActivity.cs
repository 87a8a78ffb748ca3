/*
 * Wraps a TSectionActivity entity in the DomainEntity base to link an organisation role to an
 * activity. The Make factories return null instead of throwing when an input is missing. The
 * properties read and write the entity's columns directly, and activityInfo builds a relation
 * handler to the linked activity on first use.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.TimeAttendance.DataAccessLayer;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class SectionActivity : DomainEntity<ROSEDBTimeSheetEntities, TSectionActivity>
    {
        #region Constructor
        public SectionActivity(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TSectionActivity(), entityPropName)
        {
        }

        internal static SectionActivity Make(ROSEDBTimeSheetEntities context, TActivity activity)
        {
            // The constructor substitutes a new TSectionActivity for the null entity; a null
            // activity still makes the method return null.
            var item = new SectionActivity(context, null);
            if (activity == null) return null;
            item.Entity.TActivity = activity;
            return item;
        }
        /// <summary>
        /// Returns null if the entity is missing, if the wrapper ends up with no Entity, or if the
        /// activity is null; otherwise it attaches the activity.
        /// </summary>
        internal static SectionActivity Make(ROSEDBTimeSheetEntities context, TActivity activity, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;

            var item = new SectionActivity(context, entity, entityProp);
            if (item.Entity == null) return null;
            if (activity == null) return null;
            item.Entity.TActivity = activity;
            return item;
        }

        #endregion

        #region Properties
        public int OrganisationRoleID
        {
            get { return base.Entity.OrganisationRoleID; }
            set { base.Entity.OrganisationRoleID = value; }
        }
        public int ActivityID
        {
            get { return base.Entity.ActivityID; }
            set { base.Entity.ActivityID = value; }
        }
        #endregion

        #region RelationHandlers
        RelationHandler<Activity> activity;
        public RelationHandler<Activity> activityInfo
        {
            get
            {
                // Built on first read and cached in the activity field, so later reads return the
                // same handler even if Entity.TActivity has since been replaced.
                if (activity == null)
                {
                    // The getter and setter both go through Entity.TActivity. The setter writes
                    // a.Value, so it expects a non-null id.
                    Ref<int?> refBase = new Ref<int?>(() => Entity.TActivity.ID, a => Entity.TActivity.ID = a.Value);
                    activity = new Common.BusinessLayer.RelationHandler<Activity>(refBase, Activity.Make(base.Context, Entity.TActivity));
                }
                return activity;
            }
        }
        public string OrganisationRoleTitle
        {
            get
            {
                // Returns an empty string when the user-type navigation is not set.
                if (base.Entity.t100SecutityUserType == null)
                    return "";
                else return base.Entity.t100SecutityUserType.UserTypeName;
            }
        }
        #endregion
    }
}
