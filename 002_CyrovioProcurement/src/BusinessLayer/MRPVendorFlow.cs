/*
 * Wraps a TMRPVendorFlow row, a correspondence entry tied to a TMRPVendor link, with its letter
 * number, dates, subject, direction and status columns. Enum properties convert stored integers to
 * VendorFlowStatus, CorrespondenceType and VendorFlowState. Entries can nest through ParentID.
 * Parent, VendorInfo and MRPInfo are RelationHandler objects that are built lazily and then
 * cached; the vendor and MRP handlers reach their targets through the linked TMRPVendor row.
 * Commit stamps the creation and last-modified audit columns after the base commit.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class MRPVendorFlow : DomainEntity<ROSEDBProcurementEntities, TMRPVendorFlow>
    {
        #region ctor

        /// <summary>
        /// A null entity becomes a new, empty TMRPVendorFlow. A non-null entity of another type
        /// makes the cast throw.
        /// </summary>
        public MRPVendorFlow(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityPropName = null)
                : base(context, (TMRPVendorFlow)(entity ?? new TMRPVendorFlow()), entityPropName)
        {
        }

        #endregion ctor

        #region Public static methods
        internal static MRPVendorFlow Make(ROSEDBProcurementEntities context)
        {
            return new MRPVendorFlow(context, null);
        }
        /// <summary>
        /// Returns null when entity is null or Entity ends up unset. Parent relies on this to yield
        /// a null flow for an entry with no parent.
        /// </summary>
        internal static MRPVendorFlow Make(ROSEDBProcurementEntities context, Cyrovio.Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            MRPVendorFlow instance = new MRPVendorFlow(context, entity, entityProp);
            if (instance.Entity == null)
                return null;
            return instance;
        }

        #endregion Public static methods

        #region Properties
        public string LetterNo
        {
            get
            {
                return Entity.LetterNo;
            }
            set
            {
                Entity.LetterNo = value;
            }
        }

        public DateTime? LetterDate
        {
            get
            {
                return Entity.LetterDate;
            }
            set
            {
                Entity.LetterDate = value;
            }
        }

        public DateTime? DeadLine
        {
            get
            {
                return Entity.DeadLine;
            }
            set
            {
                Entity.DeadLine = value;
            }
        }

        public string FileDirection
        {
            get
            {
                return Entity.FileDirection;
            }
            set
            {
                Entity.FileDirection = value;
            }
        }


        [RequieredField(0)]
        [Description(Name = "MRPVendor")]
        public int MRPVendorID
        {
            get { return Entity.MRPVendorID; }
            set { Entity.MRPVendorID = value; }
        }

        public bool Direction
        {
            get
            {
                return Entity.Direction;
            }
            set
            {
                Entity.Direction = value;
            }
        }

        [RequieredField("")]
        public string Subject
        {
            get
            {
                return Entity.Subject;
            }
            set
            {
                Entity.Subject = value;
            }
        }

        public VendorFlowStatus VendorFlowStatus
        {
            get
            {
                // Reads the stored value through .Value, so the column must be set before this
                // getter is called.
                return (VendorFlowStatus)Entity.VendorFlowStatus.Value;
            }
            set
            {
                Entity.VendorFlowStatus = (int)value;
            }
        }

        public CorrespondenceType CorrespondenceType
        {
            get
            {
                // Unlike the status and state properties, this casts the stored value directly,
                // without .Value.
                return (CorrespondenceType)Entity.CorrespondenceType;
            }
            set
            {
                Entity.CorrespondenceType = (int)value;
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


        public int? ParentID
        {
            get { return Entity.ParentID; }
            set { Entity.ParentID = value; }
        }

        private RelationHandler<MRPVendorFlow> parent;
        public RelationHandler<MRPVendorFlow> Parent
        {
            get
            {
                if (parent == null)
                {
                    // The Ref writes ParentID, and its setter unwraps a.Value, so a null cannot be
                    // assigned through it. ParentID itself can still be set to null directly.
                    Ref<int?> parentRef = new Ref<int?>(() => Entity.ParentID, (a) => Entity.ParentID = a.Value);
                    // The handler is created even for a top-level entry: with no TMRPVendorFlow1,
                    // MRPVendorFlow.Make returns null and the handler wraps null.
                    parent = new RelationHandler<MRPVendorFlow>(parentRef, MRPVendorFlow.Make(this.Context, Entity.TMRPVendorFlow1));
                }
                return parent;
            }
        }

        public VendorFlowState CurrentState
        {
            get
            {
                // Follows the same rule as VendorFlowStatus: the stored state must be set before
                // this getter is read.
                return (VendorFlowState)Entity.CurrentState.Value;
            }
            set
            {
                Entity.CurrentState = (int)value;
            }
        }

        private RelationHandler<Vendor> vendorInfo;
        public RelationHandler<Vendor> VendorInfo
        {
            get
            {
                // Retried on each read until TMRPVendor is present. The Ref changes VendorID on
                // the TMRPVendor row, not a column of this flow.
                if (vendorInfo == null && Entity.TMRPVendor != null)
                {
                    Ref<int?> vendorRef = new Ref<int?>(() => Entity.TMRPVendor.VendorID, (a) => Entity.TMRPVendor.VendorID = a.Value);
                    vendorInfo = new RelationHandler<Vendor>(vendorRef, Vendor.Make(this.Context, Entity.TMRPVendor.TVendor));
                }
                return vendorInfo;
            }
        }

        private RelationHandler<MRP> mrpInfo;
        public RelationHandler<MRP> MRPInfo
        {
            get
            {
                // Needs both TMRPVendor and its TMRP. While either is missing the field stays null
                // and the check repeats on the next read. The Ref edits MRPID on the TMRPVendor
                // row.
                if (mrpInfo == null && Entity.TMRPVendor != null && Entity.TMRPVendor.TMRP != null)
                {
                    Ref<int?> mrpRef = new Ref<int?>(() => Entity.TMRPVendor.MRPID, (a) => Entity.TMRPVendor.MRPID = a.Value);
                    mrpInfo = new Cyrovio.Common.BusinessLayer.RelationHandler<MRP>(mrpRef, MRP.Make(this.Context, Entity.TMRPVendor.TMRP));
                }
                return mrpInfo;
            }
        }

        #endregion Properties

        protected override void Commit(ref List<Cyrovio.Common.BusinessLayer.Exceptions.ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;
            // Creation fields are filled once and then kept. The last-modified fields are replaced
            // on each commit.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;

            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
