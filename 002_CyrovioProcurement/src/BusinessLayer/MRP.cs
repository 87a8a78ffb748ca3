/*
 * Wraps a TMRP row as a DomainEntity and maps its columns to typed properties. It converts the
 * stored integer StatusType to the StatusType enum and exposes the row's TMRPItem children as a
 * lazily built MRPItem list. Instances come from the Make factories or the constructor. Commit
 * fills the creation and last-modified audit columns after the base commit. Unlike CBE and TBE,
 * Commit passes no child list to a collection helper, so MRPItems changes are not synchronised in
 * this class.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class MRP : DomainEntity<ROSEDBProcurementEntities, TMRP>
    {
        #region ctor

        /// <summary>
        /// A null entity becomes a new, empty TMRP. Any other entity that is not a TMRP makes the
        /// cast throw.
        /// </summary>
        public MRP(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
            : base(context, (TMRP)(entity ?? new TMRP()), entityPropName)
        {
        }

        #endregion ctor

        #region Public static methods
        /// <summary>
        /// Returns a blank wrapper, never null.
        /// </summary>
        internal static MRP Make(ROSEDBProcurementEntities context)
        {
            return new MRP(context, null);
        }
        /// <summary>
        /// Returns null for a null entity or when Entity ends up unset, so callers must check the
        /// result.
        /// </summary>
        internal static MRP Make(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            MRP instance = new MRP(context, entity, entityProp);
            if (instance.Entity == null)
                return null;
            return instance;
        }

        #endregion Public static methods

        #region Properties


        [Description(Name = "Description")]
        public string Description
        {
            get { return Entity.Description; }
            set { Entity.Description = value; }
        }


        [RequieredField(0)]
        [Description(Name = "Decipline")]
        public int DisciplineID
        {
            // Maps to the entity's DeciplineID column. DesciplineName below is a separately stored
            // column and is not derived from this id.
            get { return Entity.DeciplineID; }
            set { Entity.DeciplineID = value; }
        }

        public string DesciplineName
        {
            get { return Entity.DesciplineName; }
            set { Entity.DesciplineName = value; }
        }

        [RequieredField("")]
        [Description(Name = "MRPNo")]
        public string MRPNo
        {
            get { return Entity.MRPNo; }
            set { Entity.MRPNo = value; }
        }

        [RequieredField(0)]
        [Description(Name = "MRDocument")]
        public int MRDocumentID
        {
            get { return Entity.MRDocumentID; }
            set { Entity.MRDocumentID = value; }
        }


        [Description(Name = "PlanCBEDate")]
        public DateTime? PlanCBEDate
        {
            get { return Entity.PlanCBEDate; }
            set { Entity.PlanCBEDate = value; }
        }

        [Description(Name = "PlanInquiryEnd")]
        public DateTime? PlanInquiryEnd
        {
            get { return Entity.PlanInquiryEnd; }
            set { Entity.PlanInquiryEnd = value; }
        }

        [Description(Name = "PlanInquiryStart")]
        public DateTime? PlanInquiryStart
        {
            get { return Entity.PlanInquiryStart; }
            set { Entity.PlanInquiryStart = value; }
        }

        [Description(Name = "PlanTBEDate")]
        public DateTime? PlanTBEDate
        {
            get { return Entity.PlanTBEDate; }
            set { Entity.PlanTBEDate = value; }
        }

        [RequieredField("00000000-0000-0000-0000-000000000000")]
        [Description(Name = "Project")]
        public Guid ProjectID
        {
            get { return Entity.ProjectID; }
            set { Entity.ProjectID = value; }
        }

        [Description(Name = "StatusType")]
        public StatusType StatusType
        {
            // Casts the stored int directly, so a number with no matching StatusType member comes
            // back as an unnamed enum value instead of failing.
            get { return (StatusType)Entity.StatusType; }
            set { Entity.StatusType = (int)value; }
        }


        [Description(Name = "Title")]
        public string Title
        {
            get { return Entity.Title; }
            set { Entity.Title = value; }
        }

        [Description(Name = "WBSMRNo")]
        public string WBSMRNo
        {
            get { return Entity.WBSMRNo; }
            set { Entity.WBSMRNo = value; }
        }

        /// <summary>
        /// Commit overwrites this on every save, so any value a caller sets here is replaced then.
        /// </summary>
        public DateTime? LastModifiedDate
        {
            get { return Entity.LastModifiedDate; }
            set { Entity.LastModifiedDate = value; }
        }


        public int? LastModifiedUserID
        {
            get { return Entity.LastModifiedUserID; }
            set { Entity.LastModifiedUserID = value; }
        }

        /// <summary>
        /// Cache behind MRPItems. Unlike CBEPricings, it is rebuilt whenever it is empty.
        /// </summary>
        private List<MRPItem> mrpItems = null;
        [Description(Name = "MRP Items")]
        public List<MRPItem> MRPItems
        {
            get
            {
                // If a caller empties the list, the next read reloads the items from
                // Entity.TMRPItems. A list with at least one entry is returned as it is, even if
                // the entity's items have changed since.
                if (this.mrpItems == null || this.mrpItems.Count == 0)
                {
                    this.mrpItems = new List<MRPItem>();
                    foreach (TMRPItem item in Entity.TMRPItems)
                        this.mrpItems.Add(MRPItem.Make(this.Context, item));
                }
                return this.mrpItems;
            }
        }

        #endregion Properties


        protected override void Commit(ref List<Cyrovio.Common.BusinessLayer.Exceptions.ServerError> errors)
        {
            // Creation date and user are set only while they still hold DateTime.MinValue and 0.
            // The last-modified user and date are replaced on every commit.
            base.Commit(ref errors);
            int uid = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;

            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
