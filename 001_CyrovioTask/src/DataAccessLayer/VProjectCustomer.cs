/*
 * Flat row that pairs a project with a customer, giving its name, contact and byte CustomerType.
 * It has no id property of its own.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    
    public class VProjectCustomer
    {
        public System.Guid CustomerID { get; set; }
        public string Name { get; set; }
        public System.Guid ProjectID { get; set; }
        public byte CustomerType { get; set; }
        public string ContactName { get; set; }
    }
}
