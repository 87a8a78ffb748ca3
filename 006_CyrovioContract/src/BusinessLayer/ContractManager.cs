/*
 * Acts as the entry point to the contract module. Each manager owns one new database context,
 * hands out new unsaved entities through the Make*Instance methods, and loads existing rows for a
 * project, contract or transmittal. The list loaders run a filtered query, materialize it, then
 * wrap each row with the matching Make factory bound to the same context, so the entities returned
 * by one manager share that context. Purposes of issue come back as plain lookups instead.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// Contracts with their items, guaranties, payment terms, VPIS lines, vendor transmittals and
    /// the review steps of vendor documents.
    /// </summary>
    public class ContractManager : BaseManager<ROSEDBContractEntities>
    {
        public ContractManager()
            : base(new ROSEDBContractEntities())
        { }

        /// <summary>
        /// Returns a wrapper around a new row bound to this manager's context; the Make*Instance
        /// methods below all follow the same pattern.
        /// </summary>
        public Contract MakeContractInstance()
        {
            return Contract.Make(this.Context);
        }

        public ContractItem MakeContractItemInstance()
        {
            return ContractItem.Make(this.Context);
        }

        public ContractItemGuaranty MakeContractGuarantyInstance()
        {
            return ContractItemGuaranty.Make(this.Context);
        }

        public ContractTermOfPayment MakeTermOfPaymentInstance()
        {
            return ContractTermOfPayment.Make(this.Context);
        }

        public VPIS MakeVPISInstance()
        {
            return VPIS.Make(this.Context);
        }

        public VendorTransmittal MakeTransmittalInstance()
        {
            return VendorTransmittal.Make(this.Context);
        }

        public VendorTransmittalDocument MakeTransmittalDocumentInstance()
        {
            return VendorTransmittalDocument.Make(this.Context);
        }

        public VendorApprovalFlow MakeApprovalInstance()
        {
            return VendorApprovalFlow.Make(this.Context);
        }

        public List<Contract> GetContracts(Guid projectId)
        {
            // The ToList before Select ends the database query: Make is plain C# that LINQ to
            // Entities cannot translate, so the wrapping must run in memory. Contracts and items
            // sort newest first by CreationDate, the other loaders by ID.
            return this.Context.TContracts
                .Where(c => c.ProjectID == projectId)
                .OrderByDescending(c => c.CreationDate)
                .ToList().Select(a => Contract.Make(this.Context, a))
                .ToList();
        }

        public List<ContractItem> GetContractItems(int contractId)
        {
            return this.Context.TContractItems
                .Where(i => i.ContractID == contractId)
                .OrderByDescending(i => i.CreationDate)
                .ToList().Select(a => ContractItem.Make(this.Context, a))
                .ToList();
        }

        /// <summary>
        /// The guaranties of every item of the contract.
        /// </summary>
        public List<ContractItemGuaranty> GetContractGuaranties(int contractId)
        {
            // Filters through the TContractItem navigation, so the query joins guaranties to their
            // items and keeps those whose item belongs to the contract.
            return this.Context.TContractItemGuaranties
                .Where(g => g.TContractItem.ContractID == contractId)
                .OrderByDescending(g => g.ID)
                .ToList().Select(a => ContractItemGuaranty.Make(this.Context, a))
                .ToList();
        }

        public List<ContractTermOfPayment> GetTermOfPayments(int contractId)
        {
            return this.Context.TContractTermOfPayments
                .Where(t => t.ContractID == contractId)
                .OrderByDescending(t => t.ID)
                .ToList().Select(a => ContractTermOfPayment.Make(this.Context, a))
                .ToList();
        }

        public List<VPIS> GetVPISs(int contractId)
        {
            return this.Context.TVPISs
                .Where(v => v.ContractID == contractId)
                .OrderByDescending(v => v.ID)
                .ToList().Select(a => VPIS.Make(this.Context, a))
                .ToList();
        }

        public List<VendorTransmittal> GetContractTransmittals(int contractId)
        {
            return this.Context.TVendorTransmittals
                .Where(t => t.ContractID == contractId)
                .OrderByDescending(t => t.ID)
                .ToList().Select(a => VendorTransmittal.Make(this.Context, a))
                .ToList();
        }

        public List<VendorTransmittalDocument> GetTransmittalDocuments(int vendorTransmittalId)
        {
            // CurrentState is not filtered here, so draft documents of the transmittal are
            // included.
            return this.Context.TVendorTransmittalDocuments
                .Where(d => d.VendorTransmittalID == vendorTransmittalId)
                .OrderByDescending(d => d.ID)
                .ToList().Select(a => VendorTransmittalDocument.Make(this.Context, a))
                .ToList();
        }

        /// <summary>
        /// Purposes of issue for a vendor issue (type Issue), document statuses for a reply.
        /// </summary>
        public List<LookupEntity> GetPurposeOfIssues(int type)
        {
            // Any type other than Issue falls back to the Approval set, including values outside
            // the enum. For example, (int)VendorTransmittalType.Issue selects rows of
            // PurposeOfIssueType.Issue.
            int tt = (int)PurposeOfIssueType.Approval;
            if (type == (int)VendorTransmittalType.Issue)
                tt = (int)PurposeOfIssueType.Issue;

            // Only ID and Title are copied into each lookup, after the rows are loaded.
            return this.Context.TPurposeOfIssues.Where(x => x.Type == tt).ToList()
                .Select(a => new LookupEntity { ID = a.ID, Title = a.Title }).ToList();
        }

        /// <summary>
        /// The steps of one entity, newest first by ID.
        /// </summary>
        public List<VendorApprovalFlow> GetApprovalFlows(int entityId, EntityType type)
        {
            // EntityType is stored as a byte, so the enum is cast to match the column. The same
            // entity id under another entity type is a separate set of steps.
            return this.Context.TApprovalFlows
                .Where(m => m.EntityID == entityId && m.EntityType == (byte)type)
                .OrderByDescending(p => p.ID)
                .ToList().Select(a => VendorApprovalFlow.Make(this.Context, a))
                .ToList();
        }
    }
}
