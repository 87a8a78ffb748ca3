/*
 * Emails the people who must act next on a vendor transmittal document, chosen by the state of its
 * most recent approval step. The public SendEmail loads the document and its steps and builds the
 * subject. It then picks recipients by role for the project, sometimes limited to the document's
 * discipline, or a single expert user. The private SendEmail sends each recipient a separate HTML
 * message whose body MakeMessageBody builds with a salutation and a link to the document.
 */
using Cyrovio.API.Common.Models;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Common.Utils;
using Cyrovio.Contract.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Web.Http;

namespace Cyrovio.Api.Contract.Models
{
    public class VDREmail
    {
        /// <summary>
        /// Only the newest step decides the recipients: the flows are sorted by descending ID and
        /// the first is taken, or null when the document has no steps.
        /// </summary>
        public void SendEmail(int transmittaldocId)
        {

            var commonManager = new Cyrovio.Common.BusinessLayer.CommonManager();
            var contractManager = new ContractManager();
            var doc = contractManager.MakeTransmittalDocumentInstance();
            doc.ID = transmittaldocId;
            doc.FillFromContext();
            var users = new List<Cyrovio.Common.BusinessLayer.User.User>();
            var offerManager = new ContractManager();
            var offerflowStatuses = offerManager.GetApprovalFlows(transmittaldocId, Cyrovio.Common.BusinessLayer.Enums.EntityType.Vendor_Transmittal_Document)
                    .OrderByDescending(x=>x.ID);
                    
            var flowStatus = offerflowStatuses.FirstOrDefault();
            // The subject joins the project name, the VPIS document number and the VPIS
            // description with " - " between them.
            var subject = commonManager.GetProjectById(doc.VendorTransmittalInfo.DomainEntity.ProjectID).ProjectName + " - " + doc.VPISInfo.DomainEntity.DocumentNo +" - "+ doc.VPISInfo.DomainEntity.Description;
      

            // A document with no steps yet and state 0 goes to the DMM users of its discipline. If
            // there are no steps but the state is not 0, no email is sent.
            if (flowStatus == null && doc.CurrentState == 0)
            {
                //to dmm
                users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.DMM, doc.VPISInfo.DomainEntity.DesciplineID);
                SendEmail(users, doc, subject);
            }
            else if (flowStatus != null)
            {
                // A state with no case below, such as 0 or 8, sends nothing.
                switch (flowStatus.FlowState)
                {
                    case 1://to expert
                        // A step in state 1 without an ExpertUserID is not announced, and no one
                        // else is emailed in its place.
                        if (flowStatus.ExpertUserID.HasValue)
                        {
                            var userManager = new UserManager();
                            var expert = userManager.MakeUserInstance();
                            expert.ID = (int)flowStatus.ExpertUserID;
                            expert.FillFromContext();
                            users.Add(expert);
                            SendEmail(users, doc, subject);
                        }

                        break;
                    case 2://from expert
                        // States 2, 4 and 6 send to DMM users filtered by the document's
                        // discipline; the QC, Clerk and PM lookups pass null for the discipline
                        // instead.
                        users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.DMM, doc.VPISInfo.DomainEntity.DesciplineID);
                        SendEmail(users, doc, subject);
                        break;
                    case 9:
                        var u = new UserManager();
                        var chief = u.MakeUserInstance();
                        // State 9 emails the expert from the newest step that has one assigned. If
                        // no step in the history has an expert, nothing is sent.
                        var expertStatus = offerflowStatuses.FirstOrDefault(x => x.ExpertUserID.HasValue);
                        if (expertStatus == null)
                            break;
                        chief.ID =(int) expertStatus.ExpertUserID;
                        chief.FillFromContext();
                        users.Add(chief);
                        SendEmail(users, doc, subject);
                        break;
                    case 3://from dmm
                        users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.QC, null);
                        SendEmail(users, doc, subject);
                        break;
                    case 4://qr correct
                        users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.DMM, doc.VPISInfo.DomainEntity.DesciplineID);
                        SendEmail(users, doc, subject);
                        break;
                    case 5://overdue 
                        users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.Clerk, null);
                        SendEmail(users, doc, subject);
                        break;
                    case 6://return to vendor
                        users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.DMM, doc.VPISInfo.DomainEntity.DesciplineID);
                        // State 6 notifies both the discipline's DMM users and all QC users; a
                        // user who has both roles gets one email.
                        var qc = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.QC, null);
                        // Example: DMM users with IDs 3 and 5 and QC users 5 and 8 give the
                        // recipients 3, 5 and 8.
                        users.AddRange(qc.Where(q => !users.Any(d => d.ID == q.ID)));
                        SendEmail(users, doc, subject);
                        break;
                    case 7:
                        users = commonManager.GetUsersByRoles((Guid)doc.VendorTransmittalInfo.DomainEntity.ContractInfo.DomainEntity.ProjectID, (int)Cyrovio.Common.BusinessLayer.Enums.EUserRole.PM, null);
                        SendEmail(users, doc, subject);
                        break;
                }

            }

        }

        /// <summary>
        /// Sends one message per user through a single delivery object, so each message names only
        /// that user in To; an empty list sends nothing, and if Send throws, the loop stops and
        /// later users get no message.
        /// </summary>
        private void SendEmail(List<User> users, VendorTransmittalDocument document,string subject)
        {
            var messageDelivery = new SmtpMessageDelivery(true, 5000);

            foreach (var item in users)
            {
                {
                    var Message = new Message();
                    Message.Subject = subject;
                    Message.Body = MakeMessageBody(item, document);
                    Message.To = item.EMail;
                    messageDelivery.Send(Message, null);

                }
            }


        }

        /// <summary>
        /// Builds an HTML body with "&lt;br/&gt;" line breaks: a salutation with the user's last
        /// name, a link to the document, and a fixed signature.
        /// </summary>
        private string MakeMessageBody(User user, VendorTransmittalDocument document)
        {
            StringBuilder sb = new StringBuilder();
            // A female SexID gives "Ms."; every other value, including unknown ones, gives "Mr.".
            var title = (user.SexID == (int)Sex.Female)? "Ms. " : "Mr. ";
            sb.Append("Dear " + title + user.LastName);
            sb.Append("<br/>");
            sb.Append("<br/>");
            sb.Append("Please check following link:");
            sb.Append("<br/>");
            // The document ID fills both placeholders, so the link target and its visible text are
            // the same page for that document.
            sb.Append(string.Format(" <a href='http://portal.example:4444/home/procurement/vdr/{0}/'>http://portal.example:4444/home/procurement/vdr/{0}/ </a>", document.ID));
            sb.Append("<br/>");
            sb.Append("<br/>");
            sb.Append("Best Regards,");
            sb.Append("<br/>");
            sb.Append("System Admin");
            sb.Append("<br/>");
            sb.Append("VDR Approval System");
            

            return sb.ToString();
        }
        
    }
}
