/*
 * Converts between the CBE domain entity and its API shape, including a nested list of pricing
 * rows per vendor. Reading loads the entity by id through FillFromContext and copies its fields,
 * turning each CBEPricing into a CBEPricingModel. Writing loads the stored entity by id,
 * overwrites its scalar fields, then merges the incoming pricing rows into the loaded collection.
 * New rows are added and matched rows are updated. Stored rows missing from the request are left
 * in the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;

namespace Cyrovio.Api.Procurement.Models
{
     public class CBEModel : BaseModel<CBE>
    {
     
        /// <summary>
        /// Starts with an empty pricing list so a model built for input can be iterated without a
        /// null check.
        /// </summary>
        public CBEModel() {
            cbePricings = new List<CBEPricingModel>();
        }

        public CBEModel(CBE d) {
            FillFromDomainEntity(d);
        }
    
        public string cbeNo { get; set; }
        public DateTime cbeDate { get; set; }
        public string fileName { get; set; }
        public string filePath { get; set; }
        public int? fileSize { get; set; }
        public int mrpId { get; set; }
        public List<CBEPricingModel> cbePricings { get; set; }

        /// <summary>
        /// Loads by the model's id; if FillFromContext fails, no field is copied and the model
        /// keeps its current values.
        /// </summary>
        public override void FillFromDomainEntity() {
            ProcurementManager pm = new ProcurementManager();
            CBE cbe = pm.MakeCBEInstance();
            cbe.ID = id;

            if (cbe.FillFromContext())
                FillFromDomainEntity(cbe);
        }

        public override void FillFromDomainEntity(CBE entity)
        {
            base.FillFromDomainEntity(entity);
            this.cbeNo = entity.CBENO;
            this.cbeDate = entity.CBEDate;
            this.mrpId = entity.MRPID;
            this.fileName = entity.FileName;
            this.filePath = entity.FilePath;
            this.fileSize = entity.FileSize;
            this.cbePricings = entity.CBEPricings.Select(a => new CBEPricingModel(a)).ToList();


        }

        public CBE MakeFilledDomainEntity()
        {
            ProcurementManager jpm = new ProcurementManager();
            CBE cbe = jpm.MakeCBEInstance();
            // Setting the ID and loading the stored record first keeps any entity fields this
            // model does not carry; the load result is ignored, so for id 0 or an unknown id the
            // fresh instance is filled instead.
            cbe.ID = this.id;
            cbe.FillFromContext();
            cbe.MRPID = this.mrpId;
            cbe.CBENO = cbeNo;
            // ToLocalTime leaves a Local value unchanged and converts Utc or Unspecified values as
            // if they were UTC.
            cbe.CBEDate = cbeDate.ToLocalTime();
            cbe.FileName = fileName;
            cbe.FilePath = filePath;
            cbe.FileSize = fileSize;
            if (cbePricings != null)
            {
                foreach (var item in cbePricings)
                {
                    // A row counts as new when its id is 0 or is not among the loaded IDs.
                    // Example: loaded IDs 5 and 7, incoming 0, 7 and 9: rows 0 and 9 are added as
                    // new, and row 7 is updated.
                    if (item.id == 0 || !cbe.CBEPricings.Any(p => p.ID == item.id))
                    {
                        CBEPricing cp = cbe.MakeCBEPricingInstance();
                        cp.BasePrice = item.basePrice;
                        cp.CurrencyPrice = item.currencyPrice;
                        cp.Description = item.description;
                        // A missing currency unit or one with id 0 is stored as null.
                        cp.CurrencyUnitID = (item.currencyUnit != null && item.currencyUnit.id > 0) ? item.currencyUnit.id : (int?)null;
                        cp.MRPVendorID = item.mrpVendorId;
                        cp.State = States.New;
                        cbe.CBEPricings.Add(cp);
                    }
                    else
                    {
                        // Updating an existing row changes only prices, description and currency;
                        // MRPVendorID and State are not touched here.
                        CBEPricing cp = cbe.CBEPricings.FirstOrDefault(x => x.ID == item.id);
                        cp.BasePrice = item.basePrice;
                        cp.CurrencyPrice = item.currencyPrice;
                        cp.Description = item.description;
                        cp.CurrencyUnitID = (item.currencyUnit != null && item.currencyUnit.id > 0) ? item.currencyUnit.id : (int?)null;
                    }
                }
            }
            return cbe;
        }

    }

    public class CBEPricingModel
     {
        public CBEPricingModel() {
        }

        public CBEPricingModel(CBEPricing a) {
            FillFromDomainEntity(a);
        }

        public int mrpVendorId { get; set; }
        public int id { get; set; }
        public int cbeId { get; set; }
        public string vendorName { get; set; }
        public decimal? basePrice { get; set; }
        public decimal? currencyPrice { get; set; }
        public LookupValue currencyUnit { get; set; }
        public string description { get; set; }

        public void FillFromDomainEntity(CBEPricing entity)
        {
            id = entity.ID;
            cbeId = entity.CBEID;
            mrpVendorId = entity.MRPVendorID;
            this.basePrice = entity.BasePrice;
            this.currencyPrice = entity.CurrencyPrice;
            this.description = entity.Description;
            // Vendor name is read through VendorInfo.DomainEntity without a null check, so the
            // pricing must have its vendor loaded.
            this.vendorName = entity.VendorInfo.DomainEntity.Name;
            // A null CurrencyUnitID becomes id 0, which MakeFilledDomainEntity turns back into
            // null on save.
            currencyUnit = new LookupValue() { id = entity.CurrencyUnitID ?? 0, title = entity.CurrencyTitle };
        }

     }
}
