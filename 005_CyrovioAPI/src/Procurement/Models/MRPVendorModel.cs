/*
 * Maps the link between an MRP and a vendor to and from its API form. FillFromDomainEntity copies
 * the id, MRP, vendor, description and MRP version. MakeFilledDomainEntity reloads the stored link
 * by id and writes those fields back.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;

namespace Cyrovio.Api.Procurement.Models
{
    public class MRPVendorModel : BaseModel<MRPVendor>
    {
        public MRPVendorModel()
        {
        }

        public MRPVendorModel(MRPVendor v)
        {
            FillFromDomainEntity(v);
        }

        public int mrpId { get; set; }
        public string mrpVersion { get; set; }

        public LookupValue vendor { get; set; }

        public override void FillFromDomainEntity()
        {
            var pm = new ProcurementManager();
            var fr = pm.MakeMRPVendorInstance();
            fr.ID = id;
            if (fr.FillFromContext())
                FillFromDomainEntity(fr);
        }

        /// <summary>
        /// Sets id itself instead of calling the base fill, so other base fields are not filled
        /// here. Unlike the flow models, vendor.id here is VendorID.
        /// </summary>
        public override void FillFromDomainEntity(MRPVendor entity)
        {
            id = entity.ID;
            mrpId = entity.MRPID;
            vendor = new LookupValue() { id = entity.VendorID, title = entity.VendorInfo.DomainEntity.Name };
            description = entity.Description;
            mrpVersion = entity.MRPVersion;
        }

        public MRPVendor MakeFilledDomainEntity()
        {
            var pm = new ProcurementManager();
            var si = pm.MakeMRPVendorInstance();
            si.ID = id;
            si.FillFromContext();

            si.MRPVersion = mrpVersion;
            si.Description = description;
            // vendor must be non-null, since its id is read unconditionally.
            si.VendorID = vendor.id;
            si.MRPID = mrpId;

            return si;
        }
    }
}
