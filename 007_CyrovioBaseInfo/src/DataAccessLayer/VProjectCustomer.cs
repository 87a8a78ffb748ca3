namespace Cyrovio.BaseInfo.DataAccessLayer
{
    using System;

    /// <summary>
    /// A customer linked to a project (view).
    /// </summary>
    public class VProjectCustomer
    {
        public Guid CustomerID { get; set; }
        public string Name { get; set; }
        public Guid ProjectID { get; set; }
        public byte CustomerType { get; set; }
        public string ContactName { get; set; }
    }
}
