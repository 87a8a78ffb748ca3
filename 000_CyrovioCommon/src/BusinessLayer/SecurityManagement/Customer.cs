/*
 * Wraps a TCustomer row for editing, exposing its columns and resolving the customer type's title.
 * The two Make factories give either a fresh unsaved row or a wrapper over an existing one. After
 * the base commit, Commit fills in the creation date and the customer Guid when they are unset.
 */
namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A customer (TCustomer); projects link to it by its CustomerID Guid.
    /// </summary>
    public class Customer : DomainEntity<ROSEDBCommonEntities, TCustomer>
    {
        /// <summary>
        /// A null entity is replaced by a new TCustomer, so the base class is given a row object to
        /// write into.
        /// </summary>
        public Customer(ROSEDBCommonEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TCustomer(), entityPropName) { }

        internal static Customer Make(ROSEDBCommonEntities context)
        {
            return new Customer(context, null);
        }

        /// <summary>
        /// Returns null for a null entity, and also when the base constructor leaves Entity unset.
        /// A caller passing a Find result therefore gets null for a missing row.
        /// </summary>
        internal static Customer Make(ROSEDBCommonEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            Customer item = new Customer(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public string Name { get { return Entity.Name; } set { Entity.Name = value; } }
        public string Address { get { return Entity.Address; } set { Entity.Address = value; } }
        public string Fax { get { return Entity.Fax; } set { Entity.Fax = value; } }
        public string Tel { get { return Entity.Tel; } set { Entity.Tel = value; } }
        public string ContactName { get { return Entity.ContactName; } set { Entity.ContactName = value; } }
        public Guid CustomerID { get { return Entity.CustomerID; } set { Entity.CustomerID = value; } }
        public Guid CustomerTypeID { get { return Entity.CustomerTypeID; } set { Entity.CustomerTypeID = value; } }

        public string CustomerTypeTitle
        {
            get
            {
                // Customer types are keyed by Guid, so Find takes CustomerTypeID directly; a Guid
                // with no type row gives a null title.
                var type = Context.TCustomerTypes.Find(Entity.CustomerTypeID);
                return type == null ? null : type.Title;
            }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // Only an unset date (DateTime.MinValue) is filled, so saving an existing customer
            // again keeps its first creation date.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            // A new customer is posted with the empty Guid and gets its own here.
            if (Entity.CustomerID == Guid.Empty)
                Entity.CustomerID = Guid.NewGuid();
        }
    }
}
