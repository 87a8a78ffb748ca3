/*
 * Maps IDC records and their distributions between business-layer entities and API-facing models,
 * in both directions. IDCModel and SummaryIDCModel copy an IDC into flat properties. IDCModel also
 * turns each distribution into an IDCDistributionModel and each attached file into an
 * AttachedFileModel. Going the other way, IDCModel.MakeFilledDomainEntity builds a new IDC with
 * new distributions, and saveAttachFiles links its files to an IDC id.
 * IDCDistributionModel.SubmitIdc records one distribution's reply on the stored IDC, marks the IDC
 * finished once every distribution is completed, and then triggers the reply email through
 * IdcEmail.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Idc.DataAccessLayer;
using System.Collections.Generic;
using System;
using System.Linq;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Idc.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Primavera.BusinessLayer;
using Cyrovio.Api.Common.Models;

namespace Cyrovio.API.Common.Models
{
    /// <summary>
    /// One distribution line of an IDC as exchanged with clients: a discipline, its response status
    /// as an integer, a due date and comment, and the reply fields that are filled in when the
    /// discipline completes it.
    /// </summary>
    public class IDCDistributionModel
    {
        #region Properties
        // IDC Distribution
        public IDCDistributionModel()
        {
        }

        public IDCDistributionModel(IDCDistribution d)
        {
            this.FillFromDomainEntity(d);
        }

        public int id { get; set; }

        public int idcId { get; set; }

        public LookupValue discipline { get; set; }
      
        /// <summary>
        /// Holds the IDCResponseStatus enum as its integer value; IDCModel.MakeFilledDomainEntity
        /// reads 0 as no status given.
        /// </summary>
        public int responseStatus { get; set; }

        public DateTime? dueDate { get; set; }

        public string comment { get; set; }

        public string replyComment { get; set; }

        public string creationUser { get; set; }

        public string filePath { get; set; }

        public string fileName { get; set; }

        public bool isCompleted { get; set; }

        public DateTime creationDate { get; set; }

        public DateTime? lastModifiedDate { get; set; }

        public string modifiedUser { get; set; }

        #endregion

        #region From idc Methods

        /// <summary>
        /// Copies the entity's fields onto the model, pairs discipline id and name into a new
        /// LookupValue, and turns the response status enum into its integer.
        /// </summary>
        public void FillFromDomainEntity(IDCDistribution entity)
        {
            // maping between fileds
            this.id = entity.ID;
            this.creationDate = entity.CreationDate;
            this.creationUser = entity.CreationUserName;
            this.discipline = new LookupValue()
            {
                id = entity.DesciplineID,
                title = entity.DesciplineName
            };
            this.idcId = entity.IDCID;
            this.responseStatus = (int)entity.ResponseStatus;
            this.dueDate = entity.DueDate;
            this.comment = entity.Comment;
            this.replyComment = entity.ReplyComment;
            this.fileName = entity.FileName;
            this.filePath = entity.FilePath;
            this.isCompleted = entity.IsCompleted;
            this.lastModifiedDate = entity.LastModifiedDate;
            this.modifiedUser = entity.ModefiedUserName;
        }

        /// <summary>
        /// Loads the stored IDC by idcId and finds the distribution whose ID equals id. Only
        /// replyComment, fileName and filePath come from this model; everything else comes from the
        /// stored record. Returns the result of saving the IDC, with errors collected into error,
        /// or returns true without saving when no distribution matches.
        /// </summary>
        public bool SubmitIdc(ref List<ServerError> error)
        {
            IdcManager iManager = new IdcManager();
            IDC idc = iManager.MakeIDCInstance();
            idc.ID = this.idcId;
            idc.FillFromContext();

            IDCDistribution filedDistributor = idc.IDCDistributions
                .FirstOrDefault(x => x.ID == this.id);

            if (filedDistributor != null)
            {
                filedDistributor.ReplyComment = this.replyComment;
                filedDistributor.FileName = this.fileName;
                filedDistributor.FilePath = this.filePath;
                // Submitting marks the distribution completed whatever this model's isCompleted
                // holds.
                filedDistributor.IsCompleted = true;
                filedDistributor.LastModifiedDate = DateTime.Now;
                filedDistributor.LastModifiedUserID = Cyrovio.Common.BusinessLayer.User.UserManager.GetCurrentUser().ID;

                // if all distribution is completed chnage the idc status to fineshed
                if (idc.IDCDistributions.All(d => d.IsCompleted))
                {
                    // The distribution just submitted is already marked completed, so with three
                    // distributions of which two were completed before, this check passes and the
                    // IDC becomes finished.
                    idc.Status = Cyrovio.Common.BusinessLayer.Enums.IDCStatus.Finshed;
                }

                bool succ = idc.Save(ref error);
                // The reply email goes out only after a successful save and only when the IDC's
                // status is finished at that point; a failed save returns false and sends no
                // email.
                if (succ && idc.Status == Cyrovio.Common.BusinessLayer.Enums.IDCStatus.Finshed)
                {
                    IdcEmail email = new IdcEmail();
                    email.SendReplyEmail(idc);
                }
                return succ;
            }

            // A missing distribution also returns true, so the return value alone does not tell it
            // apart from a saved reply.
            return true;
        }
        #endregion
    }

    #region Summary IDC

    /// <summary>
    /// A lighter view of an IDC for lists. It has no distributions or attachments, but it adds the
    /// creator's id, the document number of the item the IDC refers to, and a single due date taken
    /// from the distributions.
    /// </summary>
    public class SummaryIDCModel : BaseModel<IDC>
    {
        #region Properties
        /// <summary>
        /// Default constructor for JSON deserialisation.
        /// </summary>
        public SummaryIDCModel()
        {

        }

        public SummaryIDCModel(IDC d)
        {
            this.FillFromDomainEntity(d);
        }



        public int entityId { get; set; }
        public int entityType { get; set; }
        public Guid projectId { get; set; }
        public int desciplineId { get; set; }
        public string desciplineName { get; set; }
        public IDCStatus status { get; set; }




        public DateTime? dueDate { get; set; }

        public string creationUser { get; set; }


        public int creationUserId { get; set; }

        public string documentNo { get; set; }

        #endregion

        #region Overrrides Methods
        /// <summary>
        /// Reloads the IDC by the id already set on the model; if FillFromContext reports failure,
        /// the model is left unchanged.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            IdcManager manager = new IdcManager();
            IDC entity = manager.MakeIDCInstance();
            entity.ID = this.id;

            if (entity.FillFromContext())
            {
                this.FillFromDomainEntity(entity);
            }
        }

        /// <summary>
        /// Fills the base fields first, then the IDC's own fields, then looks up the document
        /// number from the entity the IDC refers to.
        /// </summary>
        public override void FillFromDomainEntity(IDC entity)
        {
            AttachFileManager manager = new AttachFileManager();
            base.FillFromDomainEntity(entity);
            
            this.creationUser = entity.CreationUserName;
            this.desciplineName = entity.DesciplineName;
            this.desciplineId = entity.DesciplineID;
            this.projectId = entity.ProjectID;
            this.status = entity.Status;
            this.entityId = entity.EntityID;
            this.entityType = (int)entity.EntityType;
            this.description = entity.Description;
            this.creationUserId = entity.CreationUserID;
            // The lookups below read this.entityId, so it must be assigned above before this
            // branch runs. Entity types other than the three handled here leave documentNo null.
            if(entity.EntityType == EntityType.PlannedTask)
            {
                Cyrovio.Task.BusinessLayer.TaskManager taskManager = new Cyrovio.Task.BusinessLayer.TaskManager();
                Cyrovio.Task.BusinessLayer.PlannedTask task = taskManager.MakePlannedTaskInstance();
                task.ID = entityId;
                task.FillFromContext();
                this.documentNo = task.DocumentNo;

            }
            else if(entity.EntityType == EntityType.MRP)
            {
                Cyrovio.Procurement.BusinessLayer.ProcurementManager procurementManager = new Cyrovio.Procurement.BusinessLayer.ProcurementManager();
                Cyrovio.Procurement.BusinessLayer.MRPVendorFlow mrpVendorFlow = procurementManager.MakeMRPVendorFlowInstance();
                mrpVendorFlow.ID = entityId;
                mrpVendorFlow.FillFromContext();
                // For MRP items the IDC's entity id is the id of an MRPVendorFlow, and the number
                // comes from that flow's MRP record.
                this.documentNo = mrpVendorFlow.MRPInfo.DomainEntity.MRPNo;
            }
            else if(entity.EntityType == EntityType.Contract)
            {
                Cyrovio.Contract.BusinessLayer.ContractManager contracManager = new Cyrovio.Contract.BusinessLayer.ContractManager();
                Cyrovio.Contract.BusinessLayer.VendorTransmittalDocument vDoc = contracManager.MakeTransmittalDocumentInstance();
                vDoc.ID = entityId;
                vDoc.FillFromContext();
                this.documentNo = vDoc.VPISInfo.DomainEntity.DocumentNo;
            }
            
            // Takes the first distribution in list order that has a due date and drops its time
            // part. If the first distribution has no due date and the second and third both have
            // one, the result is the second one's date at midnight. When no distribution has a due
            // date, the result is null.
            this.dueDate = entity.IDCDistributions.Find(x => x.DueDate != null) == null ? (DateTime?)null : entity.IDCDistributions.Find(x => x.DueDate != null).DueDate.Value.Date; 


        }

        #endregion

    }

    #endregion

    /// <summary>
    /// The full view of an IDC, including its distributions and attached files; it is used both to
    /// return IDCs and to receive new ones from clients.
    /// </summary>
    public class IDCModel : BaseModel<IDC>
    {
        #region Properties
         /// <summary>
         /// Starts with empty lists, so a model built without an entity can still be enumerated by
         /// MakeFilledDomainEntity and saveAttachFiles.
         /// </summary>
         public IDCModel()
        {
            this.fileAttachs = new List<AttachedFileModel>();
            this.distributions = new List<IDCDistributionModel>();
        }

        
        public IDCModel(IDC d)
        {
            this.FillFromDomainEntity(d);
        }

        
        public int entityId { get; set; }
        public int entityType { get; set; }

        public Guid projectId { get; set; }

        public int desciplineId { get; set; }

        public string desciplineName { get; set; }

        public IDCStatus status { get; set; }

        public string fileDirection { get; set; }

        public string creationUser { get; set; }

        public List<AttachedFileModel> fileAttachs { get; set; }

        public List<IDCDistributionModel> distributions { get; set; }


        #endregion

        #region Overrrides Methods
        /// <summary>
        /// Works like the summary model's reload: fills from the stored IDC with this id, or leaves
        /// the model unchanged if it cannot be loaded.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            IdcManager manager = new IdcManager();
            IDC entity = manager.MakeIDCInstance();
            entity.ID = this.id;

            if (entity.FillFromContext())
            {
                this.FillFromDomainEntity(entity);
            }
        }

        /// <summary>
        /// Replaces both lists rather than appending to them. Distributions are converted one by
        /// one, and attachments are fetched separately by the IDC's id with the IDC entity type.
        /// </summary>
        public override void FillFromDomainEntity(IDC entity)
        {
            AttachFileManager manager = new AttachFileManager();
            base.FillFromDomainEntity(entity);
            this.creationDate = entity.CreationDate;
           
            this.desciplineName = entity.DesciplineName;
            this.desciplineId = entity.DesciplineID;
            this.projectId = entity.ProjectID;
            this.creationUser = entity.CreationUserName;
            this.fileDirection = entity.FileDirection;
            this.status = entity.Status;
            this.entityId = entity.EntityID;
            this.entityType = (int)entity.EntityType;
            this.description = entity.Description;
            this.distributions = entity.IDCDistributions
                .Select(a => new IDCDistributionModel(a))
                .ToList();

            this.fileAttachs = manager.GetAttachedFiles(entity.ID, EntityType.IDC)
                                                 .Select(a => new AttachedFileModel(a))
                                                 .ToList();

        }

        /// <summary>
        /// Builds a new, unsaved IDC from client input. The id and creation fields are not copied,
        /// and the status is always set to Initiated whatever the model holds. Each distribution
        /// model becomes a new distribution in state New, added to the IDC's list.
        /// </summary>
        public IDC MakeFilledDomainEntity()
        {
            IdcManager manager = new IdcManager();
            IDC idcEntity = manager.MakeIDCInstance();

            idcEntity.Status = Cyrovio.Common.BusinessLayer.Enums.IDCStatus.Initiated;
            idcEntity.DesciplineID = this.desciplineId;
            idcEntity.ProjectID = this.projectId;
            idcEntity.Description = this.description;
            idcEntity.FileDirection = this.fileDirection;
            idcEntity.EntityID = this.entityId;
            idcEntity.EntityType = (Cyrovio.Common.BusinessLayer.Enums.EntityType)this.entityType;
            
            foreach (IDCDistributionModel dist in this.distributions)
            {
                IDCDistribution newd = idcEntity.MakeIDCDistribution();
                // Every distribution must have a discipline set; a null discipline throws here.
                newd.DesciplineID = dist.discipline.id;
                // A response status of 0 means the client gave none and is replaced by NoComment;
                // any other value is cast as-is.
                newd.ResponseStatus = (Cyrovio.Common.BusinessLayer.Enums.IDCResponseStatus)(dist.responseStatus == 0 ? (int)Cyrovio.Common.BusinessLayer.Enums.IDCResponseStatus.NoComment : dist.responseStatus);
                // ToLocalTime treats a value whose kind is unspecified as UTC, so a due date
                // parsed without a zone is shifted by the server's offset.
                newd.DueDate = dist.dueDate?.ToLocalTime();
                newd.Comment = dist.comment;
                newd.State = Cyrovio.Common.BusinessLayer.States.New;
                idcEntity.IDCDistributions.Add(newd);
            }
            return idcEntity;
        }

        /// <summary>
        /// Saves a new attached-file record for each file, tagged with the given IDC id and the IDC
        /// entity type. Stops at the first failed save and returns false, leaving files saved
        /// before it in place. Returns true when there are no files.
        /// </summary>
        public  bool saveAttachFiles(ref List<ServerError> error,int idcId)
        {
            // add to attachement table
            if (this.fileAttachs.Count > 0)
            {
                var mngr = new AttachFileManager();
                foreach (AttachedFileModel fileModel in this.fileAttachs)
                {
                    Cyrovio.AttachFile.BusinessLayer.AttachedFile loadFileEntity = fileModel.MakeFilledDomainEntity();
                    loadFileEntity.EntityID = idcId;
                    loadFileEntity.EntityType = EntityType.IDC;

                    bool ret = loadFileEntity.Save(ref error);
                    if (!ret)
                        return ret;
                }

            }
            return true;
        }

        /// <summary>
        /// Only the id is read from the model; the returned IDC holds whatever FillFromContext
        /// loads for it, and that call's result is not checked.
        /// </summary>
        public IDC MakeFillDelete()
        {
            IdcManager manager = new IdcManager();
            IDC idcEntity = manager.MakeIDCInstance();
            idcEntity.ID = this.id;
            idcEntity.FillFromContext();
            return idcEntity;
        }

        #endregion
    }

    /// <summary>
    /// The file name, path and size of a file attached to an entity.
    /// </summary>
    public class AttachedFileModel : BaseModel<Cyrovio.AttachFile.BusinessLayer.AttachedFile>
    {
        #region Properties

        public AttachedFileModel()
        {
        }


        public AttachedFileModel(Cyrovio.AttachFile.BusinessLayer.AttachedFile d)
        {
            this.FillFromDomainEntity(d);
        }

        public string fileName { get; set; }

        

        public string path { get; set; }

        public int fileSize { get; set; }

        #endregion

        #region Override Methods
        /// <summary>
        /// Loads the stored file by the model's id; if loading fails, the model stays unchanged.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            AttachFileManager manager = new AttachFileManager();
            Cyrovio.AttachFile.BusinessLayer.AttachedFile entity = manager.MakeAttachedFileInstance();
            entity.ID = id;
            if (entity.FillFromContext())
            {
                this.FillFromDomainEntity(entity);
            }

        }

        public override void FillFromDomainEntity(Cyrovio.AttachFile.BusinessLayer.AttachedFile entity)
        {
            base.FillFromDomainEntity(entity);
            this.fileName = entity.FileName;
            this.path = entity.Path;
            this.fileSize = entity.FileSize;
        }


        /// <summary>
        /// Creates a new file entity that carries only size, name and path. The owning entity is
        /// not set here; saveAttachFiles sets EntityID and EntityType before saving.
        /// </summary>
        public Cyrovio.AttachFile.BusinessLayer.AttachedFile MakeFilledDomainEntity()
        {
            //set entity values
            AttachFileManager manager = new AttachFileManager();
            Cyrovio.AttachFile.BusinessLayer.AttachedFile loadFileEntity = manager.MakeAttachedFileInstance();
            loadFileEntity.FileSize = this.fileSize;
            loadFileEntity.FileName = this.fileName;
            loadFileEntity.Path = this.path;
            return loadFileEntity;
        }
        #endregion
    }
}
