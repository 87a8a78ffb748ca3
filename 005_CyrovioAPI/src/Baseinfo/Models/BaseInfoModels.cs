/*
 * Maps customer and project domain entities to flat API models and back again. Each model's
 * entity-taking constructor calls FillFromDomainEntity to copy the entity's properties.
 * MakeFilledDomainEntity works in the other direction. It gets a blank entity from
 * SecurityManager, or loads the stored one when the inherited id is positive, then copies every
 * model property onto it. For projects, this reverse path also reconciles the linked customers,
 * marking each link New or Deleted so a later save can act on those states.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Cyrovio.Api.Baseinfo.Models
{
    public class CustomerModel : BaseModel<Customer>
    {

        public CustomerModel()
        {
            
        }

        /// <summary>
        /// Fills the model at once from the entity, whose properties are read directly, so the
        /// entity must not be null.
        /// </summary>
        public CustomerModel(Customer c)
        {
            FillFromDomainEntity(c);
        }

        public string customerName { get; set; }
        public LookupGuidValue customerType { get; set; }
        public string contactName { get; set; }
        public string address { get; set; }
        public string tel { get; set; }
        public string fax { get; set; }
        public Guid customerId { get; set; }

        /// <summary>
        /// This parameterless overload copies nothing, so only the entity-taking overload populates
        /// the model.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            
        }

        public override void FillFromDomainEntity(Customer entity)
        {
            base.FillFromDomainEntity(entity);

            this.customerName = entity.Name;
            this.address = entity.Address;
            this.fax = entity.Fax;
            this.contactName = entity.ContactName;
            this.tel = entity.Tel;
            this.customerId = entity.CustomerID;

            // The entity's separate type id and type title fields are combined into one lookup
            // value.
            this.customerType = new LookupGuidValue() { id=entity.CustomerTypeID,title=entity.CustomerTypeTitle};
            this.tel = entity.Tel;
        }

        /// <summary>
        /// Starts from a blank instance and swaps in the stored customer only when id is above
        /// zero, so an id of zero or less always produces a new record. Every field below is then
        /// overwritten from the model, null strings included.
        /// </summary>
        public Customer MakeFilledDomainEntity()
        {
            SecurityManager m = new SecurityManager();
            var c = m.MakeCustomerInstance();
            if (id > 0)
                c = m.GetCustomerById(id);
            c.ID = id;
            c.Name = customerName;
            c.Address = address;
            c.Fax = fax;
            c.ContactName = contactName;
            c.CustomerID = customerId;
            c.Tel = tel;
            // A missing customerType is written as Guid.Empty instead of being dereferenced.
            c.CustomerTypeID = customerType == null ? Guid.Empty : customerType.id;

            return c;
        }
    }

    public class ProjectModel : BaseModel<Project>
    {
        /// <summary>
        /// Both constructors create the list, so a model built through either one has an empty, not
        /// null, customer list for MakeFilledDomainEntity to enumerate.
        /// </summary>
        public ProjectModel()
        {
            projectCustomers=new List<CustomerModel>();
        }
        
        public ProjectModel(Project p) 
        {
            projectCustomers = new List<CustomerModel>();
            FillFromDomainEntity(p);
        }

        public string projectName { get; set; }
        public LookupValue projectP3 { get; set; }
        public bool isActive { get; set; }
        public bool isFeasibility { get; set; }
        public bool inPMISSystem { get; set; }
        public bool isTender { get; set; }
        public Guid projectId { get; set; }
        public string transmittalName { get; set; }
        public string revisionPrefix { get; set; }
        public string dataCenterPath { get; set; }
        public string senederLogo { get; set; }
        public string recieverLogo { get; set; }
        public string reportProjectTitle { get; set; }
        public string reportContractNo { get; set; }
        
        public List<CustomerModel> projectCustomers { get; set; }

        public override void FillFromDomainEntity()
        {

        }

        public override void FillFromDomainEntity(Project entity)
        {
            base.FillFromDomainEntity(entity);

            this.projectName = entity.ProjectName;            
            this.isFeasibility = entity.IsFeasibility;
            this.isTender = entity.IsTender;
            this.isActive = entity.IsActive;
            this.transmittalName = entity.TransmittalName;
            this.revisionPrefix = entity.RevisionPrefix;
            this.projectId = entity.ProjectID;
            this.dataCenterPath = entity.DataCenterPath;
            this.recieverLogo = entity.RecieverLogo;
            this.senederLogo = entity.SenederLogo;
            this.reportContractNo = entity.ReportContractNo;
            this.reportProjectTitle = entity.ReportProjectTitle;
            // A null ProjectP3ID becomes a null lookup, and MakeFilledDomainEntity turns a null
            // lookup back into a null id, so "no value" survives the round trip.
            this.projectP3 = entity.ProjectP3ID.HasValue ? new LookupValue(){ id = entity.ProjectP3ID.Value} : null;
            inPMISSystem = entity.InPMISSystem;
            // Only each linked customer's name and id are copied; every other CustomerModel
            // property keeps its default.
            projectCustomers = entity.ProjectCustomers.Select(a => new CustomerModel()
            {
                customerName = a.CustomerName,
                customerId = a.CustomerID
                
            }).ToList();
        }

        /// <summary>
        /// Same pattern as the customer model: a blank project is used unless id is positive, and
        /// then every scalar field is overwritten from the model.
        /// </summary>
        public Project MakeFilledDomainEntity()
        {
            SecurityManager m = new SecurityManager();
            var p = m.MakeProjectInstance();
            if (id > 0)
                p = m.GetProjectById(id);
            p.ID = id;
            p.ProjectName = projectName;
            p.IsFeasibility = isFeasibility;
            p.IsTender = isTender;
            p.IsActive = isActive;
            p.TransmittalName = transmittalName;
            p.ProjectID = projectId;
            p.InPMISSystem = inPMISSystem;
            p.RevisionPrefix = revisionPrefix;
            p.DataCenterPath = dataCenterPath;
            p.ReportProjectTitle = reportProjectTitle;
            p.ReportContractNo = reportContractNo;
            p.SenederLogo = senederLogo;
            p.RecieverLogo = recieverLogo;
            p.ProjectP3ID = projectP3 == null ? (int?) null:projectP3.id;

            
            // Adds a New link for each model customer that the entity does not already have. Once
            // the first copy is added, the Any check also stops a repeated customer id in the
            // model list from being added twice.
            foreach (var item in projectCustomers)
            {
                if (!p.ProjectCustomers.Any(a => a.CustomerID == item.customerId))
                {
                    var projectCustomer = p.MakeProjectCustomerInstance();
                    projectCustomer.CustomerID = item.customerId;
                    projectCustomer.State = States.New;
                    p.ProjectCustomers.Add(projectCustomer);
                }
                   
                  
            }
            // Existing links whose CustomerID is absent from the model list are marked Deleted,
            // not removed. Example: with entity links {A, B} and model list {B, C}, the loop above
            // adds C as New, this line marks A Deleted, and B keeps its state. Running this after
            // the add loop leaves the new links alone, because their ids are in the model list.
            p.ProjectCustomers.Where(prj => !projectCustomers.Select(v => v.customerId).Contains(prj.CustomerID)).ToList().ForEach(pc => pc.State = States.Deleted);
            return p;
        }
    }

    
}
