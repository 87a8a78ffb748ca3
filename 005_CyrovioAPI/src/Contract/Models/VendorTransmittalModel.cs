/*
 * Converts a vendor transmittal between the API model and the VendorTransmittal entity, following
 * the same load-by-id pattern as the other contract models. On read the vendor is taken from the
 * linked contract, and the type enum is flattened to an int. HasDocument is copied out only.
 * MakeFilledDomainEntity writes back the editable fields after FillFromContext, and MakeFillDelete
 * only calls FillFromContext for the id.
 */
using System;
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.Contract.BusinessLayer;

namespace Cyrovio.Api.Contract.Models
{
    public class VendorTransmittalModel : BaseModel<VendorTransmittal>
    {
        public VendorTransmittalModel()
        {
        }

        public VendorTransmittalModel(VendorTransmittal c)
        {
            FillFromDomainEntity(c);
        }

		public int contractId { get; set; }
		
        public string transmittalNo { get; set; }
        public string vendor { get; set; }
        public int transmittalType { get; set; }
        public bool hasDocument { get; set; }

        public DateTime transmittalDate { get; set; }

        public Guid projectId { get; set; }


        public override void FillFromDomainEntity()
        {
            var _cm = new ContractManager();
            var c = _cm.MakeTransmittalInstance();
            c.ID = id;
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }

        public override void FillFromDomainEntity(VendorTransmittal entity)
        {
            base.FillFromDomainEntity(entity);
            contractId = entity.ContractID;
            transmittalNo = entity.TransmittalNo;
            transmittalType = (int) entity.TransmittalType;
            transmittalDate = entity.TransmittalDate;
            // ContractInfo and its DomainEntity are dereferenced unchecked, so the contract must
            // resolve for every transmittal read.
            vendor = entity.ContractInfo.DomainEntity.VendorTitle;
            description = entity.Description;
            projectId=entity.ProjectID;
            // hasDocument is output only; MakeFilledDomainEntity never copies it back, and the
            // same holds for vendor.
            hasDocument = entity.HasDocument;
        }


        public VendorTransmittal MakeFilledDomainEntity()
        {
            
            var _cm = new ContractManager();
            var c = _cm.MakeTransmittalInstance();
            c.ID = id;
            // The result is ignored, so an unmatched id still yields an entity with that ID and
            // the model's fields.
            c.FillFromContext();
            
			c.ContractID=contractId;
            c.Description = description;
            // The date is not nullable, so ToLocalTime always runs; an unspecified-kind value is
            // treated as UTC and shifted to server local time.
            c.TransmittalDate = transmittalDate.ToLocalTime();
            c.TransmittalNo = transmittalNo;
            c.ProjectID = projectId;
            
            // Any int is accepted by the enum cast, including numbers with no
            // VendorTransmittalType member.
            c.TransmittalType = (Cyrovio.Common.BusinessLayer.Enums.VendorTransmittalType)transmittalType;
            return c;
        }


        public VendorTransmittal MakeFillDelete()
		{
            
            var _cm = new ContractManager();
            var c = _cm.MakeTransmittalInstance();
            c.ID = id;
            c.FillFromContext();
            
            return c;
        }
    }
}
