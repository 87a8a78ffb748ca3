/*
 * Maps vendors between the API and the procurement business layer, including the list of items
 * each vendor supplies. Reading copies a loaded Vendor's fields and its VendorItems into the
 * model. Saving reloads the stored vendor by id, overwrites its scalar fields from the model, and
 * reconciles its item list by marking entries Added or Deleted. VendorItemModel carries one
 * supplied item, identified by its procurement item id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Models
{
    public class VendorModel : BaseModel<Vendor>
    {
        public VendorModel()
        {
            // Only the parameterless constructor starts with an empty list; the other constructor
            // sets vendorItems from the entity.
            vendorItems = new List<VendorItemModel>();
        }
        public VendorModel(Vendor v)
        {
            FillFromDomainEntity(v);
        }

        public string email { get; set; }
        public string fax { get; set; }
        public string webSite { get; set; }
        public string address { get; set; }
        public string shortName { get; set; }
        public string tel { get; set; }
        public string contactName { get; set; }
        public string vendorManager { get; set; }

        public List<VendorItemModel> vendorItems { get; set; }

        /// <summary>
        /// Loads the vendor with this model's id and copies it in only when FillFromContext returns
        /// true; otherwise the model is left unchanged.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var procurementManager = new ProcurementManager();
            var vendor = procurementManager.MakeVendorInstance();
            vendor.ID = this.id;

            if(vendor.FillFromContext())
                FillFromDomainEntity(vendor);
        }


        public override void FillFromDomainEntity(Vendor entity)
        {
            base.FillFromDomainEntity(entity);

            address = entity.Address;
            contactName = entity.ContactName;
            creationDate = entity.CreationDate;
            email = entity.Email;
            fax = entity.Fax;
            name = entity.Name;
            shortName = entity.ShortName;
            tel = entity.Tel;
            vendorManager = entity.VendorManager;
            webSite = entity.WebSite;

            vendorItems = entity.VendorItems.Select(a=> new VendorItemModel(a)).ToList();
        }

        public Vendor MakeFilledDomainEntity()
        {
            ProcurementManager pm = new ProcurementManager();
            
            var vendor = pm.MakeVendorInstance();
            vendor.ID = this.id;
            // The stored vendor is loaded first so that its existing VendorItems are available to
            // the reconciliation below.
            vendor.FillFromContext();

            vendor.Name = this.name;
            vendor.ShortName = this.shortName;
            vendor.Tel = this.tel;
            vendor.VendorManager = this.vendorManager;
            vendor.WebSite = this.webSite;
            vendor.Email = this.email;
            vendor.Fax = this.fax;
            vendor.Address = this.address;
            vendor.ContactName = this.contactName;

            if(this.vendorItems != null)
            {
                foreach (var item in vendorItems)
                {
                    // Items already linked by ProcurementItemId are left as they are. Any other
                    // item gets a new entry marked Added.
                    if (!vendor.VendorItems.Any(p => p.ProcurementItemId == item.id))
                    {
                        var vendorItem = vendor.MakeVendorItemInstance();
                        vendorItem.ItemInfo.ID = item.id;
                        vendorItem.State = States.Added;
                        vendor.VendorItems.Add(vendorItem);
                    }   
                }
            }

            // Existing entries whose item id is absent from the model are marked Deleted, and
            // every entry is marked when vendorItems is null. For example, with stored items 3 and
            // 5 and a model listing 5 and 7, item 7 is added above and item 3 is marked Deleted
            // here.
            vendor.VendorItems.Where(p => this.vendorItems ==null || !this.vendorItems.Select(v=>v.id).Contains(p.ProcurementItemId))
                .ToList().ForEach(p=>p.State = States.Deleted);

            return vendor;
        }

        /// <summary>
        /// Loads the stored vendor by this model's id and returns it as loaded, without applying
        /// any other model fields.
        /// </summary>
        public Vendor MakeFillDelete()
        {
            var procurementManager = new ProcurementManager();
            var entity = procurementManager.MakeVendorInstance();
            entity.ID = this.id;

            entity.FillFromContext();

            return entity;
        }
    }

    public class VendorItemModel
    {
        public VendorItemModel()
        {

        }

        public VendorItemModel(VendorItem v)
        {
            FillFromDomainEntity(v);
        }

        public int vendorID { get; set; }
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }

        public void FillFromDomainEntity(VendorItem entity)
        {
            // The model id holds the procurement item id, and the title and description are read
            // from the linked item.
            this.id = entity.ProcurementItemId;
            this.title = entity.ItemInfo.DomainEntity.Title;
            this.description = entity.ItemInfo.DomainEntity.Description;
        }
    }
}
