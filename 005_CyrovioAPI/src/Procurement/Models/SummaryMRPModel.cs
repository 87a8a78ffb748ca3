/*
 * Gives a read-only summary of an MRP for listings. It can be filled from an MRP entity or loaded
 * by id, but offers no way back to the entity.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Models
{
    public class SummaryMRPModel : BaseModel<MRP>
    {
        public SummaryMRPModel()
        {
        }

        public SummaryMRPModel(MRP m)
        {
            FillFromDomainEntity(m);
        }

        public string mrpNo { get; set; }
        public System.Guid projectId { get; set; }
        public int mrDocumentId { get; set; }
        public int disciplineId { get; set; }
        public string disciplineTitle { get; set; }

        public override void FillFromDomainEntity()
        {
            var pm = new ProcurementManager();
            var fr = pm.MakeMRPInstance();
            fr.ID = id;
            // If loading by id fails, the model is left unchanged.
            if (fr.FillFromContext())
                FillFromDomainEntity(fr);
        }

        public override void FillFromDomainEntity(MRP entity)
        {
            base.FillFromDomainEntity(entity);

            // description and title are set here after the base fill, so these entity values are
            // the ones kept.
            description = entity.Description;
            mrpNo = entity.MRPNo;
            title = entity.Title;
            mrDocumentId = entity.MRDocumentID;
            projectId = entity.ProjectID;
            disciplineId = entity.DisciplineID;
            disciplineTitle = entity.DesciplineName;
        }
    }
}
