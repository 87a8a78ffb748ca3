/*
 * Builds a compact transmittal summary from a business-layer transmittal, either from a supplied
 * instance or by loading one through DocumentManager with this model's id. Unlike
 * TransmittalModel, it carries no document list, and its customer lookup holds only id and title.
 */
using BL = Cyrovio.Task.BusinessLayer;
using TaskData = Cyrovio.Task.DataAccessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Task.BusinessLayer;


namespace Cyrovio.Api.Task.Models
{
    public class SummaryTransmittalModel : BaseModel<BL.Transmittal>
    {

        public SummaryTransmittalModel()
        {

        }

        public SummaryTransmittalModel(BL.Transmittal c)
        {

            FillFromDomainEntity(c);
        }

        public LookupGuidValue customer { get; set; }

        public System.Guid projectId { get; set; }

        public string transmittalNo { get; set; }

        public int transmittalType { get; set; }

        public bool hasDocument { get; set; }

        public System.DateTime transmittalDate { get; set; }


        public bool? isArchived { get; set; }
        public int? copiedTransmittalId { get; set; }
        
        /// <summary>
        /// id must be set first. If FillFromContext returns false, nothing is copied and the model
        /// stays as it was.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            BL.DocumentManager mgr = new BL.DocumentManager();

            BL.Transmittal d = mgr.MakeTransmittalInstance();

            d.ID = this.id;

            if (d.FillFromContext())
                FillFromDomainEntity(d);
        }

        public override void FillFromDomainEntity(BL.Transmittal entity)
        {
            base.FillFromDomainEntity(entity);


            customer = new LookupGuidValue()
            {
                id = entity.CustomerID,
                title = entity.CustomerTitle
            };


            projectId = entity.ProjectID;
            transmittalNo = entity.TransmittalNo;
            transmittalType = (int)entity.TransmittalType;
            // The date is copied whole, time included; nothing here truncates it.
            transmittalDate = entity.TransmittalDate;
            // description is an inherited member of the base model, not one declared in this
            // class.
            description = entity.Description;
            hasDocument = entity.HasDocument;
            isArchived = entity.IsArchived;
            copiedTransmittalId = entity.CopiedTransmittalID;
        }


    }
}
