/*
 * API model for a contract that maps to and from the business-layer Contract entity.
 * FillFromDomainEntity copies entity fields into the model, either from an entity it is given or
 * after loading one by this model's id. MakeFilledDomainEntity works the other way: it loads the
 * stored contract first, so fields the model does not carry keep their stored values, and then
 * overwrites the mapped fields with the model's values. MakeFillDelete only loads the stored
 * contract by id and applies no model values.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Contract.BusinessLayer;
using System;

namespace Cyrovio.Api.Contract.Models
{
    public class ContractModel : BaseModel<Cyrovio.Contract.BusinessLayer.Contract>
    {
        public ContractModel()
        {
        }

        public ContractModel(Cyrovio.Contract.BusinessLayer.Contract c)
        { 
            FillFromDomainEntity(c);
        }
        
        #region Properties
        /// <summary>
        /// mrpVendor is read only when a new contract is built and is never filled on read; reads
        /// fill mrpVendorTitle instead.
        /// </summary>
        public LookupValue mrpVendor { get; set; }
        public string poNo { get; set; }
        public string mrpVendorTitle { get; set; }
        public string mrpNo { get; set; }
        public int mrpId { get; set; }

        public System.Guid projectId { get; set; }

        public string discipline { get; set; }
        public int? disciplineId { get; set; }
        public System.DateTime poDate { get; set; }
        public string subject { get; set; }
        public DateTime? effectivenessDate { get; set; }
        public DateTime? cancelationDate { get; set; }
        public double? duration { get; set; }
        public int? durationUnit { get; set; }
        public decimal? basePrice { get; set; }
        public decimal? currencyPrice { get; set; }
        public LookupValue currencyUnit { get; set; }
        public decimal? exchangeRate { get; set; }

        public decimal? itemsBasePrice { get; set; }
        public decimal? itemCurrencyPrice { get; set; }

        public int? termsOfEffectivness { get; set; }

        public DateTime? installationDate { get; set; }
        public DateTime? komDate { get; set; }
        public DateTime? deliveryDate { get; set; }

        public string termsOfDelivery { get; set; }
        #endregion Properties

    

        public override void FillFromDomainEntity()
        {
            {
                var m = new ContractManager();
                var c = m.MakeContractInstance();
                c.ID = this.id;
                // If no contract is found for this.id, the model is left unchanged.
                if (c.FillFromContext())
                    FillFromDomainEntity(c);
            }
        }

        public override void FillFromDomainEntity(Cyrovio.Contract.BusinessLayer.Contract entity)
        {
            {
                base.FillFromDomainEntity(entity);
                basePrice = entity.BasePrice;
                cancelationDate = entity.CancelationDate;
                currencyPrice = entity.CurrencyPrice;
                // A null CurrencyUnitID becomes a lookup with id 0. MakeFilledDomainEntity maps id
                // 0 back to null, so a missing currency survives a round trip.
                currencyUnit = new LookupValue() { id = entity.CurrencyUnitID ?? 0, title = entity.CurrencyTitle };
                duration = entity.Duration;
                // Both enums are exposed to clients as plain integers and cast back when the
                // entity is rebuilt.
                durationUnit = (int)entity.DurationUnit;
                effectivenessDate = entity.EffectivenessDate;
                exchangeRate = entity.ExchangeRate;
                installationDate = entity.InstallationDate;
                itemCurrencyPrice = entity.ItemCurrencyPrice;
                itemsBasePrice = entity.ItemsBasePrice;
                komDate = entity.KOMDate;
                deliveryDate = entity.DeliveryDate;
                poDate = entity.PODate;
                poNo = entity.PONo;
                subject = entity.Subject;
                termsOfDelivery = entity.TermsOfDelivery;
                termsOfEffectivness = (int)entity.TermsOfEffectivness;
                mrpVendorTitle = entity.VendorTitle;
                mrpNo = entity.MRPNo;  
                // ProjectID must be set, because .Value on a null nullable throws
                // InvalidOperationException.
                projectId = entity.ProjectID.Value;
                mrpId = entity.MRPID;                
                discipline = entity.DesciplineName;
                disciplineId = entity.DeciplineID;
            }
        }

        public Cyrovio.Contract.BusinessLayer.Contract MakeFilledDomainEntity()
        {
            var m = new ContractManager();
            var c = m.MakeContractInstance();
            c.ID = base.id;
            c.FillFromContext();
            // The vendor is assigned only for a new contract (id 0), where mrpVendor must not be
            // null; on update the stored vendor is kept and mrpVendor is not read.
            if(id==0)
                c.MRPVendorID = mrpVendor.id;
            c.BasePrice = basePrice;
            // Each supplied date is converted with ToLocalTime before it is stored, and a null
            // date stays null.
            c.CancelationDate = cancelationDate == null ? null : (DateTime?) cancelationDate.Value.ToLocalTime();
            c.CurrencyPrice = currencyPrice;
            // A null currency or an id of 0 or below becomes null. For example, id 0 gives null
            // and id 7 gives 7.
            c.CurrencyUnitID = currencyUnit == null || currencyUnit.id <= 0 ? null : currencyUnit.id == 0 ? null : (int?)currencyUnit.id;
            c.DeliveryDate = deliveryDate == null ? null : (DateTime?) deliveryDate.Value.ToLocalTime();
            c.Duration = duration;
            // A missing durationUnit becomes the enum's zero value, and the same applies to
            // termsOfEffectivness below.
            c.DurationUnit = (DurationUnit)(durationUnit ?? 0);
            c.EffectivenessDate = effectivenessDate == null ? null : (DateTime?) effectivenessDate.Value.ToLocalTime();
            c.ExchangeRate = exchangeRate;
            c.InstallationDate = installationDate == null ? null : (DateTime?) installationDate.Value.ToLocalTime();
            c.ItemCurrencyPrice = itemCurrencyPrice;
            c.ItemsBasePrice = itemsBasePrice;
            c.KOMDate = komDate == null ? null : (DateTime?) komDate.Value.ToLocalTime();
            // poDate is not nullable, so it is always converted, even when the client omitted it
            // and it holds the DateTime default.
            c.PODate = this.poDate.ToLocalTime();
            c.PONo = this.poNo;
            c.Subject = subject;
            c.TermsOfDelivery = termsOfDelivery;
            c.TermsOfEffectivness = (TermsOfEffectivness)(termsOfEffectivness ?? 0);

            return c;
        }

        /// <summary>
        /// Loads the stored contract by id without applying any model values, giving the entity to
        /// delete.
        /// </summary>
        public Cyrovio.Contract.BusinessLayer.Contract MakeFillDelete()
        {
            var m = new ContractManager();
            var c = m.MakeContractInstance();
            c.ID = base.id;
            c.FillFromContext();
            return c;
        }
    }
}
