/*
 * Gathers vendor transmittal documents across one project for three views: a per-role review
 * inbox, a register filtered by discipline, and a VPIS report that pairs each index line with its
 * newest document. The inbox and the register filter through the transmittal's ProjectID, while
 * the report filters through the VPIS line's contract. The inbox depends on each document's
 * CurrentState and, for experts, on the latest approval-flow step that names an expert.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// Vendor documents across a project: the review inbox, the VDR register and the VPIS report.
    /// </summary>
    public class VendorDocumentManager : BaseManager<ROSEDBContractEntities>
    {
        public VendorDocumentManager()
            : base(new ROSEDBContractEntities())
        { }

        /// <summary>
        /// Each role adds its own slice of the project's submitted documents, so a user holding
        /// several roles gets the lists concatenated, and a document matching two roles appears twice.
        /// </summary>
        public List<VendorTransmittalDocument> GetVDRCartable(Guid projectId, List<Role> roles)
        {
            // Draft documents (null CurrentState) are left out. The base query stays deferred, so
            // each matching role adds its own filter and runs one query of its own.
            var q = Context.TVendorTransmittalDocuments.Where(x => x.TVendorTransmittal.ProjectID == projectId && x.CurrentState != null);
            var current = new List<VendorTransmittalDocument>();
            foreach (var role in roles)
            {
                int? disciplineId = role.DisciplineID;
                IQueryable<TVendorTransmittalDocument> slice;
                switch (role.PositionID)
                {
                    case (int)EUserRole.DMM:
                        // The state arrays are int? so that Contains matches the nullable
                        // CurrentState column. For example, a DMM whose role has discipline 3 sees
                        // documents on discipline-3 VPIS lines that are in state 0, 2, 4 or 6.
                        var dmmStates = new int?[] { 0, 2, 4, 6 };
                        slice = q.Where(x => x.TVPIS.DesciplineID == disciplineId && dmmStates.Contains(x.CurrentState));
                        break;
                    case (int)Position.Expert:
                        // Only the expert named on the newest step that has an expert set.
                        var expertStates = new int?[] { 1, 9 };
                        // Kept as an unexecuted query and composed into the slice below, so the
                        // newest-step lookup runs inside the same SQL statement rather than once
                        // per document.
                        var flowStates = Context.TApprovalFlows.Where(s => s.EntityType == (byte)EntityType.Vendor_Transmittal_Document);
                        int userId = UserManager.GetCurrentUser().ID;
                        slice = q.Where(x => x.TVPIS.DesciplineID == disciplineId && expertStates.Contains(x.CurrentState)
                                             && flowStates.Where(s => s.EntityID == x.ID && s.ExpertUserID.HasValue)
                                                          .OrderByDescending(s => s.ID).FirstOrDefault().ExpertUserID == userId);
                        break;
                    case (int)EUserRole.QC:
                        var qcStates = new int?[] { 3, 6 };
                        slice = q.Where(x => qcStates.Contains(x.CurrentState));
                        break;
                    case (int)EUserRole.Clerk:
                        slice = q.Where(x => x.CurrentState == 5);
                        break;
                    case (int)EUserRole.PM:
                        slice = q.Where(x => x.CurrentState == 7);
                        break;
                    default:
                        continue;
                }
                // Each slice sorts by Deadline then ID and is appended in role order, so the
                // combined list is sorted only within each role's block.
                current.AddRange(slice.OrderBy(x => x.Deadline).ThenBy(x => x.ID).ToList()
                    .Select(a => VendorTransmittalDocument.Make(Context, a)));
            }
            return current;
        }

        /// <summary>
        /// Every document of the project, drafts included, newest first; an empty discipline list
        /// means every discipline.
        /// </summary>
        public List<VendorTransmittalDocument> GetVDRs(Guid projectId, List<int> disciplineIds)
        {
            // The discipline comes from the document's VPIS line, not from the transmittal.
            return Context.TVendorTransmittalDocuments
                .Where(x => x.TVendorTransmittal.ProjectID == projectId
                            && (disciplineIds.Count == 0 || disciplineIds.Contains(x.TVPIS.DesciplineID)))
                .OrderByDescending(x => x.ID)
                .ToList().Select(a => VendorTransmittalDocument.Make(Context, a))
                .ToList();
        }

        /// <summary>
        /// One row per VPIS line of the project's contracts, with its latest document (highest ID),
        /// ordered by PO number and document number.
        /// </summary>
        public List<VendorDocument> VPISReport(Guid projectId)
        {
            // Three queries load only the needed columns of lines, documents and vendor names; the
            // joining below runs in memory.
            var lines = Context.TVPISs.Where(v => v.TContract.ProjectID == projectId)
                .Select(v => new { v.ID, v.ContractID, v.TContract.PONo, v.TContract.MRPVendorID, v.DocumentNo, v.Description, v.Classification, v.DesciplineID, v.DesciplineName, v.PlanDate })
                .ToList();
            var docs = Context.TVendorTransmittalDocuments.Where(d => d.TVPIS.TContract.ProjectID == projectId)
                .Select(d => new { d.ID, d.VPISID, d.Revision, d.CurrentState, d.Deadline, d.TVendorTransmittal.TransmittalNo, d.TVendorTransmittal.TransmittalDate, PurposeOfIssue = d.TPurposeOfIssue.Title })
                .ToList();
            var vendorIds = lines.Select(v => v.MRPVendorID).Distinct().ToList();
            // Names are fetched for the distinct vendor ids of the lines. A line whose vendor is
            // not found gets a null vendor through TryGetValue.
            var vendors = Context.VMRPVendors.Where(v => vendorIds.Contains(v.ID)).ToList().ToDictionary(v => v.ID, v => v.VendorName);
            // Taken once, so every row is judged against the same day.
            DateTime today = DateTime.Today;

            // Sorting runs in memory on the built rows, and the default string comparer puts null
            // PO numbers first.
            return lines.Select(v =>
            {
                // Each line scans the whole document list, so the work grows with lines times
                // documents.
                var own = docs.Where(d => d.VPISID == v.ID).ToList();
                var last = own.OrderByDescending(d => d.ID).FirstOrDefault();
                // Lateness is decided by the earliest transmittal date among all of the line's
                // documents, not by the date of the latest one.
                DateTime? firstSent = own.Count == 0 ? (DateTime?)null : own.Min(d => d.TransmittalDate);
                string vendor;
                vendors.TryGetValue(v.MRPVendorID, out vendor);
                // Only dates are compared. With plan day D, a first send on D at any hour is on
                // time and a first send on D+1 is late. With nothing sent, the line becomes late
                // once today is past D.
                return new VendorDocument
                {
                    vpisId = v.ID,
                    contractId = v.ContractID,
                    poNo = v.PONo,
                    vendor = vendor,
                    documentNo = v.DocumentNo,
                    description = v.Description,
                    classification = v.Classification,
                    desciplineId = v.DesciplineID,
                    discipline = v.DesciplineName,
                    planDate = v.PlanDate,
                    lastDocumentId = last == null ? (int?)null : last.ID,
                    lastTransmittalNo = last == null ? null : last.TransmittalNo,
                    lastTransmittalDate = last == null ? (DateTime?)null : last.TransmittalDate,
                    lastRevision = last == null ? null : last.Revision,
                    lastPurposeOfIssue = last == null ? null : last.PurposeOfIssue,
                    currentState = last == null ? null : last.CurrentState,
                    deadline = last == null ? null : last.Deadline,
                    isDelayed = v.PlanDate.HasValue && (firstSent.HasValue ? firstSent.Value.Date > v.PlanDate.Value.Date : v.PlanDate.Value.Date < today)
                };
            }).OrderBy(r => r.poNo).ThenBy(r => r.documentNo).ToList();
        }
    }
}
