/*
 * Wraps a TTransmittalDocument entity in DomainEntity and exposes its columns as pass-through
 * properties. DocumentNo, DocumentTitle, DisciplineID, DisciplineName and PurposeOfIssueID carry
 * RequieredField attributes, given "" for string properties and 0 for int ones. The
 * purpose-of-issue title is read from a navigation property. The owning transmittal is exposed
 * through a RelationHandler that is built lazily and then cached. Commit stamps the creation
 * fields once and overwrites the last-modified fields on every call.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.BusinessLayer.Exceptions;

namespace Cyrovio.Task.BusinessLayer
{
    [Description(Name = "Transmittal Document")]
    public class TransmittalDocument : DomainEntity<ROSEDBTaskEntities, TTransmittalDocument>
    {
        #region constructors and initializer


        /// <summary>
        /// A null entity is replaced by a new TTransmittalDocument, so every property access has an
        /// entity behind it.
        /// </summary>
        public TransmittalDocument(ROSEDBTaskEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TTransmittalDocument(), entityPropName)
        {
        }

        internal static new TransmittalDocument Make(ROSEDBTaskEntities context)
        {
            return new TransmittalDocument(context, null, null);
        }

        /// <summary>
        /// Returns null for a null entity, or when the base leaves Entity null, so the result must
        /// be checked.
        /// </summary>
        internal static new TransmittalDocument Make(ROSEDBTaskEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            var manager = new TransmittalDocument(context, entity, entityProp);
            if (manager.Entity == null)
                return null;
            return manager;
        }
        #endregion
        #region Properies
        [Description(Name = "DocumentNo")]
        [RequieredField("")]
        public string DocumentNo
        {
            get
            {
                // The property maps onto the entity member spelled DocumnetNo.
                return Entity.DocumnetNo;
            }
            set
            {
                Entity.DocumnetNo = value;
            }
        }
        /// <summary>
        /// ParentID and TaskID are nullable and pass null through in both directions.
        /// </summary>
        public int? ParentID
        {
            get
            {
                return Entity.ParentID;
            }
            set
            {
                Entity.ParentID = value;
            }
        }
        public int? TaskID
        {
            get
            {
                return Entity.TaskID;
            }
            set
            {
                Entity.TaskID = value;
            }
        }
        [Description(Name = "Document Title")]
        [RequieredField("")]
        public string DocumentTitle
        {
            get
            {
                return Entity.DocumentTitle;
            }
            set
            {
                Entity.DocumentTitle = value;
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
        public Guid ProjectID
        {
            get
            {
                return Entity.ProjectID;
            }
            set
            {
                Entity.ProjectID = value;
            }
        }
        /// <summary>
        /// DisciplineID and DisciplineName share the display name "Discipline" but sit on separate
        /// columns; setting one does not update the other.
        /// </summary>
        [Description(Name="Discipline")]
        [RequieredField(0)]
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
        [Description(Name = "Discipline")]
        [RequieredField("")]
        public string DisciplineName
        {
            get
            {
                return Entity.DisciplineName;
            }
            set
            {
                Entity.DisciplineName = value;
            }
        }

        public string Revision
        {
            get
            {
                return Entity.Revision;
            }
            set
            {
                Entity.Revision = value;
            }
        }
        public int? SheetNo
        {
            get
            {
                return Entity.SheetNo;
            }
            set
            {
                Entity.SheetNo = value;
            }
        }
        public PageType PageType
        {
            get
            {
                // A null column reads back as A1, so an unset page type cannot be told apart from
                // an explicit A1.
                if (Entity.PageType.HasValue)
                    return (PageType)Entity.PageType.Value;
                return PageType.A1;
            }
            set
            {
                // The setter always writes a value, casting the enum to byte, so once set the
                // column never returns to null.
                Entity.PageType = (byte)value;
            }
        }
        [Description(Name = "PurposeOfIssue")]
        [RequieredField(0)]
        public int PurposeOfIssueID
        {
            get
            {
                return Entity.PurposeOfIssueID;
            }
            set
            {
                Entity.PurposeOfIssueID = value;
            }
        }
        public string PurposeOfIssue
        {
            get
            {
                // Gives an empty string, not null, when the purpose-of-issue navigation value is
                // absent; PurposeOfIssueID can still hold an id in that case.
                if (Entity.TPurposeOfIssue != null)
                    return Entity.TPurposeOfIssue.Title;
                return "";
            }
        }
        /// <summary>
        /// Non-nullable, so unlike ParentID and TaskID a transmittal id is always present, with 0
        /// until one is assigned.
        /// </summary>
        public int TransmittalID
        {
            get
            {
                return Entity.TransmittalID;
            }
            set
            {
                Entity.TransmittalID = value;
            }
        }
        /// <summary>
        /// Cached field, so the handler is created once per wrapper instance.
        /// </summary>
        RelationHandler<Transmittal> transmittal = null;
        public RelationHandler<Transmittal> transmittalInfo
        {
            get
            {
                if (transmittal == null)
                {
                    // The path reads and writes the TransmittalID column, so it works before the
                    // navigation property is loaded.
                    var path = new Ref<int?>(() => Entity.TransmittalID, a => Entity.TransmittalID = a.Value);
                    // The Transmittal is made from the TTransmittal navigation value present at
                    // first access, and later reads reuse that handler.
                    transmittal = new RelationHandler<Transmittal>(path, Transmittal.Make(Context, Entity.TTransmittal));
                }
                return transmittal;

            }
        }

        #endregion
        #region commit
        
        protected override void Commit(ref List<ServerError> errors)
        {
            // The base commit runs before the stamps, and the current user is looked up on every
            // call.
            base.Commit(ref errors);
            var userID = UserManager.GetCurrentUser().ID;
            // DateTime.MinValue and 0 mean "unset", so later commits keep the original creation
            // date and user.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = userID;
            // The last-modified user and date are overwritten on every commit. On a first commit
            // they come from separate DateTime.Now calls, so they can differ slightly from the
            // creation date.
            Entity.LastModifiedUserID = userID;
            Entity.LastModifiedDate = DateTime.Now;
        }

        #endregion
    }
}
