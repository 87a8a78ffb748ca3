/*
 * Moves an organization position between the API and the business layer, showing its user,
 * position and discipline as id-and-title lookups. A model is filled from a given entity, or by id
 * through the parameterless fill, which gets a fresh instance from a SecurityManager and loads it
 * from context. MakeFilledDomainEntity loads the stored record by id and lays the posted lookup
 * ids over it. MakeFillDelete only loads the record.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer.SecurityManagement;

namespace Cyrovio.Api.Baseinfo.Models
{
    public class OrganizationPositionModel : BaseModel<OrganizationPosition>
    {
        public OrganizationPositionModel() : base() { }
        public OrganizationPositionModel(OrganizationPosition m) : base()
        {
            FillFromDomainEntity(m);
        }

        public LookupValue user { get; set; }
        public LookupValue position { get; set; }
        public LookupValue discipline { get; set; }

        public override void FillFromDomainEntity()
        {
            var m = new SecurityManager();
            var i = m.MakeOrganizationPositionInstance();
            i.ID = this.id;
            // Only a successful load is copied. Otherwise the model keeps the values it already
            // has.
            if (i.FillFromContext())
                FillFromDomainEntity(i);
        }

        public override void FillFromDomainEntity(OrganizationPosition entity)
        {
            base.FillFromDomainEntity(entity);
            this.user = new LookupValue() { id = entity.UserID, title = entity.UserFullName };
            this.position = new LookupValue() { id = entity.PositionID, title = entity.PositionTitle };
            this.discipline = new LookupValue() { id = entity.OrganizationRoleID, title = entity.OrganizationRole };
        }

        public OrganizationPosition MakeFilledDomainEntity()
        {
            var s = new SecurityManager();
            var i = s.MakeOrganizationPositionInstance();
            i.ID = this.id;
            i.FillFromContext();
            // A missing lookup writes 0 instead of throwing. For example, a post without
            // discipline sets OrganizationRoleID to 0.
            i.OrganizationRoleID = discipline == null ? 0 : discipline.id;
            i.PositionID = position == null ? 0 : position.id;
            i.UserID = user == null ? 0 : user.id;
            return i;
        }

        public OrganizationPosition MakeFillDelete()
        {
            var s = new SecurityManager();
            var e = s.MakeOrganizationPositionInstance();
            e.ID = this.id;
            e.FillFromContext();
            return e;
        }
    }
}
