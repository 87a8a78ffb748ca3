/*
 * An API model mirroring a PrimaveraDocument. The constructor that takes an entity copies its
 * fields at once. The parameterless FillFromDomainEntity instead loads the document whose id is
 * already set on the model, through PrimaveraManager.
 */
namespace Cyrovio.Api.Task.Models
{
    #region Usings
    using System.ComponentModel.DataAnnotations;

    using Cyrovio.Api.Common.Models;
    using Cyrovio.Contract.BusinessLayer;
    using Cyrovio.Primavera.BusinessLayer; 
    #endregion

    public class PrimaveraDocumentModel : BaseModel<PrimaveraDocument>
    {
        #region Ctor

        public PrimaveraDocumentModel()
        {
        }

        public PrimaveraDocumentModel(PrimaveraDocument d)
        {
            this.FillFromDomainEntity(d);
        }

        #endregion

        #region Properties

        public string documentNo { get; set; }
        public string project { get; set; }
        public double? weight { get; set; }
        public double? subWeight { get; set; }
        public string classDoc { get; set; }
        public int? projectId { get; set; }
        #endregion

        #region Overrides

        /// <summary>
        /// id must be set beforehand. If FillFromContext returns false, the model keeps its current
        /// values.
        /// </summary>
        public override void FillFromDomainEntity()
        {
            var manager = new PrimaveraManager();
            var dom = manager.MakeDocumentInstance();
            dom.ID = this.id;
            if (dom.FillFromContext())
                this.FillFromDomainEntity(dom);
        }

        /// <summary>
        /// Base fields are copied first, then the document fields. Class maps to classDoc,
        /// SubcontractorWeight to subWeight and ProjectTitle to project.
        /// </summary>
        public override void FillFromDomainEntity(PrimaveraDocument entity)
        {
            base.FillFromDomainEntity(entity);
            this.classDoc = entity.Class;
            this.projectId = entity.ProjectID;
            this.project = entity.ProjectTitle;
            this.subWeight = entity.SubcontractorWeight;
            this.weight = entity.Weight;
            this.documentNo = entity.DocumentNo;
        }
        #endregion

    }
}
