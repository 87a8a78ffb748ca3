/*
 * Gives a lighter, read-only view of a vendor correspondence flow for listings. It copies the
 * flow's own fields and its MRP's id, number, title and discipline. Unlike MRPVendorFlowModel, it
 * loads no approval history or attachments, and it has no way back to the entity.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Models
{
    public class SummaryVendorFlowModel : BaseModel<MRPVendorFlow>
    {
        public SummaryVendorFlowModel()
        {
        }

        public SummaryVendorFlowModel(MRPVendorFlow m)
        {
            FillFromDomainEntity(m);
        }

        public string letterNo { get; set; }
        public string subject { get; set; }
        public int? parentId { get; set; }
        public int mrpId { get; set; }
        public string mrpNo { get; set; }
        public string mrpTitle { get; set; }
        public string discipline { get; set; }
        public LookupValue vendor { get; set; }
        public System.DateTime? letterDate { get; set; }
        public System.DateTime? deadline { get; set; }
        public bool direction { get; set; }
        public int correspondenceType { get; set; }
        public int vendorFlowStatus { get; set; }
        public int currentState { get; set; }

        public override void FillFromDomainEntity()
        {
            var pm = new ProcurementManager();
            var fr = pm.MakeMRPVendorFlowInstance();
            fr.ID = id;
            if (fr.FillFromContext())
                FillFromDomainEntity(fr);
        }

        public override void FillFromDomainEntity(MRPVendorFlow entity)
        {
            base.FillFromDomainEntity(entity);
            subject = entity.Subject;
            letterNo = entity.LetterNo;
            letterDate = entity.LetterDate;
            parentId = entity.ParentID;
            description = entity.Description;
            // vendor.id is the MRP-vendor link id (MRPVendorID), while title is the vendor's name.
            vendor = new LookupValue
            {
                title = entity.VendorInfo.DomainEntity.Name,
                id = entity.MRPVendorID
            };
            // MRPInfo.ID is nullable, and reading Value throws InvalidOperationException when it
            // holds no value, so the flow's MRP reference must be set.
            mrpId = entity.MRPInfo.ID.Value;
            discipline = entity.MRPInfo.DomainEntity.DesciplineName;
            mrpTitle = entity.MRPInfo.DomainEntity.Title;
            mrpNo = entity.MRPInfo.DomainEntity.MRPNo;
            // Enum values are exposed to the client as ints.
            vendorFlowStatus = (int)entity.VendorFlowStatus;
            direction = entity.Direction;
            correspondenceType = (int)entity.CorrespondenceType;
            currentState = (int)entity.CurrentState;
            deadline = entity.DeadLine;
        }
    }
}
