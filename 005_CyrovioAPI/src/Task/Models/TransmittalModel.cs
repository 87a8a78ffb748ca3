/*
 * Holds a full transmittal for the API, documents included, and converts it to and from the
 * business-layer Transmittal. Filling from an entity copies the header, the customer lookup and
 * each document as a TransmittalDocumentModel, which in turn loads that document's attachments.
 * MakeFilledDomainEntity loads the stored transmittal by id and overlays the header fields, while
 * MakeFillDelete only loads it.
 */
using System.Linq;

using BL = Cyrovio.Task.BusinessLayer;
using TaskData = Cyrovio.Task.DataAccessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Task.BusinessLayer;
using System;
using System.Collections.Generic;



namespace Cyrovio.Api.Task.Models
{
    public class TransmittalModel : BaseModel<BL.Transmittal>
    {

        /// <summary>
        /// This constructor leaves transmittalDocuments null; only the entity constructor or a fill
        /// creates the list.
        /// </summary>
        public TransmittalModel()
        {

        }

        public TransmittalModel(BL.Transmittal c)
        {
            transmittalDocuments = new List<TransmittalDocumentModel>(); 
            FillFromDomainEntity(c);
        }

        public LookupGuidValue customer { get; set; }

        public System.Guid projectId { get; set; }

        public string transmittalNo { get; set; }

        public int transmittalType { get; set; }

        public bool hasDocument { get; set; }

        public bool? isArchived { get; set; }
        public int? copiedTransmittalId { get; set; }
        public System.DateTime transmittalDate { get; set; }


        public List<TransmittalDocumentModel> transmittalDocuments { get; set; }



        /// <summary>
        /// id must be set first; when FillFromContext returns false, the model is unchanged.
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
                title = entity.CustomerTitle,
                name = entity.CustomerContactName
            };


            projectId = entity.ProjectID;
            transmittalNo = entity.TransmittalNo;
            transmittalType = (int)entity.TransmittalType;
            transmittalDate = entity.TransmittalDate;
            description = entity.Description;
            hasDocument = entity.HasDocument;
            isArchived = entity.IsArchived;
            copiedTransmittalId = entity.CopiedTransmittalID;

            // Each document model queries its own attached files, so a transmittal with n
            // documents makes n attachment lookups.
            transmittalDocuments = entity.Documents.Select(a => new TransmittalDocumentModel(a)).ToList(); 

        }
        public BL.Transmittal MakeFilledDomainEntity()
        {
            BL.DocumentManager mgr = new BL.DocumentManager();
            BL.Transmittal d = mgr.MakeTransmittalInstance();

            d.ID = this.id;
            d.FillFromContext();


            // customer must be non-null, or this throws NullReferenceException.
            d.CustomerID = customer.id;
            d.ProjectID = projectId;

            d.Description = description;
            // ToLocalTime treats a value of Utc or Unspecified kind as UTC and converts it to
            // server local time; a value of Local kind passes through unchanged.
            d.TransmittalDate = this.transmittalDate.ToLocalTime();
            d.TransmittalNo = transmittalNo;
            d.IsArchived = isArchived;
            d.CopiedTransmittalID = copiedTransmittalId;
            // transmittalType is narrowed to byte before the enum cast, so 2 becomes
            // TransmittalType 2. hasDocument and transmittalDocuments are not written back.
            d.TransmittalType = (TransmittalType)(byte)transmittalType;

            return d;
        }
        public BL.Transmittal MakeFillDelete()
        {
            BL.DocumentManager mgr = new BL.DocumentManager();
            BL.Transmittal d = mgr.MakeTransmittalInstance();
            d.ID = this.id;
            d.FillFromContext();
            return d;
        }

    }
}
