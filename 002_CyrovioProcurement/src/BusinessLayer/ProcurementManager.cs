/*
 * Serves the procurement module's lookups and new-object creation from one Entity Framework
 * context, which the constructor hands to the base manager and which every member reaches as
 * Context. The Make…Instance methods return empty domain wrappers bound to that context. Most
 * queries filter a table or view, usually sort it, run it with ToList, then wrap each row in
 * memory with the matching domain type's Make or a plain lookup object. Optional filters share one
 * pattern: a null value, empty list or empty string switches that filter off rather than matching
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;

namespace Cyrovio.Procurement.BusinessLayer
{
    #region ProcurementManager

    /// <summary>
    /// Business Logic Layer class for procurement module
    /// </summary>
    public class ProcurementManager : BaseManager<ROSEDBProcurementEntities>
    {
        private ROSEDBProcurementEntities ctx = new ROSEDBProcurementEntities();
        public ProcurementManager()
		: base(new ROSEDBProcurementEntities())
        {
        }

        #region Make new instance region
        // インスタンスを作成
        public UnitOfMeasure MakeUnitOfMeasureInstance()
        {
            // Each Make…Instance method below passes the manager's own Context, so new objects
            // share the context used by every query in this class.
            return UnitOfMeasure.Make(this.Context);
        }

        public Vendor MakeVendorInstance()
        {
            return Vendor.Make(this.Context);
        }

        public ProcurementItem MakeItemInstance()
        {
            return ProcurementItem.Make(this.Context);
        }

        public MRP MakeMRPInstance()
        {
            return MRP.Make(this.Context);
        }

        public MRPItem MakeMRPItemInstance()
        {
            return MRPItem.Make(this.Context);
        }

        public MRPVendor MakeMRPVendorInstance()
        {
            return MRPVendor.Make(this.Context);
        }

        public MRPVendorFlow MakeMRPVendorFlowInstance()
        {
            return MRPVendorFlow.Make(this.Context);
        }

        public MRPDocument MakeMRPDocumentInstance()
        {
            return MRPDocument.Make(this.Context);
        }

        public CBE MakeCBEInstance()
        {
            return CBE.Make(this.Context);
        }

        public TBE MakeTBEInstance()
        {
            return TBE.Make(this.Context);
        }

        public OfferApprovalFlow MakeApprovalInstance()
        {
            return OfferApprovalFlow.Make(this.Context);
        }
        #endregion

        public List<OfferApprovalFlow> GetApprovalFlows(int entityId, EntityType type)
        {
            // Matches both the entity ID and the enum cast to byte, the form EntityType is
            // compared in; newest flow (highest ID) comes first, and ToList runs the query so
            // wrapping with Make happens in memory.
            return this.Context.TApprovalFlows
                .Where(m => m.EntityID == entityId && m.EntityType == (byte)type)
                .OrderByDescending(p => p.ID)
                .ToList().Select(a => OfferApprovalFlow.Make(this.Context, a))
                .ToList();
        }
        public List<TApprovalFlow> GetApprovalFlows(EntityType type)
        {
            // Unlike the overload above, returns the raw TApprovalFlow rows, unwrapped and in no
            // set order.
            return this.Context.TApprovalFlows
                .Where(m => m.EntityType == (byte)type)
                .ToList();
        }

        public List<Vendor> GetVendors()
        {
            return this.Context.TVendors
                .OrderByDescending(v => v.ID)
                .ToList().Select(a => Vendor.Make(this.Context, a))
                .ToList();
        }
        public List<Vendor> GetVendors(List<int> ids)
        {
            // An empty ids list returns every vendor; otherwise a vendor is kept if any of its
            // vendor-item links has an ItemId in the list, e.g. ids [3, 7] keeps a vendor that
            // supplies only item 7.
            return this.Context.TVendors.Where(v => ids.Count == 0 || v.TVendorItems.Any(it => ids.Contains(it.ItemId))).OrderByDescending(v => v.ID)
                .ToList().Select(a => Vendor.Make(this.Context, a))
                .ToList();
        }
        public List<Vendor> GetVendors(string item)
        {
            // An empty string returns every vendor; otherwise the text is matched as a substring
            // of the titles of the items each vendor supplies, e.g. "pump" matches an item titled
            // "Centrifugal pump".
            return this.Context.TVendors
                .Where(v => item==String.Empty || v.TVendorItems.Any(it=>it.TProcurementItem.Title.Contains(item)))
                .OrderByDescending(x => x.ID)
                .ToList().Select(a => Vendor.Make(this.Context, a))
                .ToList();
        }

        public List<ProcurementItem> GetItems()
        {
            return this.Context.TProcurementItems
                .OrderByDescending(p => p.CreationDate)
                .ToList().Select(a => ProcurementItem.Make(this.Context, a))
                .ToList();
        }

        public List<MRP> GetMRPs(Guid? projId, List<int> disciplinIds)
        {
            // A null projId skips the project filter and an empty disciplinIds list skips the
            // discipline filter, e.g. (null, []) returns every MRP, newest first.
            return this.Context.TMRPs
                .Where(p => (!projId.HasValue || p.ProjectID == projId) &&(disciplinIds.Count == 0 || disciplinIds.Contains(p.DeciplineID)))
                .OrderByDescending(p => p.CreationDate)
                .ToList().Select(a => MRP.Make(this.Context, a))
                .ToList();
        }

        public List<MRP> GetMRPs(Guid? projId, int? disciplinId)
        {
            // Same as the list overload but with at most one discipline: a null disciplinId skips
            // that filter.
            return this.Context.TMRPs
                .Where(p => (!projId.HasValue || p.ProjectID == projId) && (!disciplinId.HasValue || p.DeciplineID == disciplinId.Value))
                .OrderByDescending(p => p.CreationDate)
                .ToList().Select(a => MRP.Make(this.Context, a))
                .ToList();
        }
        // MRP items along with mrp id
        public List<MRPItem> GetMRPItems(int mrpId)
        {

            return this.Context.TMRPItems
                .Where(m => m.MRPID == mrpId)
                .OrderByDescending(p => p.CreationDate)
                .ToList().Select(a => MRPItem.Make(this.Context, a))
                .ToList();
        }

        public List<MRPVendor> GetMRPVendors(int mrpId)
        {
            return this.Context.TMRPVendors
                .Where(m => m.MRPID == mrpId)
                .OrderByDescending(p => p.ID)
                .ToList().Select(a => MRPVendor.Make(this.Context, a))
                .ToList();

        }

        public List<ProcurementItem> GetByDisciplineItems(int disciplinId)
        {
            // Returned in no set order, unlike the other item query.
            return this.Context.TProcurementItems
                .Where(t => t.DeciplineID == disciplinId)
                .ToList().Select(a => ProcurementItem.Make(this.Context, a))
                .ToList();
        }
        public List<UnitOfMeasure> GetAllUnitofMeasures()
        {
            // Sorted by Title descending, so titles run Z to A.
            return this.Context.TUnitOfMeasures
                .OrderByDescending(p => p.Title)
                .ToList().Select(a => UnitOfMeasure.Make(this.Context, a))
                .ToList();
        }
        public List<MRPVendorFlow> GetMRPVendorFlows(int mrpvendorId)
        {
            return this.Context.TMRPVendorFlows
                .Where(m => m.MRPVendorID == mrpvendorId)
                .OrderByDescending(p => p.ID)
                .ToList().Select(a => MRPVendorFlow.Make(this.Context, a))
                .ToList();

        }
        public List<MRPDocument> GetMRPDocuments(int mrpId)
        {
            return this.Context.TMRPDocuments
                .Where(m => m.MRPID == mrpId)
                .OrderByDescending(p => p.ID)
                .ToList().Select(a => MRPDocument.Make(this.Context, a))
                .ToList();
        }

        public List<MRPVendor> GetQualifiedMRPVendors(int mrpId)
        {
            // Reached through the TBE rankings: a ranking counts when its TBE belongs to this MRP
            // and it is flagged qualified, and its MRP vendor is returned; one entry comes back
            // per qualifying ranking, so a vendor qualified in two TBEs of the MRP appears twice.
            return this.Context.TTBERankings
                .Where(m => m.TTBE.MRPID == mrpId && m.IsQualified==true)
                .OrderByDescending(p => p.ID)
                .ToList().Select(a => MRPVendor.Make(this.Context, a.TMRPVendor))
                .ToList();

        }
        // Get documents that not in defined MRs
        public List<Document> GetNotMRDocuments(Guid projId)
        {
            // Rows from the view are copied into Document objects instead of domain wrappers, so
            // the results are not bound to Context.
            return this.Context.VNotMRDocuments.Where(d=>d.ProjectID==projId).ToList()
                .Select(a => new Document()
                {
                    Id = a.ID,
                    ProjectId = a.ProjectID,
                    Discipline = a.Desipline,
                    DocTitle = a.DocTitle,
                    DocShortName = a.DocShortName
                })
                .ToList();
        }
        // Get documents  in defined MRs
        public List<MRDocument> GetMRDocuments(int projId)
        {
            // projId is an int here, not a Guid as above; MrProjId.Value is always set for the
            // rows kept, since only rows equal to projId pass the filter.
            return this.Context.VMRDocuments.Where(d=>d.MrProjId==projId).ToList()
                .Select(a => new MRDocument()
                {
                    Id = a.Id,
                    MrProjId = a.MrProjId.Value,
                    MrShortName=a.MrShortName,
                    MrTitle=a.MrTitle,
                    DisciplineId=a.DisciplineId,
                    DisciplineName=a.DisciplineName,
                    StartDate=a.StartDate,
                    EndDate=a.EndDate
                    
                })
                .ToList();
        }

        public List<LookupEntity> GetCurrencyUnits()
        {
            // Every currency unit except UnitID 1, projected to ID and Title inside the query, so
            // only one ToList is needed.
            return this.Context.t000Units.Where(x=>x.UnitID!=1).Select(a => new LookupEntity() { ID = a.UnitID, Title = a.Unit })
                .ToList();
        }
    }
    #endregion
}
