/*
 * Wraps a TTBE row as a DomainEntity and manages its TTBERanking children as TBERanking wrappers,
 * following the same pattern as CBE. FillFromContext loads the row by ID or, when ID is unset, by
 * MRPID. TBERankings is built from Entity.TTBERankings on first read and then cached. Commit
 * stamps the audit columns and passes that cached list to the inherited collection helpers, so
 * ranking changes must be made on the list it returns, after the row is loaded.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class TBE : DomainEntity<ROSEDBProcurementEntities, TTBE>
    {
        #region ctor

        /// <summary>
        /// A null entity is replaced by a new, empty TTBE. A non-TTBE entity makes the cast throw.
        /// </summary>
        public TBE(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
                : base(context, (TTBE)(entity ?? new TTBE()), entityPropName)
        {
        }

        #endregion ctor

        #region Public static methods
        /// <summary>
        /// Returns a blank wrapper, never null.
        /// </summary>
        internal static TBE Make(ROSEDBProcurementEntities context)
        {
            return new TBE(context, null);
        }
        /// <summary>
        /// Returns null when no entity is given or when Entity ends up unset.
        /// </summary>
        internal static TBE Make(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            TBE instance = new TBE(context, entity, entityProp);
            if (instance.Entity == null)
                return null;
            return instance;
        }

        #endregion Public static methods

        #region Public methods
        /// <summary>
        /// The new ranking is linked to this TTBE but is not added to TBERankings. Only entries in
        /// that list reach the collection calls in Commit.
        /// </summary>
        public TBERanking MakeTBERankingInstance()
        {
            return TBERanking.Make(this.Context, this.Entity);
        }

        #endregion Public methods

        #region Properties

        [RequieredField("")]
        [Description(Name = "TBENo")]
        public string TBENo
        {
            get { return Entity.TBENo; }
            set { Entity.TBENo = value; }
        }


        [Description(Name = "TBEDate")]
        public DateTime TBEDate
        {
            get { return Entity.TBEDate; }
            set { Entity.TBEDate = value; }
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

        public string TBEVersion
        {
            get { return Entity.TBEVersion; }
            set { Entity.TBEVersion = value; }
        }


        /// <summary>
        /// Filled on first read and never refreshed, including after FillFromContext replaces
        /// Entity.
        /// </summary>
        private List<TBERanking> tbeRankings = null;
        public List<TBERanking> TBERankings
        {
            get
            {
                if (this.tbeRankings == null)
                {
                    this.tbeRankings = new List<TBERanking>();
                    foreach (TTBERanking child in Entity.TTBERankings)
                        this.tbeRankings.Add(TBERanking.Make(this.Context, Entity, child));
                }
                return this.tbeRankings;
            }
        }
        #endregion Properties

        #region DomainEntity members
        /// <summary>
        /// Example: with ID 0 and MRPID 7, Entity becomes the first TTBE whose MRPID is 7 and the
        /// method returns true. With both ids 0, or with no match, it returns false and Entity is
        /// left unchanged.
        /// </summary>
        public override bool FillFromContext()
        {
            if (ID > 0)
                return base.FillFromContext();
            else if (MRPID > 0)
            {
                TTBE entity = Context.TTBEs.FirstOrDefault(a => a.MRPID == MRPID);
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
            // Creation date and user are written only while they still hold DateTime.MinValue and
            // 0, so the first creator is kept. The last-modified fields are overwritten on each
            // commit.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;

            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;

            // Adds new rankings and then removes those marked Deleted; both read the cached
            // TBERankings list.
            this.AddToEntityCollection(Entity.TTBERankings, (from child in TBERankings select child).Cast<DomainEntity<ROSEDBProcurementEntities, TTBERanking>>().ToList(), ref errors);
            this.DeleteFromEntityCollection(Entity.TTBERankings, (from child in TBERankings select child).Cast<DomainEntity<ROSEDBProcurementEntities, TTBERanking>>().ToList(), ref errors);
        }

        #endregion DomainEntity members
    }
}
