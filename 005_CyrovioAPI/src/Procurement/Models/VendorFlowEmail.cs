/*
 * Sends notification emails for an MRP vendor flow, choosing recipients by the state of its
 * approval flow with the highest ID. SendEmail(int) loads the vendor flow, gets its approval flows
 * ordered by descending ID, and switches on the first one's FlowState. Most states resolve users
 * by project role: procurement managers with the MRP's discipline id, the PMO director, the
 * project manager or the project director. The team-leader and second-assessment states mail one
 * expert user instead. The private overload sends one SMTP message per user with a shared subject
 * and a body built per recipient by MakeMessageBody; a state with no case sends nothing.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.Utils;
using Cyrovio.Procurement.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyrovio.Api.Procurement.Models
{
    public class VendorFlowEmail
    {
        public void SendEmail(int vendorFlowId)
        {
            CommonManager mgrCommon = new CommonManager();
            ProcurementManager mgrProcurement = new ProcurementManager();
            MRPVendorFlow vendorFlow = mgrProcurement.MakeMRPVendorFlowInstance();
            vendorFlow.ID = vendorFlowId;
            vendorFlow.FillFromContext();

            List<User> users = new List<User>();
            // Ordering by descending ID makes FirstOrDefault below pick the flow with the highest
            // ID as the current state.
            var flows = mgrProcurement.GetApprovalFlows(vendorFlowId, Cyrovio.Common.BusinessLayer.Enums.EntityType.PROCURMRPVendorFlow)
                .OrderByDescending(x => x.ID);
            var lastFlow = flows.FirstOrDefault();

            var attachMgr = new Cyrovio.AttachFile.BusinessLayer.AttachFileManager();
            // Subject joins project name, MRP number and MRP title with " - ", for example "P1 -
            // M-07 - Pumps".
            string subject = mgrCommon.GetProjectById(vendorFlow.MRPInfo.DomainEntity.ProjectID).ProjectName + " - " + vendorFlow.MRPInfo.DomainEntity.MRPNo + " - " + vendorFlow.MRPInfo.DomainEntity.Title;
            switch (lastFlow.FlowState)
            {
                case (int)ApprovalState.ANQInquery:
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_ProcurementManager, vendorFlow.MRPInfo.DomainEntity.DisciplineID);
                    SendEmail(users, vendorFlow, subject);
                    break;
                case (int)ApprovalState.TeamLeader:
                    // Sends only when the latest flow names an expert user; otherwise this state
                    // sends nothing.
                    if (lastFlow.ExpertUserID != null)
                    {
                        UserManager mgrUser = new UserManager();
                        User teamLeader = mgrUser.MakeUserInstance();
                        teamLeader.ID = lastFlow.ExpertUserID.Value;
                        teamLeader.FillFromContext();
                        users.Add(teamLeader);
                        SendEmail(users, vendorFlow, subject);
                    }
                    break;
                case (int)ApprovalState.ANQAssessement:
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_ProcurementManager, vendorFlow.MRPInfo.DomainEntity.DisciplineID);
                    SendEmail(users, vendorFlow, subject);
                    break;
                case (int)ApprovalState.ANQAssessement2:

                    UserManager mgrExpertUser = new UserManager();
                    User expertUser = mgrExpertUser.MakeUserInstance();
                    // Uses the newest flow that names an expert user, which can be an earlier
                    // stage than the latest; when no flow names one, nothing is sent.
                    var expertFlow = flows.FirstOrDefault(x => x.ExpertUserID != null);
                    if (expertFlow == null)
                        break;
                    expertUser.ID = expertFlow.ExpertUserID.Value;
                    expertUser.FillFromContext();
                    users.Add(expertUser);
                    SendEmail(users, vendorFlow, subject);

                    break;
                case (int)ApprovalState.PMOApproval:
                    // The PMO director, project manager and project director lookups are made
                    // without the MRP's discipline id, unlike the procurement-manager lookups.
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_PMODirector);
                    SendEmail(users, vendorFlow, subject);
                    break;
                case (int)ApprovalState.PMOApproval2:
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_ProcurementManager, vendorFlow.MRPInfo.DomainEntity.DisciplineID);
                    SendEmail(users, vendorFlow, subject);
                    break;
                case (int)ApprovalState.PMDApproval3:
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_ProjectManager);
                    SendEmail(users, vendorFlow, subject);
                    break;
                case (int)ApprovalState.ANQPreview:
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_ProcurementManager, vendorFlow.MRPInfo.DomainEntity.DisciplineID);
                    // The two role lists are appended without removing repeats, so a user in both
                    // gets one message per entry.
                    var pmds = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_PMODirector);
                    users.AddRange(pmds);
                    SendEmail(users, vendorFlow, subject);
                    break;
                case (int)ApprovalState.PMOFinalApproval:
                    users = mgrCommon.GetUsersByRoles(vendorFlow.MRPInfo.DomainEntity.ProjectID, (int)ActionRoles.PROJ_ProjectDirector);
                    SendEmail(users, vendorFlow, subject);
                    break;
            }
        }

        private void SendEmail(List<User> users, MRPVendorFlow vendorFlow, string subject)
        {
            // One delivery object serves every message in the loop; an empty users list sends
            // nothing.
            SmtpMessageDelivery messageDelivery = new SmtpMessageDelivery(true, 5000);
            foreach (User user in users)
            {
                Message message = new Message();
                message.Subject = subject;

                // The body is built per user because it opens with that user's salutation and last
                // name.
                message.Body = MakeMessageBody(user, vendorFlow);
                message.To = user.EMail;
                messageDelivery.Send(message, null);
            }
        }

        private string MakeMessageBody(User user, MRPVendorFlow flow)
        {
            StringBuilder bodyBuilder = new StringBuilder();
            // The title is "Ms. " only when SexID equals Sex.Female and "Mr. " in every other
            // case, so a female user is greeted "Dear Ms. " followed by her last name.
            string nameTitle = (user.SexID == (int)Sex.Female) ? "Ms. " : "Mr. ";
            bodyBuilder.Append("Dear " + nameTitle + user.LastName);
            bodyBuilder.Append("<br/>");
            bodyBuilder.Append("<br/>");
            bodyBuilder.Append("Please check following link:");
            bodyBuilder.Append("<br/>");
            // The link path holds the MRP id, the MRP vendor id, the vendor name and the vendor
            // flow id in that order, then a literal null segment; the same URL is repeated as the
            // link text, and the vendor name goes into it unencoded.
            bodyBuilder.Append(String.Format(" <a href='http://portal.example:4444/home/procurement/preOrder/vendorflow/detail/{0}/{1}/{2}/{3}/null'> http://portal.example:4444/home/procurement/preOrder/vendorflow/detail/{0}/{1}/{2}/{3}/null </a>",flow.MRPInfo.DomainEntity.ID, flow.MRPVendorID,flow.VendorInfo.DomainEntity.Name,flow.ID));
            bodyBuilder.Append("<br/>");
            bodyBuilder.Append("<br/>");
            bodyBuilder.Append("Best Regards,");
            bodyBuilder.Append("<br/>");
            bodyBuilder.Append("System Admin");
            bodyBuilder.Append("<br/>");
            bodyBuilder.Append("VOR Approval System");
            return bodyBuilder.ToString();
        }
    }
}
