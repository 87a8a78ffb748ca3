/*
 * Wraps one TProcurementItem row from the procurement context as a domain object whose properties
 * read and write straight through to that row. The Make factories and the constructor supply a new
 * empty row when none is given. FillFromContext loads the stored row by ID, or else by matching
 * Description. Commit runs the base commit and then stamps the creation and last-modified fields
 * with the current user and time.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class ProcurementItem : DomainEntity<ROSEDBProcurementEntities, TProcurementItem>
    {

        /// <summary>
        /// The constructor replaces the null entity with a new TProcurementItem, so this overload
        /// always returns a wrapper around a fresh, unsaved row.
        /// </summary>
        internal static ProcurementItem Make(ROSEDBProcurementEntities context)
        {
            return new ProcurementItem(context, null, null);
        }

        /// <summary>
        /// Returns null rather than a wrapper in two cases: when no entity is given, and when the
        /// base class ends up with no Entity for the given entity and property name.
        /// </summary>
        internal static ProcurementItem Make(ROSEDBProcurementEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            ProcurementItem val = new ProcurementItem(context, entity, entityProp);
            if (val.Entity == null) return null;
            return val;
        }

        /// <summary>
        /// Substituting a new TProcurementItem for a null entity means the base class always
        /// receives a non-null entity from this constructor.
        /// </summary>
        public ProcurementItem(ROSEDBProcurementEntities context, IEntity entity, string entityPropName = null) : base(context, entity ?? new TProcurementItem(), entityPropName)
        {
        }

        [RequieredField("")]
        [Description(Name = "Title")]
        public string Title
        {
            get
            {
                return base.Entity.Title;
            }
            set
            {
                base.Entity.Title = value;
            }
        }

        [Description(Name = "Description")]
        public string Description
        {
            get
            {
                return base.Entity.Description;
            }
            set
            {
                base.Entity.Description = value;
            }
        }

        [Description(Name = "UnitOfMeasure")]
        public int? UnitOfMeasureID
        {
            get
            {
                return base.Entity.UnitOfMeasureID;
            }
            set
            {
                base.Entity.UnitOfMeasureID = value;
            }
        }

        /// <summary>
        /// Built on first access and then cached for the life of this object.
        /// </summary>
        RelationHandler<UnitOfMeasure> unitOfMeasureInfo;
        public RelationHandler<UnitOfMeasure> UnitOfMeasureInfo
        {
            get
            {
                if (unitOfMeasureInfo == null)
                {
                    // Both lambdas read base.Entity each time they run, so the handler keeps
                    // following the foreign key even if FillFromContext later swaps in a different
                    // entity.
                    Ref<int?> r = new Ref<int?>(() => base.Entity.UnitOfMeasureID, (a) => base.Entity.UnitOfMeasureID = a);
                    // The related unit is wrapped once, from the entity's TUnitOfMeasure at first
                    // access, and the cached handler does not pick up later changes to that
                    // navigation.
                    unitOfMeasureInfo = new RelationHandler<UnitOfMeasure>(r, UnitOfMeasure.Make(base.Context, base.Entity.TUnitOfMeasure));
                }
                return unitOfMeasureInfo;
            }
        }


        [RequieredField(0)]
        [Description(Name = "Decipline")]
        public int DeciplineID
        {
            get
            {
                return base.Entity.DeciplineID;
            }
            set
            {
                base.Entity.DeciplineID = value;
            }
        }

        public string DesciplineName
        {
            get
            {
                return base.Entity.DesciplineName;
            }
            set
            {
                base.Entity.DesciplineName = value;
            }
        }

        public string Code
        {
            get
            {
                return base.Entity.Code;
            }
            set
            {
                base.Entity.Code = value;
            }
        }

        public DateTime? LastModifiedDate
        {
            get
            {
                return base.Entity.LastModifiedDate;
            }
            set
            {
                base.Entity.LastModifiedDate = value;
            }
        }

        public int? LastModifiedUserID
        {
            get
            {
                return base.Entity.LastModifiedUserID;
            }
            set
            {
                base.Entity.LastModifiedUserID = value;
            }
        }

        public override bool FillFromContext()
        {
            // A positive ID is treated as a stored key and handled by the base lookup, so
            // Description matching is only a fallback.
            if (ID > 0)
                return base.FillFromContext();
            else if (!string.IsNullOrEmpty(this.Description))
            {
                // If several rows share this Description, FirstOrDefault takes whichever one the
                // query returns first, since no order is specified.
                TProcurementItem TProcurementItem = base.Context.TProcurementItems.FirstOrDefault(a => a.Description == this.Description);
                if (TProcurementItem == null) return false;
                // The loaded row replaces the wrapped entity, so values set on the previous entity
                // no longer show through the properties.
                base.Entity = TProcurementItem;
                return true;
            }
            // With no positive ID and an empty or null Description, there is nothing to look up
            // by.
            return false;
        }
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            if (base.Entity.CreationDate == DateTime.MinValue) base.Entity.CreationDate = DateTime.Now;
            // The user ID is read once, so the creator and last-modifier stamps below get the same
            // value within one commit.
            int creatorId = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;
            if (base.Entity.CreationDate == DateTime.MinValue) base.Entity.CreationDate = DateTime.Now;
            // The creator is written only while the field is 0, so it is kept on later commits,
            // while the last-modified pair below is overwritten every time.
            if (base.Entity.CreationUserID == 0) base.Entity.CreationUserID = creatorId;
            base.Entity.LastModifiedUserID = creatorId;
            base.Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
