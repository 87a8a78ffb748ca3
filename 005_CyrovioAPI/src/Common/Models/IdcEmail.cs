/*
 * Sends the HTML notification emails for an IDC. SendEmail mails one user per distribution: the
 * first holder of the Task Bank role for that distribution's discipline on the project.
 * SendReplyEmail mails the IDC's creator and is called from IDCDistributionModel.SubmitIdc once
 * the IDC is finished. Both pick a subject by the IDC's entity type, loading that MRP vendor flow,
 * vendor transmittal document or planned task to read its number and title. Both share one body
 * builder that links to the IDC page, and IDCs of any other entity type send no email.
 */
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Common.Utils;
using Cyrovio.Contract.BusinessLayer;
using Cyrovio.Idc.BusinessLayer;
using System;
using System.Linq;
using System.Text;
using Cyrovio.Procurement.BusinessLayer;
 namespace Cyrovio.API.Common.Models
{
    public class IdcEmail
    {
        /// <summary>
        /// Shared by the subject builders, which read the project name from it, and by SendIdcEmail
        /// for the role lookup.
        /// </summary>
        private CommonManager commonManager;
        public IdcEmail()
        {
            this.commonManager = new CommonManager();
        }

        
        /// <summary>
        /// The subject is built once and then reused for every recipient.
        /// </summary>
        public void SendEmail(IDC idc)
        {
            string subject = "";
            switch (idc.EntityType)
            {
                case EntityType.MRP:
                    {
                        subject = MakeVendorOfferSubject(idc);
                        SendIdcEmail(idc, subject);
                        break;
                    }
                case EntityType.Contract:
                    {
                        subject = MakeVendorDocumentSubject(idc);
                        SendIdcEmail(idc, subject);
                        break;
                    }
                case EntityType.PlannedTask:
                    {
                        subject = MakeTaskDocumentSubject(idc);
                        SendIdcEmail(idc, subject);
                        break;
                    }
            }
        }

        public void SendReplyEmail(IDC idc)
        {
            string subject = "";
            switch (idc.EntityType)
            {
                case EntityType.MRP:
                    {
                        subject = MakeVendorOfferSubject(idc);
                        CompleteIdcEmail(idc, subject);
                        break;
                    }
                case EntityType.Contract:
                    {
                        subject = MakeVendorDocumentSubject(idc);
                        CompleteIdcEmail(idc, subject);
                        break;
                    }
                case EntityType.PlannedTask:
                    {
                        subject = MakeTaskDocumentSubject(idc);
                        CompleteIdcEmail(idc, subject);
                        break;
                    }
            }
        }
        /// <summary>
        /// Builds one message per distribution, so two distributions with the same discipline send
        /// that user two messages.
        /// </summary>
        private void SendIdcEmail(IDC idc, string subject)
        {
             
            var deliver = new SmtpMessageDelivery(true, 5000);
            foreach (IDCDistribution distribution in idc.IDCDistributions)
            {
                // Only the first Task Bank user for that discipline on the project is mailed. If
                // there is no such user, that discipline gets no mail and no error is raised.
                Cyrovio.Common.BusinessLayer.User.User user = this.commonManager.GetUsersByRoles(idc.ProjectID, (int)DefaultWorkFlowUserRole.TaskBank, distribution.DesciplineID).FirstOrDefault();
                if (user != null)
                {
                    var mail = new Message();
                    mail.Subject = subject;
                    mail.Body = MakeMessageBody(user,idc);
                    mail.To = user.EMail;
                    deliver.Send(mail, null);
                }

            }
        }


        /// <summary>
        /// Sends a single message to the user whose id is the IDC's CreationUserID, loaded from the
        /// user store.
        /// </summary>
        private void CompleteIdcEmail(IDC idc,string subject)
        {
            var deliver = new SmtpMessageDelivery(true, 5000);
            Cyrovio.Common.BusinessLayer.User.UserManager uManager = new Cyrovio.Common.BusinessLayer.User.UserManager();
            Cyrovio.Common.BusinessLayer.User.User user = uManager.MakeUserInstance();
            user.ID = idc.CreationUserID;
            user.FillFromContext();

            if (user != null)
            {
                var mail = new Message();
                mail.Subject = subject;
                mail.Body = MakeMessageBody(user, idc);
                mail.To = user.EMail;
                deliver.Send(mail, null);
            }
        }

        /// <summary>
        /// The subject is the project name, the MRP number and the MRP title, joined by " - "; the
        /// IDC's EntityID is read as an MRPVendorFlow id.
        /// </summary>
        private string MakeVendorOfferSubject(IDC idc)
        {
            ProcurementManager manager = new ProcurementManager();
            MRPVendorFlow vendorFlow = manager.MakeMRPVendorFlowInstance();
            vendorFlow.ID = idc.EntityID;
            vendorFlow.FillFromContext();

            return this.commonManager.GetProjectById(idc.ProjectID).ProjectName + " - " + vendorFlow.MRPInfo.DomainEntity.MRPNo
                + " - " + vendorFlow.MRPInfo.DomainEntity.Title;
        }

        /// <summary>
        /// Has the same shape as the MRP subject, using the transmittal document's number and
        /// description.
        /// </summary>
        private string MakeVendorDocumentSubject(IDC idc)
        {
            ContractManager manager = new ContractManager();
            VendorTransmittalDocument vDoc = manager.MakeTransmittalDocumentInstance();
            vDoc.ID = idc.EntityID;
            vDoc.FillFromContext();

            return this.commonManager.GetProjectById(idc.ProjectID).ProjectName + " - " + vDoc.VPISInfo.DomainEntity.DocumentNo
                + " - " + vDoc.VPISInfo.DomainEntity.Description;
        }

        /// <summary>
        /// Has the same shape again, using the planned task's document number and title.
        /// </summary>
        private string MakeTaskDocumentSubject(IDC idc)
        {
            Cyrovio.Task.BusinessLayer.TaskManager manager = new Cyrovio.Task.BusinessLayer.TaskManager();
            Cyrovio.Task.BusinessLayer.PlannedTask task = manager.MakePlannedTaskInstance();
            task.ID = idc.EntityID;
            task.FillFromContext();

            return this.commonManager.GetProjectById(idc.ProjectID).ProjectName + " - " + task.DocumentNo
                + " - " + task.DocumentTitle;
        }

        /// <summary>
        /// The body is HTML: a greeting by title and last name, a link whose path carries the IDC
        /// id, its entity id and the entity type's integer in that order, then a fixed signature.
        /// The same body goes to discipline users and to the creator.
        /// </summary>
        private string MakeMessageBody(Cyrovio.Common.BusinessLayer.User.User user, IDC idc)
        {
            StringBuilder builder = new StringBuilder();
            // A female SexID gives "Ms."; every other value, including unset, gives "Mr.".
            String title = (user.SexID == (int)Cyrovio.Common.BusinessLayer.User.Sex.Female) ? "Ms. " : "Mr. ";
            builder.Append("Dear "+ title + user.LastName);
            builder.Append("<br/>");
            builder.Append("<br/>");
            builder.Append("Please check following link:");
            builder.Append("<br/>");
            // Each of the three placeholders appears twice, once in the href and once in the
            // visible link text.
            builder.Append(string.Format(" <a href='http://review-portal.example:4444/home/procurement/idc/{0}/{1}/{2}'> http://review-portal.example:4444/home/procurement/idc/{0}/{1}/{2} </a>  ", idc.ID, idc.EntityID,(int)idc.EntityType));
            builder.Append("<br/>");
            builder.Append("<br/>");
            builder.Append("Best Regards,");
            builder.Append("<br/>");
            builder.Append("System Admin");
            builder.Append("<br/>");
            builder.Append("IDC System");
            return builder.ToString();
        }

    }
}
