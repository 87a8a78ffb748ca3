/*
 * Builds a read-only summary of a project for the API from a Project entity. It copies names,
 * status flags, the Guid project id, transmittal and revision settings, and an optional P3 lookup.
 * The only constructor takes an entity, and there are no write-back methods.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using System;

namespace Cyrovio.Api.Baseinfo.Models
{
    public class ProjectSummaryModel : BaseModel<Project>
    {
        public ProjectSummaryModel(Project p) : base()
        {
            FillFromDomainEntity(p);
        }

        public string projectName { get; set; }
        public LookupValue projectP3 { get; set; }
        public bool isActive { get; set; }
        public bool isFeasibility { get; set; }
        public bool inPMISSystem { get; set; }
        public bool isTender { get; set; }
        public Guid projectId { get; set; }
        public string transmittalName { get; set; }
        public string revisionPrefix { get; set; }

        /// <summary>
        /// The body is empty, so filling by id alone leaves every field as it is.
        /// </summary>
        public override void FillFromDomainEntity()
        {

        }

        /// <summary>
        /// The base call runs before the project fields are copied. projectP3 carries only an id,
        /// with no title.
        /// </summary>
        public override void FillFromDomainEntity(Project entity)
        {
            base.FillFromDomainEntity(entity);
            this.projectName = entity.ProjectName;
            this.isFeasibility = entity.IsFeasibility;
            this.isTender = entity.IsTender;
            this.isActive = entity.IsActive;
            this.transmittalName = entity.TransmittalName;
            this.revisionPrefix = entity.RevisionPrefix;
            this.projectId = entity.ProjectID;
            // A project without a P3 id has no projectP3.
            this.projectP3 = entity.ProjectP3ID.HasValue ? new LookupValue() { id = entity.ProjectP3ID.Value } : null;
            this.inPMISSystem = entity.InPMISSystem;
        }
    }
}
