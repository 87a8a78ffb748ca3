/*
 * Wraps a TTransmittal data entity as a business object whose properties map onto entity columns,
 * with the transmittal type stored as a byte and customer details read from the VProjectCustomers
 * view. Documents under the transmittal are wrapped as TransmittalDocument objects on first read
 * and cached. MakeTransmittalDocInstance asks TransmittalDocument.Make for a document built from
 * the context and this transmittal's entity. Commit fills in creation audit fields when they are
 * unset and always refreshes the last-modified user and time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Task.DataAccessLayer;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.BusinessLayer.User;

namespace Cyrovio.Task.BusinessLayer
{
    [Cyrovio.Common.BusinessLayer.Description(Name = "Transmittal No.")]
    public class Transmittal : Common.BusinessLayer.DomainEntity<DataAccessLayer.ROSEDBTaskEntities, TTransmittal>
    {
        /// <summary>
        /// Files under transmittal.
        /// </summary>
        private List<TransmittalDocument> documents = null;
        /// <summary>
        /// A null entity is replaced with a new TTransmittal, so every wrapper has an entity behind
        /// it.
        /// </summary>
        public Transmittal(DataAccessLayer.ROSEDBTaskEntities context, Common.DataAccessLayer.IEntity entity, string entityPropName = null) : 
            base(context, entity ?? new TTransmittal(), entityPropName)
        { }

        internal static Transmittal Make(DataAccessLayer.ROSEDBTaskEntities context)
        {
            // Gives a wrapper around a fresh TTransmittal, since the constructor substitutes one
            // for null.
            return new Transmittal(context, null);
        }

        internal static Transmittal Make(DataAccessLayer.ROSEDBTaskEntities context, Common.DataAccessLayer.IEntity entity, string entityProp = null)
        {
            // Unlike the one-argument overload, a null entity gives null, and so does a wrapper
            // whose base constructor left Entity null.
            if (entity == null)
                return null;
            Transmittal transmittal = new Transmittal(context, entity, entityProp);
            return transmittal.Entity == null ? null : transmittal;
        }

        public TransmittalDocument MakeTransmittalDocInstance()
        {
            // Passes this transmittal's own entity, not a document entity, to
            // TransmittalDocument.Make.
            return TransmittalDocument.Make(Context, Entity);
        }

        public string TransmittalNo
        {
            get
            {
                return Entity.TransmittalNo;
            }
            set
            {
                Entity.TransmittalNo = value;
            }
        }

        public DateTime TransmittalDate
        {
            get
            {
                return Entity.TransmittalDate;
            }
            set
            {
                Entity.TransmittalDate = value;
            }
        }


        public Common.BusinessLayer.Enums.TransmittalType TransmittalType
        {
            get
            {
                // The type is stored as a byte and maps to the enum member with the same numeric
                // value.
                return (Common.BusinessLayer.Enums.TransmittalType)Entity.TransmittalType;
            }
            set
            {
                Entity.TransmittalType = (byte)value;
            }
        }

        public Guid CustomerID
        {
            get
            {
                return Entity.CustomerID;
            }
            set
            {
                Entity.CustomerID = value;
            }
        }

        /// <summary>
        /// Looks up the customer in VProjectCustomers on every read; with no matching customer,
        /// it gives null.
        /// </summary>
        public string CustomerTitle
        {
            get
            {
                return Context.VProjectCustomers.FirstOrDefault(x => x.CustomerID == Entity.CustomerID)?.Name;
            }
        }

        /// <summary>
        /// Same lookup as CustomerTitle, null when no customer matches.
        /// </summary>
        public string CustomerContactName
        {
            get
            {
                return Context.VProjectCustomers.FirstOrDefault(x => x.CustomerID == Entity.CustomerID)?.ContactName;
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

        public bool HasDocument
        {
            get
            {
                // A null document collection counts the same as an empty one.
                if (Entity.TTransmittalDocuments != null)
                    return Entity.TTransmittalDocuments.Count > 0;
                else
                    return false;
            }
        }

        public DateTime? LastModifiedDate
        {
            get
            {
                return Entity.LastModifiedDate;
            }
            set
            {
                Entity.LastModifiedDate = value;
            }
        }

        public int? LastModifiedUserID
        {
            get
            {
                return Entity.LastModifiedUserID;
            }
            set
            {
                Entity.LastModifiedUserID = value;
            }
        }

        public int? CopiedTransmittalID
        {
            get
            {
                return Entity.CopiedTransmittalID;
            }
            set
            {
                Entity.CopiedTransmittalID = value;
            }
        }

        public bool? IsArchived
        {
            get
            {
                return Entity.IsArchived;
            }
            set
            {
                Entity.IsArchived = value;
            }
        }

        public List<TransmittalDocument> Documents
        {
            get
            {
                // The list is rebuilt whenever it is empty, so until at least one document exists,
                // each read re-wraps Entity.TTransmittalDocuments. Once the list holds an item,
                // documents added to the entity later are not reflected.
                if (documents == null || documents.Count == 0)
                {
                    documents = new List<TransmittalDocument>();
                    foreach (TTransmittalDocument item in Entity.TTransmittalDocuments)
                        documents.Add(TransmittalDocument.Make(Context, item));
                }
                return documents;
            }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            // The base commit runs before the audit fields are stamped.
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            // DateTime.MinValue marks an unset creation date, and only that case gets the current
            // local time.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            // A creator ID of 0 is treated as unset, so an existing creator is preserved.
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            // The last-modified user and time are overwritten on every commit; unlike PlannedTask,
            // no child collection is processed here.
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
