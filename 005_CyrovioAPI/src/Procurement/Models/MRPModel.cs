/*
 * Maps an MRP header (number, title, planned inquiry, TBE and CBE dates, project, discipline,
 * status) between the procurement business layer and an API model. Filling from an entity also
 * builds item lookups from the MRP's items and a vendor list fetched by the MRP's ID through a new
 * ProcurementManager. MakeFilledDomainEntity starts from the stored record for the model's id and
 * copies back the header fields only, so items and vendors are never written from this model.
 * MakeFillDelete returns the stored record for the id unchanged.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Cyrovio.Api.Procurement.Models
{
    public class MRPModel : BaseModel<MRP>
    {
        /// <summary>
        /// Empty lists so a model built without an entity has no null items or vendors.
        /// </summary>
        public MRPModel()
        {
            items = new List<LookupValue>();
            vendors = new List<MRPVendorModel>();
        }

        public MRPModel(MRP m)
        {
            FillFromDomainEntity(m);
        }
        public string mrpNo { get; set; }
        public DateTime? planCBEDate { get; set; }
        public DateTime? planInquiryEnd { get; set; }
        public DateTime? planInquiryStart { get; set; }
        public DateTime? planTBEDate { get; set; }
        public Guid projectId { get; set; }
        public int statusType { get; set; }
        public int mrDocumentId { get; set; }
        public int disciplineId { get; set; }
        public string disciplineTitle { get; set; }
        public string wbsmrNo { get; set; }
        public List<LookupValue> items { get; set; }
        public List<MRPVendorModel> vendors { get; set; }


        public override void FillFromDomainEntity()
        {

            ProcurementManager mgrProcurement = new ProcurementManager();

            MRP mrp = mgrProcurement.MakeMRPInstance(); mrp.ID = this.id;

            if (mrp.FillFromContext())
                FillFromDomainEntity(mrp);
        }


        public override void FillFromDomainEntity(MRP entity)
        {
            // The assignments below run after the base fill, so for any field both set, the value
            // taken here from the entity is the one kept.
            base.FillFromDomainEntity(entity);

            this.description = entity.Description;
            this.creationDate = entity.CreationDate;
            this.mrpNo = entity.MRPNo;
            this.title = entity.Title;
            this.wbsmrNo = entity.WBSMRNo;
            this.mrDocumentId = entity.MRDocumentID;
            this.planCBEDate = entity.PlanCBEDate;
            this.planInquiryEnd = entity.PlanInquiryEnd;
            this.planInquiryStart = entity.PlanInquiryStart;
            this.planTBEDate = entity.PlanTBEDate;
            this.projectId = entity.ProjectID;
            this.disciplineId = entity.DisciplineID;
            this.disciplineTitle = entity.DesciplineName;
            // The status enum is held as its integer value; MakeFilledDomainEntity casts it back
            // to StatusType.
            this.statusType = (int)entity.StatusType;
            // Only item id and title are kept per item; each title is read through
            // ItemInfo.DomainEntity, so every item's info must be present.
            this.items = entity.MRPItems.Select(a => new LookupValue()
            {
                id = a.ItemID,
                title = a.ItemInfo.DomainEntity.Title
            }).ToList();
            // Vendors come from a separate query by the MRP's ID, not from a collection on the
            // entity.
            this.vendors = new ProcurementManager().GetMRPVendors(entity.ID).Select(a => new MRPVendorModel(a)).ToList();
        }

        public MRP MakeFilledDomainEntity()
        {
            ProcurementManager mgrmrp = new ProcurementManager();
            MRP mrp = mgrmrp.MakeMRPInstance();
            mrp.ID = id;
            // Loading the stored record first keeps values for fields this method does not set,
            // such as the creation date.
            mrp.FillFromContext();
            mrp.Description = this.description;
            mrp.Title = this.title;
            mrp.MRPNo = this.mrpNo;
            mrp.WBSMRNo = this.wbsmrNo;
            // Each planned date goes through ToLocalTime: a UTC value is shifted to the server's
            // time zone, an Unspecified one is treated as UTC, a Local one is kept and null stays
            // null; for example 10:00 UTC becomes 13:30 on a server at UTC+3:30.
            mrp.PlanCBEDate = planCBEDate == null ? (DateTime?)null : planCBEDate.Value.ToLocalTime();
            mrp.PlanInquiryEnd = planInquiryEnd == null ? (DateTime?)null : planInquiryEnd.Value.ToLocalTime();
            mrp.PlanInquiryStart = planInquiryStart == null ? (DateTime?)null : planInquiryStart.Value.ToLocalTime();
            mrp.PlanTBEDate = planTBEDate == null ? (DateTime?)null : planTBEDate.Value.ToLocalTime();
            mrp.ProjectID = this.projectId;
            mrp.MRDocumentID = this.mrDocumentId;

            mrp.DisciplineID = this.disciplineId;
            mrp.DesciplineName = this.disciplineTitle;
            mrp.StatusType = (Cyrovio.Common.BusinessLayer.Enums.StatusType)this.statusType;
            return mrp;
        }

        public MRP MakeFillDelete()
        {
            ProcurementManager mgrmrp = new ProcurementManager();
            MRP mrp = mgrmrp.MakeMRPInstance();
            mrp.ID = id;
            mrp.FillFromContext();

            return mrp;
        }
    }
}
