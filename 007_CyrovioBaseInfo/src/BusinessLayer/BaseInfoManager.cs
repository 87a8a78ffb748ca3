namespace Cyrovio.BaseInfo.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.BaseInfo.DataAccessLayer;
    using Cyrovio.Common.BusinessLayer;

    /// <summary>
    /// PCT levels and the look-ups of their form.
    /// </summary>
    public class BaseInfoManager : BaseManager<ROSEDBBaseInfoEntities>
    {
        public BaseInfoManager()
            : base(new ROSEDBBaseInfoEntities())
        { }

        public PCTLevel MakePCTLevelInstance()
        {
            return PCTLevel.Make(Context);
        }

        public List<PCTLevel> GetPCTLevels()
        {
            return Context.TPCTLevels.OrderByDescending(l => l.ID).ToList().Select(l => PCTLevel.Make(Context, l)).ToList();
        }

        /// <summary>
        /// Every customer linked to the project, whatever its type.
        /// </summary>
        public List<LookupEntity> GetProjectCustommers(Guid projectId)
        {
            return Context.VProjectCustomers.Where(c => c.ProjectID == projectId).ToList()
                .GroupBy(c => c.CustomerID)
                .Select(g => new LookupEntity { GUID = g.Key, Title = g.First().Name }).ToList();
        }

        /// <summary>
        /// Purposes of issue (type 1) or document statuses (type 2).
        /// </summary>
        public List<LookupEntity> GetPurposeOfIssues(int type)
        {
            return Context.TPurposeOfIssues.Where(p => p.Type == type).OrderBy(p => p.ID).ToList()
                .Select(p => new LookupEntity { ID = p.ID, Title = p.Title }).ToList();
        }

        /// <summary>
        /// Primavera document categories.
        /// </summary>
        public List<LookupEntity> GetDocumentTypes()
        {
            return Context.VDocumentCategories.OrderBy(c => c.Title).ToList()
                .Select(c => new LookupEntity { ID = c.ID, Title = c.Title }).ToList();
        }
    }
}
