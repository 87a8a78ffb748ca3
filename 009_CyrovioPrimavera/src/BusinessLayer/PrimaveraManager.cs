namespace Cyrovio.Primavera.BusinessLayer
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Primavera.DataAccessLayer;

    /// <summary>
    /// The Primavera documents of a project and their weights.
    /// </summary>
    public class PrimaveraManager : BaseManager<ROSEDBPrimaveraEntities>
    {
        public PrimaveraManager()
            : base(new ROSEDBPrimaveraEntities())
        { }

        public PrimaveraDocument MakeDocumentInstance()
        {
            return PrimaveraDocument.Make(Context);
        }

        /// <summary>
        /// The documents of a Primavera project (proj_id), by document number.
        /// </summary>
        public List<PrimaveraDocument> GetDocuments(int projectP3Id)
        {
            return Context.TPrimaveraDocuments.Where(d => d.ProjectID == projectP3Id).OrderBy(d => d.DocumentNo).ToList()
                .Select(d => PrimaveraDocument.Make(Context, d)).ToList();
        }
    }
}
