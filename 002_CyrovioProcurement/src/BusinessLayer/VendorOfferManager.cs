/*
 * Builds read-only views of vendor offers for procurement requisitions: a bidding summary per
 * requisition vendor, a role-based work list of vendor flows, a filtered flow list, and a delay
 * report that pairs planned document dates with actual flow dates. Each method queries the shared
 * Context supplied through the base class. Flow rows are turned into MRPVendorFlow objects with
 * MRPVendorFlow.Make after they are loaded into memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;

namespace Cyrovio.Procurement.BusinessLayer
{
	public class VendorOfferManager : BaseManager<ROSEDBProcurementEntities>
	{
		private ROSEDBProcurementEntities ctx = new ROSEDBProcurementEntities();

		public VendorOfferManager() : base(new ROSEDBProcurementEntities())
		{

		}

		/// <summary>
		/// Loads every vendor flow and ranking into memory once. For each vendor of the requisition
		/// it treats the flow with the highest ID as the latest, and takes the correspondence type,
		/// direction, date and number from that flow. IsDecline is true if any of the vendor's
		/// flows is Declined, not only the latest one. With no flows, LetterNo becomes an empty
		/// string while the other latest-flow fields stay null; with no ranking, IsQualified is
		/// null.
		/// </summary>
		public List<MRPVendorBidding> GetMRPVendorBiddings(int mrpId)
		{
			var flows = Context.TMRPVendorFlows.ToList();
			var rankings = Context.TTBERankings.ToList();

			return Context.TMRPVendors.Where(m => m.MRPID == mrpId).ToList().Select(a => new MRPVendorBidding
			{
				Id = a.ID,
				Vendor = a.TVendor.Name,
				IsQualified = rankings.FirstOrDefault(t => t.MRPVendorID == a.ID)?.IsQualified,
				IsDecline = flows.Where(x => x.MRPVendorID == a.ID).Any(x => x.VendorFlowStatus == (int)VendorFlowStatus.Declined && x.VendorFlowStatus.HasValue),
				CorespondenceType = flows.Where(x => x.MRPVendorID == a.ID).OrderByDescending(x => x.ID).FirstOrDefault()?.CorrespondenceType,
				Direction = flows.Where(x => x.MRPVendorID == a.ID).OrderByDescending(x => x.ID).FirstOrDefault()?.Direction,
				LetterDate = flows.Where(x => x.MRPVendorID == a.ID).OrderByDescending(x => x.ID).FirstOrDefault()?.LetterDate,
				LetterNo = flows.Where(x => x.MRPVendorID == a.ID).OrderByDescending(x => x.ID).FirstOrDefault() != null ? flows.Where(x => x.MRPVendorID == a.ID).OrderByDescending(x => x.ID).FirstOrDefault().LetterNo : ""
			}).ToList();
		}

		/// <summary>
		/// Collects the project's flows for each role in turn and appends them without removing
		/// duplicates, so a flow matching two roles appears twice. Positions 5 and 6, and any
		/// position not listed, add nothing.
		/// </summary>
		public List<MRPVendorFlow> GetVendorFlowCartable(Guid projectId, List<Role> roles)
		{
			var q = Context.TMRPVendorFlows.Where(x => x.TMRPVendor.TMRP.ProjectID == projectId);
			var current = new List<MRPVendorFlow>();
			foreach (var role in roles)
				switch (role.PositionID)
				{
					case (int)Position.Expert:
						var flowStates = Context.TApprovalFlows.Where(x => x.EntityType == (int)EntityType.TMRPVendorFlow);
						var user = UserManager.GetCurrentUser();
						// An expert sees flows of its discipline that await export or import
						// expert review, but only when the newest approval record for that flow
						// that names an expert names the current user.
						var expertFlows = q.Where(x => x.TMRPVendor.TMRP.DeciplineID == role.DisciplineID && (x.CurrentState == (int)VendorFlowStates.NeedExportExpertReview || x.CurrentState == (int)VendorFlowStates.NeedImportExpertReview)
											   && flowStates.Where(s => s.EntityID == x.ID && s.ExpertUserID.HasValue)
															.OrderByDescending(s => s.ID).FirstOrDefault().ExpertUserID == user.ID
											   ).OrderByDescending(x => x.CreationDate).ToList().Select(a => MRPVendorFlow.Make(Context, a)).ToList();
						current.AddRange(expertFlows);
						break;
					case 7://کاربر 
						var vendorFlows = q.Where(x => x.TMRPVendor.TMRP.DeciplineID == role.DisciplineID).ToList();
						// A flow in state None counts only when no other flow of the discipline
						// lists it as ParentID.
						var userFlows = vendorFlows.Where(x => x.CurrentState == (int)VendorFlowStates.CheckedAdminExportDocument || x.CurrentState == (int)VendorFlowStates.NeedExportExpertReview
																|| x.CurrentState == (int)VendorFlowStates.ExpertReject || x.CurrentState == (int)VendorFlowStates.RejectOrAcceptByCompetitor
																|| (x.CurrentState == (int)VendorFlowStates.None && !vendorFlows.Any(v => v.ParentID == x.ID)))
																										.OrderByDescending(x => x.CreationDate).ToList().Select(a => MRPVendorFlow.Make(Context, a)).ToList();
						current.AddRange(userFlows);
						break;
					case 8://ادمین 
						// This case and the next two filter on a single state across the whole
						// project and ignore the role's discipline.
						var adminFlows = q.Where(x => x.CurrentState == (int)VendorFlowStates.ExpertApproved).OrderByDescending(x => x.CreationDate).ToList().Select(a => MRPVendorFlow.Make(Context, a)).ToList();
						current.AddRange(adminFlows);
						break;
					case 20://بازبین 
						var reviewerFlows = q.Where(x => x.CurrentState == (int)VendorFlowStates.UserReject).OrderByDescending(x => x.CreationDate).ToList().Select(a => MRPVendorFlow.Make(Context, a)).ToList();
						current.AddRange(reviewerFlows);
						break;
					case 18://پشتیبان ادمین 
						var adminSupportFlows = q.Where(x => x.CurrentState == (int)VendorFlowStates.UserApproved).OrderByDescending(x => x.CreationDate).ToList().Select(a => MRPVendorFlow.Make(Context, a)).ToList();
						current.AddRange(adminSupportFlows);
						break;
					case 5:
					case 6:

						break;

					default:

						break;
				}
			return current;
		}

		/// <summary>
		/// Keeps flows whose Direction is false or whose TMRPVendorFlows1 collection is empty. An
		/// empty discipline list applies no discipline filter.
		/// </summary>
		public List<MRPVendorFlow> GetVendorFlows(Guid projectId, List<int> disciplinIds)
		{
			return Context.TMRPVendorFlows.Where(x => x.TMRPVendor.TMRP.ProjectID == projectId
				&& (!x.Direction || x.TMRPVendorFlows1.Count == 0)
				&& (disciplinIds.Count == 0 || disciplinIds.Contains(x.TMRPVendor.TMRP.DeciplineID)))
				.ToList().Select(a => MRPVendorFlow.Make(Context, a)).ToList();
		}


		public List<VensorDocumnetDelay> GetVendorDelay(Guid projectId, int pmdbProjectId)
		{


			var commonManager = new CommonManager();
			Project project = commonManager.GetProjectByParentId(projectId);

			// Groups planned rows by document number and sorts each group by due date. Example:
			// with four rows the dates fill planTc0, planTc1, planTc2 and planTBE in order. With
			// three rows only planTc0 and planTc1 are set, and with two rows only planTc0 is set.
			var mprDocumnets = Context.VProcumentPlans.Where(x => x.PlanProjId == project.ProjectP3ID).ToList().GroupBy(grp => grp.DocNo)
.Select(g => new VensorDocumnetDelay
{
	docNo = g.Key,
	rfq = g.FirstOrDefault().RfqDate,
	planTc0 = g.OrderBy(x => x.PlanDueDate).FirstOrDefault().PlanDueDate,
	planTc1 = g.Count() > 2 ? g.OrderBy(x => x.PlanDueDate).ToList()[1].PlanDueDate : null,
	planTc2 = g.Count() == 4 ? g.OrderBy(x => x.PlanDueDate).ToList()[2].PlanDueDate : null,
	planTBE = g.Count() == 4 ? g.OrderBy(x => x.PlanDueDate).ToList()[3].PlanDueDate : null
}).ToList();

			// Sorts each vendor-and-requisition group by creation date and assigns up to six dates
			// in turn to the actOffer and actTc fields. Example: three flows fill actOffer0,
			// actTc0 and actOffer1 and leave the rest null.
			var vendors = Context.TMRPVendorFlows.Where(x => x.TMRPVendor.TMRP.ProjectID == projectId).ToList().Select(a => MRPVendorFlow.Make(Context, a))
			.GroupBy(v => new { v.VendorInfo.DomainEntity.Name, v.MRPInfo })
			.Select(g => new VensorDocumnetDelay
			{
				vendor = g.Key.Name,
				docNo = g.Key.MRPInfo.DomainEntity.MRPNo,
				actOffer0 = g.OrderBy(x => x.CreationDate).FirstOrDefault().CreationDate,
				actTc0 = g.Count() > 1 ? (DateTime?)g.OrderBy(x => x.CreationDate).ToList()[1].CreationDate : null,
				actOffer1 = g.Count() > 2 ? (DateTime?)g.OrderBy(x => x.CreationDate).ToList()[2].CreationDate : null,
				actTc1 = g.Count() > 3 ? (DateTime?)g.OrderBy(x => x.CreationDate).ToList()[3].CreationDate : null,
				actOffer2 = g.Count() > 4 ? (DateTime?)g.OrderBy(x => x.CreationDate).ToList()[4].CreationDate : null,
				actTc2 = g.Count() > 5 ? (DateTime?)g.OrderBy(x => x.CreationDate).ToList()[5].CreationDate : null,
			}).ToList();
			// Each vendor row takes the planned dates of its requisition's document.
			foreach (var vendor in vendors)
			{
				// A vendor row whose requisition number matches no planned document keeps null
				// planned dates.
				var plan = mprDocumnets.FirstOrDefault(p => p.docNo == vendor.docNo);
				if (plan == null)
					continue;
				vendor.rfq = plan.rfq;
				vendor.planTc0 = plan.planTc0;
				vendor.planTc1 = plan.planTc1;
				vendor.planTc2 = plan.planTc2;
				vendor.planTBE = plan.planTBE;
			}
			return vendors;
		}
	}
}
