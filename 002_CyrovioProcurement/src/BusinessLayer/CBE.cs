/*
 * Wraps a TCBE row in a DomainEntity so its columns are read and written through typed properties,
 * and manages its TCBEPricing children as CBEPricing wrappers. FillFromContext loads the row by ID
 * or, when ID is unset, by MRPID. CBEPricings is built from the row's TCBEPricings on first read
 * and then cached. Commit stamps the audit columns and passes that cached list to the inherited
 * collection helpers, so pricing changes must be made on the list it returns, after the row is
 * loaded.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class CBE : DomainEntity<ROSEDBProcurementEntities, TCBE>
    {
        #region ctor

        /// <summary>
        /// A null entity is replaced by a new, empty TCBE. A non-null entity that is not a TCBE
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public CBE(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
                : base(context, (TCBE)(entity ?? new TCBE()), entityPropName)
        {
        }

        #endregion ctor

        #region Public static methods
        /// <summary>
        /// Always returns a wrapper around a fresh TCBE, never null.
        /// </summary>
        internal static CBE Make(ROSEDBProcurementEntities context)
        {
            return new CBE(context, null);
        }
        /// <summary>
        /// Unlike the one-argument overload, this returns null instead of a blank wrapper when no
        /// row is given. It also returns null when Entity ends up unset, so callers must null-check
        /// the result.
        /// </summary>
        internal static CBE Make(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            CBE instance = new CBE(context, entity, entityProp);
            if (instance.Entity == null)
                return null;
            return instance;
        }

        #endregion Public static methods

        #region Public methods
        /// <summary>
        /// The new pricing's TCBE link points at this row, but the pricing is not put into the
        /// cached CBEPricings list here. Commit passes only that list to the collection calls.
        /// </summary>
        public CBEPricing MakeCBEPricingInstance()
        {
            return CBEPricing.Make(this.Context, this.Entity);
        }

        #endregion Public methods

        #region Properties

        [RequieredField("")]
        [Description(Name = "CBENO")]
        public string CBENO
        {
            get { return Entity.CBENO; }
            set { Entity.CBENO = value; }
        }


        [Description(Name = "CBENO")]
        public DateTime CBEDate
        {
            get { return Entity.CBEDate; }
            set { Entity.CBEDate = value; }
        }

        public string FileName
        {
            get { return Entity.FileName; }
            set { Entity.FileName = value; }
        }

        public string FilePath
        {
            get { return Entity.FilePath; }
            set { Entity.FilePath = value; }
        }

        public int? FileSize
        {
            get { return Entity.FileSize; }
            set { Entity.FileSize = value; }
        }

        public int MRPID
        {
            get { return Entity.MRPID; }
            set { Entity.MRPID = value; }
        }

        public string CBEVersion
        {
            get { return Entity.CBEVersion; }
            set { Entity.CBEVersion = value; }
        }


        /// <summary>
        /// Stays null until CBEPricings is first read. Once built it is never rebuilt, even if
        /// FillFromContext later swaps Entity.
        /// </summary>
        private List<CBEPricing> cbePricings = null;
        public List<CBEPricing> CBEPricings
        {
            get
            {
                if (this.cbePricings == null)
                {
                    this.cbePricings = new List<CBEPricing>();
                    foreach (TCBEPricing child in Entity.TCBEPricings)
                        this.cbePricings.Add(CBEPricing.Make(this.Context, Entity, child));
                }
                return this.cbePricings;
            }
        }

        #endregion Properties

        #region DomainEntity members
        /// <summary>
        /// Example: with ID 0 and MRPID 12, Entity becomes the first TCBE whose MRPID is 12 and the
        /// method returns true. With ID and MRPID both 0, or with no matching row, it returns false
        /// and Entity is left as it was.
        /// </summary>
        public override bool FillFromContext()
        {
            if (ID > 0)
                return base.FillFromContext();
            else if (MRPID > 0)
            {
                TCBE entity = Context.TCBEs.FirstOrDefault(a => a.MRPID == MRPID);
                if (entity == null)
                    return false;
                this.Entity = entity;
                return true;
            }
            return false;
        }

        protected override void Commit(ref List<Cyrovio.Common.BusinessLayer.Exceptions.ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;
            // The base commit runs before the audit stamps. Creation fields are written only while
            // they still hold DateTime.MinValue and 0, so later commits keep the first creator.
            // The last-modified fields are overwritten on every commit with local time.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;

            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;

            // Add runs before delete; both read the cached CBEPricings list.
            this.AddToEntityCollection(Entity.TCBEPricings, (from child in CBEPricings select child).Cast<DomainEntity<ROSEDBProcurementEntities, TCBEPricing>>().ToList(), ref errors);
            this.DeleteFromEntityCollection(Entity.TCBEPricings, (from child in CBEPricings select child).Cast<DomainEntity<ROSEDBProcurementEntities, TCBEPricing>>().ToList(), ref errors);
        }

        #endregion DomainEntity members
    }
}
