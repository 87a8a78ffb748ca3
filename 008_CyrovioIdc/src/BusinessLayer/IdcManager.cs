namespace Cyrovio.Idc.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Idc.DataAccessLayer;

    /// <summary>
    /// Inter-discipline checks: the inbox of the disciplines, the checks of a project or of an
    /// entity, and the distribution proposed for a document.
    /// </summary>
    public class IdcManager : BaseManager<ROSEDBIdcEntities>
    {
        public IdcManager()
            : base(new ROSEDBIdcEntities())
        { }

        public IDC MakeIDCInstance()
        {
            return IDC.Make(Context);
        }

        /// <summary>
        /// The distributions of a check, by ID; empty when there is no such check.
        /// </summary>
        public List<IDCDistribution> GetIdcDistributions(int idcId)
        {
            TIDC idc = Context.TIDCs.Find(idcId);
            if (idc == null)
                return new List<IDCDistribution>();
            return idc.TIDCDistributions.OrderBy(d => d.ID).Select(d => IDCDistribution.Make(Context, idc, d)).ToList();
        }

        /// <summary>
        /// Inbox of the given disciplines: the Initiated checks of the project (and of the entity
        /// type when given) in which one of them still owes a reply, and the Finshed checks that
        /// one of them started and must close. Newest first; no disciplines, no checks.
        /// </summary>
        public List<IDC> GetIDCCartable(Guid projectId, List<int> disciplineIds, int? entityType = null)
        {
            if (disciplineIds.Count == 0)
                return new List<IDC>();
            byte initiated = (byte)IDCStatus.Initiated;
            byte finished = (byte)IDCStatus.Finshed;
            var query = Context.TIDCs.Where(x => x.ProjectID == projectId);
            if (entityType.HasValue)
            {
                byte type = (byte)entityType.Value;
                query = query.Where(x => x.EntityType == type);
            }
            return query.Where(x => (x.Status == initiated && x.TIDCDistributions.Any(d => disciplineIds.Contains(d.DesciplineID) && !d.IsCompleted))
                    || (x.Status == finished && disciplineIds.Contains(x.DesciplineID)))
                .OrderByDescending(x => x.ID).ToList()
                .Select(x => IDC.Make(Context, x)).ToList();
        }

        /// <summary>
        /// Checks of the project's vendor offers (requisition vendor flows).
        /// </summary>
        public List<IDC> GetVendorOfferIDC(Guid projectId, List<int> disciplineIds)
        {
            return GetIDCByType(projectId, disciplineIds, EntityType.MRP);
        }

        /// <summary>
        /// Checks of the project and type that the given disciplines started or review; every
        /// check of the type when the list is empty. Newest first.
        /// </summary>
        public List<IDC> GetIDCByType(Guid projectId, List<int> disciplineIds, EntityType type)
        {
            byte entityType = (byte)type;
            bool all = disciplineIds.Count == 0;
            return Context.TIDCs.Where(x => x.ProjectID == projectId && x.EntityType == entityType
                    && (all || disciplineIds.Contains(x.DesciplineID) || x.TIDCDistributions.Any(d => disciplineIds.Contains(d.DesciplineID))))
                .OrderByDescending(x => x.ID).ToList()
                .Select(x => IDC.Make(Context, x)).ToList();
        }

        /// <summary>
        /// The newest check of the entity, or null.
        /// </summary>
        public IDC GetEntityIdc(int entityId, int entityType)
        {
            byte type = (byte)entityType;
            TIDC idc = Context.TIDCs.Where(x => x.EntityID == entityId && x.EntityType == type)
                .OrderByDescending(x => x.ID).FirstOrDefault();
            return IDC.Make(Context, idc);
        }

        /// <summary>
        /// Distribution proposed for a new check of a document: discipline → response status of
        /// the newest planned-task check whose task has this document number; empty when none.
        /// </summary>
        public Dictionary<int, int> GetAutoIdc(string docNo)
        {
            var result = new Dictionary<int, int>();
            // Planned tasks (TaskType 2) belong to the Task module.
            List<int> taskIds = new Cyrovio.Task.DataAccessLayer.ROSEDBTaskEntities().TTasks
                .Where(t => t.TaskType == 2 && t.Subject == docNo).Select(t => t.ID).ToList();
            if (taskIds.Count == 0)
                return result;
            byte type = (byte)EntityType.PlannedTask;
            TIDC idc = Context.TIDCs.Where(x => x.EntityType == type && taskIds.Contains(x.EntityID))
                .OrderByDescending(x => x.ID).FirstOrDefault();
            if (idc == null)
                return result;
            foreach (TIDCDistribution distribution in idc.TIDCDistributions.OrderBy(d => d.ID))
            {
                if (!result.ContainsKey(distribution.DesciplineID))
                    result.Add(distribution.DesciplineID, distribution.ResponseStatus);
            }
            return result;
        }
    }
}
