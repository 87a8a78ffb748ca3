/*
 * Maps a project position between the API and the business layer. It holds a project lookup keyed
 * by Guid, plus user, position and an optional discipline, each as an id-and-title lookup. Reads
 * fill the model from an entity, or load one by id. MakeFilledDomainEntity loads the stored record
 * by id, then writes the posted lookup ids over it. MakeFillDelete only loads the record by id.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.SecurityManagement;

namespace Cyrovio.Api.Baseinfo.Models
{
    public class ProjectPositionModel : BaseModel<ProjectPosition>
    {
        public ProjectPositionModel() : base() { }
        public ProjectPositionModel(ProjectPosition m) : base()
        {
            FillFromDomainEntity(m);
        }
        
        public LookupGuidValue project { get; set; }
        public LookupValue user { get; set; }
        public LookupValue position { get; set; }
        public LookupValue discipline { get; set; }

        public override void FillFromDomainEntity()
        {
            var m = new SecurityManager();
            var i = m.MakeProjectPositionInstance();
            i.ID = this.id;
            // The model is filled only if the load by id succeeds.
            if (i.FillFromContext())
                FillFromDomainEntity(i);
        }

        public override void FillFromDomainEntity(ProjectPosition entity)
        {
            base.FillFromDomainEntity(entity);
            this.project = new LookupGuidValue() { id = entity.ProjectID, title=entity.ProjectName };
            this.user = new LookupValue() { id = entity.UserID, title = entity.UserFullName };
            this.position = new LookupValue() { id = entity.PositionID, title = entity.PositionTitle };
            // A position without a discipline reads as an empty lookup rather than null. Posted
            // back unchanged, its id goes through the null-discipline branch in
            // MakeFilledDomainEntity.
            this.discipline = !entity.DisciplineID.HasValue ? new LookupValue() : new LookupValue() { id = entity.DisciplineID.Value, title=entity.DisciplineTitle };
        }

        public ProjectPosition MakeFilledDomainEntity()
        {
            var s = new SecurityManager();
            var i = s.MakeProjectPositionInstance();
            i.ID = this.id;
            i.FillFromContext();
            // Discipline stays optional: a missing lookup, or the empty one sent for no discipline,
            // stores null, unlike position and user, which fall back to 0.
            i.DisciplineID = discipline == null || discipline.id == 0 ? (int?)null : discipline.id;
            i.PositionID = position == null ? 0 : position.id;
            // Project is read without a null check, so every post must include it.
            i.ProjectID = project.id;
            i.UserID = user == null ? 0 : user.id;
            return i;
        }

        /// <summary>
        /// Returns the stored record by id with nothing changed, ready to delete.
        /// </summary>
        public ProjectPosition MakeFillDelete()
        {
            var s = new SecurityManager();
            var i = s.MakeProjectPositionInstance();
            i.ID = this.id;
            i.FillFromContext();
            return i;
        }
    }
}
