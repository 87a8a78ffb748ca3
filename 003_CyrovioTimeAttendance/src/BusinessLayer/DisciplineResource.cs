/*
 * Wraps a TDisciplineResource row so its discipline ID, optional date range and AvailableResources
 * amount are read and written through Entity within a ROSEDBTimeSheetEntities context.
 * Construction and the two factories handle null the same way Activity does. DisciplineTitle reads
 * the name of the linked t100SecutityUserType, and Commit adds nothing beyond the base commit.
 */
using Cyrovio.TimeAttendance.DataAccessLayer;
using System;
using System.Collections.Generic;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.BusinessLayer.Enums;


namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class DisciplineResource : DomainEntity<ROSEDBTimeSheetEntities, TDisciplineResource>
    {

       #region CTORS

        /// <summary>
        /// A null entity is swapped for a new TDisciplineResource, so the base constructor never
        /// receives null from here.
        /// </summary>
        public DisciplineResource(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
           : base(context, entity ?? new TDisciplineResource(), entityPropName)
        {
        }

        #endregion

        #region Factories
        internal static DisciplineResource Make(ROSEDBTimeSheetEntities context)
        {
            return new DisciplineResource(context, null, null);
        }

        /// <summary>
        /// Returns null for a null entity, and also when the built wrapper has a null Entity. Only
        /// the one-argument Make creates a fresh row.
        /// </summary>
        internal static DisciplineResource Make(ROSEDBTimeSheetEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            else
            {
                DisciplineResource p = new DisciplineResource(context, entity, entityProp);
                if (p.Entity == null)
                    return null;
                else
                    return p;
            }
        }

        #endregion
        #region PrimitivePropeties

        public int DisciplineID
        {
            get
            {
                return Entity.DisciplineID;
            }
            set
            {
                Entity.DisciplineID = value;
            }
        }

        public decimal? AvailableResources
        {
            get
            {
                return Entity.AvailableResources;
            }
            set
            {
                Entity.AvailableResources = value;
            }
        }

        /// <summary>
        /// StartDate and EndDate are set independently, and either may be null.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return Entity.StartDate;
            }
            set
            {
                Entity.StartDate = value;
            }
        }


        public DateTime? EndDate
        {
            get
            {
                return Entity.EndDate;
            }
            set
            {
                Entity.EndDate = value;
            }
        }




        #endregion

        #region Calculated
        /// <summary>
        /// Returns UserTypeName of the linked t100SecutityUserType, or an empty string when that
        /// reference is null.
        /// </summary>
        public string DisciplineTitle
        {
            get
            {
                if (Entity.t100SecutityUserType != null)
                    return Entity.t100SecutityUserType.UserTypeName;
                return "";
            }
        }
       
        #endregion
        #region Derived
        #endregion

        #region Functions

        #endregion

        #region SelfValidaton

        /// <summary>
        /// Only the base commit runs; this entity has no child collection to reconcile.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
        }


        #endregion
    }
}
