/*
 * Projects a vendor transmittal document into a smaller API model that holds only its descriptive
 * fields. Either constructor route ends in FillFromDomainEntity(entity), directly or after loading
 * the entity by the inherited id. Unlike VDRApprovalModel, it loads no approval steps and no
 * attachments.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Contract.BusinessLayer;
using System;

namespace Cyrovio.Api.Contract.Models
{
    public class VDRSummaryModel : Api.Common.Models.BaseModel<Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument>
    {
        public VDRSummaryModel()
        {

        }

        public VDRSummaryModel(Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument c)
        {
            FillFromDomainEntity(c);
        }
        public LookupValue vpis { get; set; }
        public string discipline { get; set; }
        public string vendor { get; set; }
        public string revision { get; set; }
        public int? currentState { get; set; }
        public string purposeOfIssue { get; set; }
        public DateTime? deadline { get; set; }

        /// <summary>
        /// Loads by the inherited id; if FillFromContext returns false, the model keeps its current
        /// values.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var manager = new ContractManager();
            Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument entity = manager.MakeTransmittalDocumentInstance();

            entity.ID = id;
            if (entity.FillFromContext())
                FillFromDomainEntity(entity);

        }

        public override void FillFromDomainEntity(Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument entity)
        {
            VendorDocumentManager manager = new VendorDocumentManager();
            base.FillFromDomainEntity(entity);

            // Unlike VDRApprovalModel, vpis.name here carries the VPIS description; discipline ID
            // and project ID are not copied.
            vpis = new LookupValue
            {
                id = entity.VPISID,
                title = entity.VPISInfo.DomainEntity.DocumentNo,
                name = entity.VPISInfo.DomainEntity.Description
            };
            discipline = entity.VPISInfo.DomainEntity.DesciplineName;
            vendor = entity.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.VendorTitle;
            revision = entity.Revision;
            purposeOfIssue = entity.PurposeOfIssue;
            currentState = entity.CurrentState;
            deadline = entity.Deadline;


        }
    }
}
