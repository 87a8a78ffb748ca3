/*
 * Wraps one distribution row of an inter-discipline check: what is asked of one discipline, and
 * that discipline's reply. A distribution is made either new and already tied to the check's TIDC
 * record, or from a loaded row. The name properties look users and the discipline up by key on
 * every read. The check inserts new rows through its collection on save; beyond the base commit,
 * this class's Commit only stamps the creator and creation date.
 */
namespace Cyrovio.Idc.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Idc.DataAccessLayer;

    /// <summary>
    /// One discipline's part in a check: response type, due date and comment asked of it, and its
    /// reply (comment and file).
    /// </summary>
    public class IDCDistribution : DomainEntity<ROSEDBIdcEntities, TIDCDistribution>
    {
        /// <summary>
        /// A null entity is replaced by a fresh TIDCDistribution, which the first Make relies on.
        /// </summary>
        public IDCDistribution(ROSEDBIdcEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TIDCDistribution(), entityPropName) { }

        /// <summary>
        /// A new distribution bound to the check's record; null when there is no check.
        /// </summary>
        internal static IDCDistribution Make(ROSEDBIdcEntities context, TIDC idc)
        {
            if (idc == null) return null;
            // The row is linked through the TIDC navigation rather than through IDCID, so this
            // works before the check has a key; IDCID stays 0 here.
            IDCDistribution item = new IDCDistribution(context, null);
            item.Entity.TIDC = idc;
            return item;
        }

        internal static IDCDistribution Make(ROSEDBIdcEntities context, TIDC idc, IEntity entity, string entityProp = null)
        {
            // The idc argument only gates the result: it must be non-null, but the loaded row is
            // not re-linked to it.
            if (entity == null || idc == null) return null;
            IDCDistribution item = new IDCDistribution(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        /// <summary>
        /// The creator's first and last name.
        /// </summary>
        public string CreationUserName
        {
            get
            {
                // The creator is looked up by key on every read. On a new row CreationUserID is 0
                // until Commit, so the lookup uses key 0.
                var user = Context.t100SecurityUsers.Find(Entity.CreationUserID);
                return user == null ? null : user.FirstName + " " + user.LastName;
            }
        }

        /// <summary>
        /// The replying discipline.
        /// </summary>
        public int DesciplineID { get { return Entity.DesciplineID; } set { Entity.DesciplineID = value; } }

        public string DesciplineName
        {
            get
            {
                // The discipline is looked up by key on each read, and null is returned when the
                // ID matches no user type.
                var discipline = Context.t100SecutityUserType.Find(Entity.DesciplineID);
                return discipline == null ? null : discipline.UserTypeName;
            }
        }

        /// <summary>
        /// IDCID is read-only here; the link to the check is set through the TIDC navigation in
        /// Make.
        /// </summary>
        public int IDCID { get { return Entity.IDCID; } }

        /// <summary>
        /// ResponseStatus is a byte column, so an enum value above 255 would lose its high bits
        /// when cast.
        /// </summary>
        public IDCResponseStatus ResponseStatus { get { return (IDCResponseStatus)Entity.ResponseStatus; } set { Entity.ResponseStatus = (byte)value; } }

        public DateTime? DueDate { get { return Entity.DueDate; } set { Entity.DueDate = value; } }

        public string Comment { get { return Entity.Comment; } set { Entity.Comment = value; } }

        public string ReplyComment { get { return Entity.ReplyComment; } set { Entity.ReplyComment = value; } }

        public string FileName { get { return Entity.FileName; } set { Entity.FileName = value; } }

        public string FilePath { get { return Entity.FilePath; } set { Entity.FilePath = value; } }

        /// <summary>
        /// IsCompleted is only stored; nothing in this class sets it when a reply is given.
        /// </summary>
        public bool IsCompleted { get { return Entity.IsCompleted; } set { Entity.IsCompleted = value; } }

        /// <summary>
        /// Commit does not stamp the last-modified pair, unlike the check's own Commit, so a reply
        /// must set both values here. ModefiedUserName reads the user ID set here.
        /// </summary>
        public DateTime? LastModifiedDate { get { return Entity.LastModifiedDate; } set { Entity.LastModifiedDate = value; } }

        public int? LastModifiedUserID { get { return Entity.LastModifiedUserID; } set { Entity.LastModifiedUserID = value; } }

        /// <summary>
        /// The last modifier's first and last name; null before any reply.
        /// </summary>
        public string ModefiedUserName
        {
            get
            {
                // Only a set ID is looked up; a null ID gives null without a query.
                var user = Entity.LastModifiedUserID.HasValue ? Context.t100SecurityUsers.Find(Entity.LastModifiedUserID.Value) : null;
                return user == null ? null : user.FirstName + " " + user.LastName;
            }
        }

        /// <summary>
        /// Stamps creation once; the check saves this row through its collection.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            // The base commit runs first. The current user is read on every save, even when
            // CreationUserID is already set. A CreationUserID of 0 counts as unset: a new row
            // saved by user 42 gets 42, and later saves by other users keep 42.
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
        }
    }
}
