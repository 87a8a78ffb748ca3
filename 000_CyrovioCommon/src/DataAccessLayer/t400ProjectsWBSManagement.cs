/*
 * Project row with status flags, transmittal and revision naming, a storage path, report logos and
 * titles, and an optional ProjectP3ID. ID is the integer key IEntity gives, and ProjectID is the
 * Guid that other rows use.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;

    /// <summary>
    /// A project: ID is its pmProjectId, ProjectID the Guid the other tables link to.
    /// </summary>
    public class t400ProjectsWBSManagement : IEntity
    {
        public int ID { get; set; }
        /// <summary>
        /// Contract.ProjectID is filled on save with a Guid read from the MRP vendor view.
        /// </summary>
        public Guid ProjectID { get; set; }
        public string ProjectName { get; set; }
        public bool IsActive { get; set; }
        public bool IsTender { get; set; }
        public bool IsFeasibility { get; set; }
        public bool InPMISSystem { get; set; }
        public string TransmittalName { get; set; }
        public string RevisionPrefix { get; set; }
        public string DataCenterPath { get; set; }
        public string SenederLogo { get; set; }
        public string RecieverLogo { get; set; }
        public string ReportProjectTitle { get; set; }
        public string ReportContractNo { get; set; }
        public Nullable<int> ProjectP3ID { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
