/*
 * Wraps one TVendor row as a domain object whose contact properties pass straight through to that
 * row. Its vendor items are exposed as a list that is built once from the row's TVendorItems.
 * Commit runs the base commit, stamps the creation and last-modified fields with the current user
 * and time, and then hands both the row's collection and the list to the base add and delete
 * helpers.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Procurement.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Cyrovio.Procurement.BusinessLayer
{

    [Description(Name = "Vendor")]
    public class Vendor : DomainEntity<ROSEDBProcurementEntities, TVendor>
    {
        /// <summary>
        /// Because the constructor replaces a null entity with a new TVendor, this always wraps a
        /// fresh, unsaved vendor.
        /// </summary>
        internal static Vendor Make(ROSEDBProcurementEntities context)
        {
            return new Vendor(context, null, null);
        }
        /// <summary>
        /// Returns null when no entity is given, and also when the base class leaves Entity null
        /// for the given entity and property name.
        /// </summary>
        internal static Vendor Make(ROSEDBProcurementEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            var inst = new Vendor(context, entity, entityProp);
            if (inst.Entity == null)
                return null;
            return inst;
        }
        public Vendor(ROSEDBProcurementEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TVendor(), entityPropName)
        { }
        /// <summary>
        /// Creates an item bound to this vendor's row but does not put it in VendorItems; the
        /// caller must add it to that list itself.
        /// </summary>
        public VendorItem MakeVendorItemInstance()
        {
            return VendorItem.Make(Context, Entity);
        }
        [RequieredField(""), Description(Name = "Name")]
        public string Name
        {
            get { return Entity.Name; }
            set { Entity.Name = value; }
        }
        [Description(Name = "ShortName")]
        public string ShortName
        {
            get { return Entity.ShortName; }
            set { Entity.ShortName = value; }
        }
        [Description(Name = "Scopes")]
        public string Scopes
        {
            get { return Entity.Scopes; }
            set { Entity.Scopes = value; }
        }
        [Description(Name = "Address")]
        public string Address
        {
            get { return Entity.Address; }
            set { Entity.Address = value; }
        }
        [Description(Name = "TelNumber")]
        public string Tel
        {
            get { return Entity.Tel; }
            set { Entity.Tel = value; }
        }
        [Description(Name = "FaxNumber")]
        public string Fax
        {
            get { return Entity.Fax; }
            set { Entity.Fax = value; }
        }
        [Description(Name = "Email")]
        public string Email
        {
            get { return Entity.Email; }
            set { Entity.Email = value; }
        }
        [Description(Name = "Website")]
        public string WebSite
        {
            get { return Entity.WebSite; }
            set { Entity.WebSite = value; }
        }
        [Description(Name = "ContactName")]
        public string ContactName
        {
            get { return Entity.ContactName; }
            set { Entity.ContactName = value; }
        }
        [Description(Name = "VendorManager")]
        public string VendorManager
        {
            get { return Entity.VendorManager; }
            set { Entity.VendorManager = value; }
        }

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
        /// Stays null until VendorItems is first read.
        /// </summary>
        List<VendorItem> vendorItems = null;
        [Description(Name = "Vendor Items")]
        public List<VendorItem> VendorItems
        {
            get
            {
                if (vendorItems == null)
                {
                    vendorItems = new List<VendorItem>();
                    // The list is filled only on the first read, so rows added to
                    // Entity.TVendorItems after that read do not appear in it.
                    foreach (var record in Entity.TVendorItems)
                        vendorItems.Add(VendorItem.Make(Context, Entity, record));
                }
                return vendorItems;
            }
        }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // Read once, so the creator and last-modifier stamps below share the same user ID.
            int creatorId = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;
            // A new row still has DateTime.MinValue here, so it gets the current time, while a
            // stored creation date is left alone.
            if (Entity.CreationDate == DateTime.MinValue) Entity.CreationDate = DateTime.Now;
            // CreationUserID is set only while it is 0, so the original creator survives later
            // commits, while the last-modified pair is overwritten every time.
            if (Entity.CreationUserID == 0) Entity.CreationUserID = creatorId;
            Entity.LastModifiedUserID = creatorId;
            Entity.LastModifiedDate = DateTime.Now;
            // Add runs before delete, and both compare Entity.TVendorItems against the current
            // VendorItems list.
            AddToEntityCollection(Entity.TVendorItems, VendorItems.Cast<DomainEntity<ROSEDBProcurementEntities, TVendorItem>>().ToList(), ref errors);
            // List<VendorItem> cannot be passed where a List<DomainEntity<...>> is expected,
            // because generic lists are invariant, so each call builds its own new list of the
            // base type.
            DeleteFromEntityCollection(Entity.TVendorItems, VendorItems.Cast<DomainEntity<ROSEDBProcurementEntities, TVendorItem>>().ToList(), ref errors);

        }
    }
}
