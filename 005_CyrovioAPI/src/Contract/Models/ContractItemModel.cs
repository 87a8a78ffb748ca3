/*
 * Converts a contract item between the API's flat, lower-camel shape and the ContractItem domain
 * entity that ContractManager creates. Reading goes through FillFromDomainEntity: the
 * parameterless overload makes a new instance, gives it the model's id, and copies fields only
 * when FillFromContext returns true, while the entity overload copies each field and wraps the MRP
 * item and currency unit as id/title LookupValue pairs. Writing goes the other way in
 * MakeFilledDomainEntity, which calls FillFromContext for the id first and then overwrites the
 * editable fields. MakeFillDelete only calls FillFromContext for the id and changes nothing.
 */
using System;
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.Contract.BusinessLayer;

namespace Cyrovio.Api.Contract.Models
{
    public class ContractItemModel : BaseModel<ContractItem>
    {
        public ContractItemModel()
        {
          
        }

        public ContractItemModel(ContractItem c)
        {
            FillFromDomainEntity(c);
        }

        public LookupValue mrpItem { get; set; }
		public int contractId { get; set; }
		
        public decimal quantity { get; set; }
        public string tagNo { get; set; }
        public decimal? basePrice { get; set; }
        public decimal? currencyPrice { get; set; }
        public LookupValue currencyUnit { get; set; }
        public decimal? exchangeRate { get; set; }
        public DateTime? installationDate { get; set; }
        public string termsOfDelivery { get; set; }
        public override void FillFromDomainEntity()
        {
            var _cm = new ContractManager();
            var c = _cm.MakeContractItemInstance();
            c.ID = id;
            // When FillFromContext returns false the model is left exactly as it was, with no
            // error raised.
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }

        public override void FillFromDomainEntity(ContractItem entity)
		{
			base.FillFromDomainEntity(entity);
            basePrice = entity.BasePrice;
            currencyPrice = entity.CurrencyPrice;
            currencyUnit = new LookupValue
            {
                id = entity.CurrencyUnitID==null? 0:entity.CurrencyUnitID.Value,
                title = entity.CurrencyTitle
            };
            exchangeRate = entity.ExchangeRate;
            installationDate = entity.InstallationDate;
            termsOfDelivery = entity.TermOfDelivery;
            contractId = entity.ContractID;
            quantity = entity.Quantity;
            tagNo = entity.TagNo;
            description = entity.Description;
            mrpItem = new LookupValue
		      {
		          id = entity.MRPItemID,
		          title = entity.ItemTitle

		      };
		}


        public ContractItem MakeFilledDomainEntity()
        {

            var _cm = new ContractManager();
            var c = _cm.MakeContractItemInstance();
            c.ID = id;
            // The result is ignored, so an id that matches nothing still yields an entity carrying
            // that ID plus the model's fields below.
            c.FillFromContext();
      
			c.ContractID=contractId;
			// mrpItem is read without a null check, so callers must always send it; currencyUnit,
			// by contrast, may be null.
			c.MRPItemID=mrpItem.id;
            c.BasePrice = basePrice;
            c.CurrencyPrice = currencyPrice;
		    c.CurrencyUnitID = currencyUnit == null || currencyUnit.id <= 0 ? (int?) null : currencyUnit.id;
		    c.ExchangeRate = exchangeRate;
		    // ToLocalTime shifts a UTC value to server local time and treats a value of
		    // unspecified kind as UTC, so a client date of 10:00Z is stored as local clock time.
		    c.InstallationDate = installationDate == null ? (DateTime?) null : installationDate.Value.ToLocalTime();
		    c.TermOfDelivery = termsOfDelivery;
			c.Description=description;
  			c.Quantity=quantity;
  			c.TagNo=tagNo;
            return c;
        }


        public ContractItem MakeFillDelete()
		{
            
            var _cm = new ContractManager();
            var c = _cm.MakeContractItemInstance();
            c.ID = id;
            c.FillFromContext();
            
            return c;
        }
    }
}
