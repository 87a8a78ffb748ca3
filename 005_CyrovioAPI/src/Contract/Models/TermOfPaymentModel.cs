/*
 * Converts a contract's payment term between the API model and the ContractTermOfPayment entity,
 * following the same load-by-id pattern as the other contract models. The payment type travels
 * over the API as a plain int and is cast to and from the PaymentType enum, and MakeFillDelete
 * only calls FillFromContext for the id.
 */
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.Contract.BusinessLayer;

namespace Cyrovio.Api.Contract.Models
{
    public class TermOfPaymentModel : BaseModel<ContractTermOfPayment>
    {
        public TermOfPaymentModel()
        {
        }

        public TermOfPaymentModel(ContractTermOfPayment c)
        {
            FillFromDomainEntity(c);
        }

		public int contractId { get; set; }
		
        public decimal? percent { get; set; }
        public int paymentType { get; set; }
        public override void FillFromDomainEntity()
        {
            var _cm = new ContractManager();
            var c = _cm.MakeTermOfPaymentInstance();
            c.ID = id;
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }

        public override void FillFromDomainEntity(ContractTermOfPayment entity)
        {
            base.FillFromDomainEntity(entity);
            contractId = entity.ContractID;
            percent = entity.Percent;
            // The enum is exposed as its underlying int so the client sends and receives a number.
            paymentType = (int) entity.PaymentType;
            description = entity.Description;
        }


        public ContractTermOfPayment MakeFilledDomainEntity()
        {

            var _cm = new ContractManager();
            var c = _cm.MakeTermOfPaymentInstance();
            c.ID = id;
            // The return value is ignored; an unmatched id still produces an entity with that ID
            // and the model's fields.
            c.FillFromContext();
            
			c.ContractID=contractId;
			c.Description=description;
			c.Percent=percent;
            
            // A C# enum cast accepts any int, so a number with no matching PaymentType member is
            // stored without complaint.
            c.PaymentType = (Cyrovio.Common.BusinessLayer.Enums.PaymentType)paymentType;
            return c;
        }


        public ContractTermOfPayment MakeFillDelete()
		{
            
            var _cm = new ContractManager();
            var c = _cm.MakeTermOfPaymentInstance();
            c.ID = id;
            c.FillFromContext();
            
            return c;
        }
    }
}
