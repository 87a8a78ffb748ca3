/*
 * Wraps a TPrimaveraDocument row: the weights and class can be edited, while the number and
 * project stay read-only, and the project title is looked up in the same context. One Make
 * overload creates a blank document, the other wraps an existing row.
 */
namespace Cyrovio.Primavera.BusinessLayer
{
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Primavera.DataAccessLayer;

    /// <summary>
    /// A Primavera document with the weights and class kept for progress.
    /// </summary>
    public class PrimaveraDocument : DomainEntity<ROSEDBPrimaveraEntities, TPrimaveraDocument>
    {
        /// <summary>
        /// A null entity is replaced by a new TPrimaveraDocument, so the wrapper always has a row
        /// to read and write.
        /// </summary>
        public PrimaveraDocument(ROSEDBPrimaveraEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TPrimaveraDocument(), entityPropName) { }

        internal static PrimaveraDocument Make(ROSEDBPrimaveraEntities context)
        {
            return new PrimaveraDocument(context, null);
        }

        internal static PrimaveraDocument Make(ROSEDBPrimaveraEntities context, IEntity entity, string entityProp = null)
        {
            // Unlike the blank overload, a null row gives null here, so a missing row stays
            // missing for callers instead of becoming an empty document.
            if (entity == null) return null;
            PrimaveraDocument item = new PrimaveraDocument(context, entity, entityProp);
            // Checked again after construction; a null Entity also yields null.
            if (item.Entity == null) return null;
            return item;
        }

        public string DocumentNo { get { return Entity.DocumentNo; } }

        public double? Weight { get { return Entity.Weight; } set { Entity.Weight = value; } }

        public double? SubcontractorWeight { get { return Entity.SubcontractorWeight; } set { Entity.SubcontractorWeight = value; } }

        public string Class { get { return Entity.Class; } set { Entity.Class = value; } }

        public int? ProjectID { get { return Entity.ProjectID; } }

        public string ProjectTitle
        {
            get
            {
                // Each read runs Find by key, which first looks in the context's tracked entities;
                // with no ProjectID or no matching project the title is null.
                var project = Entity.ProjectID.HasValue ? Context.VPrimaveraProjects.Find(Entity.ProjectID.Value) : null;
                return project == null ? null : project.Title;
            }
        }
    }
}
