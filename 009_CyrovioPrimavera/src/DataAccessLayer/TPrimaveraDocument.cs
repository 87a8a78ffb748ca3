namespace Cyrovio.Primavera.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A Primavera document of a P6 project (ProjectID = proj_id), with the weights and class this
    /// program keeps for it.
    /// </summary>
    public class TPrimaveraDocument : IEntity
    {
        public int ID { get; set; }
        public Nullable<int> ProjectID { get; set; }
        public string DocumentNo { get; set; }
        public Nullable<double> Weight { get; set; }
        public Nullable<double> SubcontractorWeight { get; set; }
        public string Class { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
