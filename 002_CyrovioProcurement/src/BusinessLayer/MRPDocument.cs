/*
 * Wraps a TMRPDocument row as a domain entity that ties a document to an MRP record, and exposes
 * the document ID, MRP ID and title as properties that read and write the row directly. One Make
 * overload wraps a new row and the other wraps an existing one. MRPInfo lazily pairs the MRPID
 * column with a wrapper of the related MRP. Commit runs the base commit and then stamps the audit
 * columns.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Transactions;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.BusinessLayer.User;


namespace Cyrovio.Procurement.BusinessLayer {
    public class MRPDocument : DomainEntity<ROSEDBProcurementEntities, TMRPDocument> {
        /// <summary>
        /// A null entity is replaced by a new TMRPDocument, so the base class always receives a row
        /// to wrap.
        /// </summary>
        public MRPDocument(ROSEDBProcurementEntities context, IEntity entity, String entityPropName = null) : base(context, entity ?? new TMRPDocument(), entityPropName) {
        }
        internal static MRPDocument Make(ROSEDBProcurementEntities context) {
            return new MRPDocument(context, null);
        }

        /// <summary>
        /// Returns null for a null entity, and also when the base constructor leaves Entity null,
        /// so callers get either a wrapper with a row or null.
        /// </summary>
        internal static MRPDocument Make(ROSEDBProcurementEntities context, IEntity entity, string entityProp = null) {
            if(entity == null) { return null; }
            var ret = new MRPDocument(context, entity, entityProp);
            if(ret.Entity == null) { return null; }
            return ret;
        }

        private RelationHandler<MRP> mrpInfo;

        #region Properties

        [RequieredField("00000000-0000-0000-0000-000000000000")]
        [Description(Name = "Document")]
        public Guid DocumentID {
            get {
                return Entity.DocumentID;
            }
            set {
                Entity.DocumentID = value;
            }
        }

        public int MRPID {
            get {
                return Entity.MRPID;
            }
            set {
                Entity.MRPID = value;
            }
        }

        public RelationHandler<MRP> MRPInfo {
            get {
                if(mrpInfo == null) {
                    // The reference reads Entity.MRPID and stores a.Value back into the int
                    // column. The handler is built once from Entity.TMRP as it stands at first
                    // access, then reused from mrpInfo.
                    Ref<int?> refer = new Ref<int?>(() => Entity.MRPID, a => Entity.MRPID = a.Value);
                    mrpInfo = new RelationHandler<MRP>(refer, MRP.Make(Context, Entity.TMRP));
                }
                return mrpInfo;
            }
        }

        [RequieredField("")]
        [Description(Name = "DocumentTitle")]
        public String DocumentTitle {
            get {
                return Entity.DocumentTitle;
            }
            set {
                Entity.DocumentTitle = value;
            }
        }

        #endregion

        #region Overriden methods

        protected override void Commit(ref List<ServerError> errors) {
            base.Commit(ref errors);
            int userID = UserManager.GetCurrentUser().ID;
            // DateTime.MinValue and 0 mark unset creation fields. On a first commit both are
            // filled; on later commits they are kept. The last-modified user and date are
            // overwritten on every call.
            if(this.Entity.CreationDate == DateTime.MinValue) {
                this.Entity.CreationDate = DateTime.Now;
            }
            if(this.Entity.CreationUserID == 0) {
                this.Entity.CreationUserID = userID;
            }
            this.Entity.LastModifiedUserID = userID;
            this.Entity.LastModifiedDate = DateTime.Now;
        }

        #endregion
    }
}
