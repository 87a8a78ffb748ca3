/*
 * Maps one MRP line item between the procurement business layer and an API model: tag number,
 * quantity, estimated unit price and weight, contingency, and the item and currency as id/title
 * lookups. The parameterless FillFromDomainEntity loads the record by the model's id and fills
 * from it only when the load succeeds. MakeFilledDomainEntity loads the stored record for the same
 * id and overwrites its editable fields from the model, while MakeFillDelete returns the stored
 * record as loaded.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;
using System.Web;

namespace Cyrovio.Api.Procurement.Models
{
    public class MRPItemModel : BaseModel<MRPItem>
    {
        public MRPItemModel()
        {

        }

        public MRPItemModel(MRPItem item)
        {
            FillFromDomainEntity(item);
        }
        public int mrpId { get; set; }
        public string tagNo { get; set; }
        public decimal? contigency { get; set; }
        public decimal? estUnitPrice { get; set; }
        public double? estWeight { get; set; }
        public decimal? quantity { get; set; }
        public LookupValue estCurrency { get; set; }
        public LookupValue item { get; set; }

        public override void FillFromDomainEntity()
        {

            ProcurementManager mgrProcurement = new ProcurementManager();

            MRPItem mrpItem = mgrProcurement.MakeMRPItemInstance(); mrpItem.ID = this.id;

            if (mrpItem.FillFromContext())
                FillFromDomainEntity(mrpItem);
        }


        /// <summary>
        /// Sets id itself instead of calling the base fill, and reads the item title through
        /// ItemInfo.DomainEntity, so the item's info must be present.
        /// </summary>
        public override void FillFromDomainEntity(MRPItem entity)
        {
            this.id = entity.ID;
            this.mrpId = entity.MRPID;
            this.item = new LookupValue()
            {
                id = entity.ItemID,
                title = entity.ItemInfo.DomainEntity.Title
            };
            this.contigency = entity.Contigency;
            this.description = entity.Description;
            this.quantity = entity.Quantity;
            this.tagNo = entity.TagNo;
            this.estWeight = entity.ESTWeight;
            // A missing currency becomes a lookup with id 0 and no title rather than null;
            // MakeFilledDomainEntity turns that back into no currency.
            this.estCurrency = !entity.ESTCurrencyID.HasValue ? new LookupValue(){ id = 0 } : new LookupValue()
            {
                id = entity.ESTCurrencyID.Value,
                title = entity.CurrencyTitle
            };
            this.estUnitPrice = entity.ESTUnitPrice;
        }

        public MRPItem MakeFilledDomainEntity()
        {
            ProcurementManager mgrMRPItem = new ProcurementManager();
            MRPItem mrpItem = mgrMRPItem.MakeMRPItemInstance();
            mrpItem.ID = id;
            // The stored record is loaded first, so fields the model does not set keep their
            // stored values.
            mrpItem.FillFromContext();
            mrpItem.Contigency = contigency;
            mrpItem.Description = description;
            // A null lookup or an id of 0 or less stores no currency; for example id 0 from the
            // fill gives null, while id 3 gives 3.
            mrpItem.ESTCurrencyID = estCurrency == null || estCurrency.id <= 0 ? (int?)null : estCurrency.id;
            mrpItem.ESTUnitPrice = estUnitPrice;
            mrpItem.Quantity = quantity;
            // A missing item lookup gives ItemID 0 instead of throwing.
            mrpItem.ItemID = item == null ? 0 : item.id;
            mrpItem.TagNo = tagNo;
            mrpItem.MRPID = mrpId;
            mrpItem.ESTWeight = estWeight;
            return mrpItem;
        }

        public MRPItem MakeFillDelete()
        {
            ProcurementManager mgrMRPItem = new ProcurementManager();
            MRPItem mrpItem = mgrMRPItem.MakeMRPItemInstance();
            mrpItem.ID = id;
            mrpItem.FillFromContext();

            return mrpItem;
        }
    }
}
