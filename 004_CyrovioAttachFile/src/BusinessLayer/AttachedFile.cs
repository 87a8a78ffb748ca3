/*
 * Wraps one TAttachedFile row as a domain object. Each property reads and writes straight through
 * to that row, so changes land on the tracked row at once. Instances come from the constructor or
 * from the Make factories. Commit also fills in creation defaults when the row is saved.
 */
namespace Cyrovio.AttachFile.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using DataAccess = Cyrovio.AttachFile.DataAccessLayer;
    using Cyrovio.Common.DataAccessLayer;
    using User = Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.Enums;

    public class AttachedFile : DomainEntity<DataAccess.ROSEDBFileEntities, DataAccess.TAttachedFile>
    {
        /// <summary>
        /// A null entity is replaced with a new empty row, so Entity is never null for a new
        /// record.
        /// </summary>
        public AttachedFile(DataAccess.ROSEDBFileEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new DataAccess.TAttachedFile(), entityPropName) { }
        internal static AttachedFile Make(DataAccess.ROSEDBFileEntities context)
        {
            return new AttachedFile(context, null);
        }

        /// <summary>
        /// Callers get either a wrapper that holds a row or null, never a wrapper around a missing
        /// row.
        /// </summary>
        internal static AttachedFile Make(DataAccess.ROSEDBFileEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            AttachedFile item = new AttachedFile(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public int EntityID
        {
            get { return Entity.EntityID; }
            set { Entity.EntityID = value; }
        }

        /// <summary>
        /// The enum is stored as a byte. Reading casts any stored byte back without checking that
        /// it is a defined member.
        /// </summary>
        public EntityType EntityType
        {
            get { return (EntityType)Entity.EntityType; }
            set { Entity.EntityType = (byte)value; }
        }

        /// <summary>
        /// FileName is flagged as a required field. Path below carries the same flag.
        /// </summary>
        [RequieredField("")]
        [Description(Name = "FileName")]
        public string FileName
        {
            get { return Entity.FileName; }
            set { Entity.FileName = value; }
        }

        public int FileSize
        {
            get { return Entity.FileSize; }
            set { Entity.FileSize = value; }
        }

        [RequieredField("")]
        [Description(Name = "FilePath")]
        public string Path
        {
            get { return Entity.Path; }
            set { Entity.Path = value; }
        }

        public int CreationUserID
        {
            get { return Entity.CreationUserID; }
            set { Entity.CreationUserID = value; }
        }

        /// <summary>
        /// The defaults are applied after the base commit runs. A CreationDate still at
        /// DateTime.MinValue becomes the current local time. A CreationUserID of 0 becomes the
        /// logged-in user's ID. Values set explicitly, such as user 42, are kept.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;

            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = User.UserManager.GetCurrentUser().ID;
        }
    }
}
