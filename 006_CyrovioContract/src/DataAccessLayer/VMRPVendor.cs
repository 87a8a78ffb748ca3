namespace Cyrovio.Contract.DataAccessLayer
{
    using System;

    /// <summary>
    /// An MRP vendor with its MRP and vendor name (view over the procurement tables).
    /// </summary>
    public class VMRPVendor
    {
        public int ID { get; set; }
        public int MRPID { get; set; }
        public string MRPNo { get; set; }
        public Guid ProjectID { get; set; }
        public int DeciplineID { get; set; }
        public string DesciplineName { get; set; }
        public int VendorID { get; set; }
        public string VendorName { get; set; }
    }
}
