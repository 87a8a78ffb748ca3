/*
 * Converts a contract VPIS record between the API model and the VPIS entity, following the same
 * fill-by-id pattern as the other contract models. The discipline is carried as an id/title
 * LookupValue, and the plan date is turned to server local time on the way in. MakeFillDelete only
 * calls FillFromContext for the id.
 */
using System;
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.Contract.BusinessLayer;

namespace Cyrovio.Api.Contract.Models
{
    public class VPISModel : BaseModel<VPIS>
    {
        public VPISModel()
        {
        }

        public VPISModel(VPIS c)
        {
            FillFromDomainEntity(c);
        }

		public int contractId { get; set; }
		
        public string classification { get; set; }
        public string documentNo { get; set; }

        public DateTime? planDate { get; set; }
        public LookupValue descipline { get; set; }


        public override void FillFromDomainEntity()
        {
            var _cm = new ContractManager();
            var c = _cm.MakeVPISInstance();
            c.ID = id;
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }

        public override void FillFromDomainEntity(VPIS entity)
        {
            base.FillFromDomainEntity(entity);
            contractId = entity.ContractID;
            classification = entity.Classification;
            documentNo = entity.DocumentNo;
            planDate = entity.PlanDate;
            description = entity.Description;
            // Id and name are paired so the client can show the discipline without a second
            // lookup.
            descipline=new LookupValue
            {
                id = entity.DesciplineID,
                title = entity.DesciplineName
            };
        }


        public VPIS MakeFilledDomainEntity()
        {
            
            var _cm = new ContractManager();
            var c = _cm.MakeVPISInstance();
            c.ID = id;
            // The result is ignored, so an unknown id still yields an entity with that ID and the
            // model's fields.
            c.FillFromContext();
            
			c.ContractID=contractId;
			c.Description=description;
			c.DocumentNo=documentNo;
			c.Classification=classification;
			// ToLocalTime treats an unspecified-kind value as UTC, so a date sent as midnight UTC
			// may land on the previous or next local day.
			c.PlanDate=planDate==null?(DateTime?)null:planDate.Value.ToLocalTime();
			// Unlike the other models, both the discipline id and its name are written back, and
			// descipline must be non-null since it is read unchecked.
			c.DesciplineID=descipline.id;
			c.DesciplineName=descipline.title;
            return c;
        }


        public VPIS MakeFillDelete()
		{
            
            var _cm = new ContractManager();
            var c = _cm.MakeVPISInstance();
            c.ID = id;
            c.FillFromContext();
            
            return c;
        }
    }
}
