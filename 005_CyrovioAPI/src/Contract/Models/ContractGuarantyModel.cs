/*
 * Maps a contract item guaranty between its business-layer entity and the flat shape the API sends
 * and receives, in both directions. Loading by id asks ContractManager for a fresh entity, sets
 * its ID, fills it from context and, on success, copies fields across through the entity overload.
 * Building for save repeats that load and then overwrites the mapped fields from the model, so
 * entity fields the model does not carry keep their stored values. Building for delete only loads.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Contract.BusinessLayer;
using System;

namespace Cyrovio.Api.Contract.Models
{
    public class ContractGuarantyModel : BaseModel<ContractItemGuaranty>
    {
        public LookupValue contractItem { get; set; }
        public string guarantyType { get; set; }
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }
        public bool isAPG { get; set; }
        public bool isPG { get; set; }

        public ContractGuarantyModel()
        {

        }

        public ContractGuarantyModel(ContractItemGuaranty c)
        {
            FillFromDomainEntity(c);
        }

        /// <summary>
        /// Loads by the id already on the model; when FillFromContext returns false, every model
        /// field stays as it was.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var manager = new ContractManager();
            var item = manager.MakeContractGuarantyInstance();
            item.ID = id;
            if (item.FillFromContext())
                FillFromDomainEntity(item);

        }


        public override void FillFromDomainEntity(ContractItemGuaranty entity)
        {
            base.FillFromDomainEntity(entity);
            description = entity.Description;
            // Reads ContractItemInfo.DomainEntity, so both must be non-null on the entity or this
            // line throws; the lookup pairs the key with the item title.
            contractItem = new LookupValue() { id = entity.ContractItemID, title = entity.ContractItemInfo.DomainEntity.ItemTitle };
            startDate = entity.StartDate;
            endDate = entity.EndDate;
            guarantyType = entity.GuarantyType;
            isAPG = entity.IsAPG;
            isPG = entity.IsPG;
        }

        public ContractItemGuaranty MakeFilledDomainEntity()
        {
            var manager = new ContractManager();
            var item = manager.MakeContractGuarantyInstance();
            item.ID = id;
            item.FillFromContext();

            // contractItem must be set on the posted model, or this line throws.
            item.ContractItemID       = contractItem.id;
            item.Description          = description;
            // The conditional keeps null dates null and only reads Value when present; a UTC or
            // unspecified value is shifted to server local time, while a Local value comes back
            // unchanged.
            item.StartDate            = startDate == null ? startDate : startDate.Value.ToLocalTime();
            item.EndDate              = endDate == null ? endDate : endDate.Value.ToLocalTime();
            item.GuarantyType         = guarantyType;
            item.IsAPG                = isAPG;
            item.IsPG                 = isPG;

            return item;

        }


        /// <summary>
        /// Only the id matters here: the entity is loaded as stored and no model field is applied.
        /// </summary>
        public ContractItemGuaranty MakeFillDelete()
        {
            var manager = new ContractManager();
            var item = manager.MakeContractGuarantyInstance();
            item.ID = id;
            item.FillFromContext();
            return item;
        }
    }
}
