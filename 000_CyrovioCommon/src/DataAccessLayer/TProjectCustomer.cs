namespace Cyrovio.Common.DataAccessLayer
{
    using System;

    /// <summary>
    /// Links a project to a customer by their Guids.
    /// </summary>
    public class TProjectCustomer : IEntity
    {
        public int ID { get; set; }
        public Guid ProjectID { get; set; }
        public Guid CustomerID { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
