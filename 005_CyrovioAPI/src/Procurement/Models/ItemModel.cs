/*
 * Converts between the ProcurementItem domain entity and its API shape with code, unit of measure
 * and discipline lookups. Reading loads by id and copies fields. Saving loads the stored item by
 * id and overwrites the editable fields. Delete loads by id only. CheckDuplicatedItem queries the
 * context for new items.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;
using Cyrovio.Procurement.DataAccessLayer;

namespace Cyrovio.Api.Procurement.Models
{
    public class ItemModel : BaseModel<ProcurementItem>
    {
        public ItemModel() { }

        public ItemModel(ProcurementItem pi) {
            this.FillFromDomainEntity(pi);
        }

        /// <summary>
        /// If FillFromContext fails, nothing is copied.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            ProcurementManager jpm = new ProcurementManager();
            ProcurementItem item = jpm.MakeItemInstance();
            item.ID = id;

            if (item.FillFromContext())
                FillFromDomainEntity(item);
        }

        public LookupValue unitOfMeasure { get; set; }

        public LookupValue decipline { get; set; }

        public string code { get; set; }

        public override void FillFromDomainEntity(ProcurementItem entity)
        {
            base.FillFromDomainEntity(entity);
            this.title = entity.Title;
            this.description = entity.Description;
            this.code = entity.Code;

            // Without a unit the lookup has id 0 and no title; otherwise the title comes through
            // UnitOfMeasureInfo.DomainEntity.
            unitOfMeasure = !entity.UnitOfMeasureID.HasValue ? new LookupValue() { id = 0 } : new LookupValue()
            {
                id = entity.UnitOfMeasureID.Value,
                title = entity.UnitOfMeasureInfo.DomainEntity.Title
            };

            decipline = new LookupValue() { id = entity.DeciplineID, title = entity.DesciplineName };
        }

        public ProcurementItem MakeFilledDomainEntity()
        {
            ProcurementManager jpm = new ProcurementManager();
            ProcurementItem pi = jpm.MakeItemInstance();
            pi.ID = this.id;
            pi.FillFromContext();
            pi.Title = this.title;
            pi.Description = this.description;
            // A unit id of 0 or a missing unit is stored as null, matching the id 0 produced on
            // read.
            pi.UnitOfMeasureID = (unitOfMeasure != null && unitOfMeasure.id > 0) ? unitOfMeasure.id : (int?)null;
            // A missing discipline gives DeciplineID 0 and a null name.
            pi.DeciplineID = decipline == null ? 0 : decipline.id;
            pi.DesciplineName = decipline == null ? null : decipline.title;
            pi.Code = this.code;
            return pi;
        }

        /// <summary>
        /// Only the ID is needed to locate the record for removal, so no other field is copied.
        /// </summary>
        public ProcurementItem MakeFillDelete()
        {
            ProcurementManager jpm = new ProcurementManager();
            ProcurementItem pi = jpm.MakeItemInstance();
            pi.ID = this.id;
            pi.FillFromContext();
            return pi;
        }

        /// <summary>
        /// For a new item (id 0), Description is set and the method returns true when
        /// FillFromContext succeeds; any other id returns false without a lookup.
        /// </summary>
        public bool CheckDuplicatedItem()
        {
            ProcurementManager jpm = new ProcurementManager();
            ProcurementItem pi = jpm.MakeItemInstance();
            pi.ID = id;
            pi.Description = this.description;
            if (this.id == 0)
                if (pi.FillFromContext()) return true;

            return false;
        }

    }
}
