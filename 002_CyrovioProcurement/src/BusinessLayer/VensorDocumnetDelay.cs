/*
 * Plain holder comparing planned and actual dates for one vendor document. After the rfq date,
 * each plan field pairs with the act field of the same suffix, for Offer 0–2, Tc 0–2 and TBE. All
 * dates are nullable, so a missing milestone stays null.
 */
namespace Cyrovio.Procurement.BusinessLayer
{
    using System;

    public class VensorDocumnetDelay
    {
        public VensorDocumnetDelay() { }

        public String vendor { set; get; }
        public String docNo { set; get; }
        public DateTime? rfq { set; get; }
        public DateTime? planOffer0 { set; get; }
        public DateTime? actOffer0 { set; get; }
        public DateTime? planOffer1 { set; get; }
        public DateTime? actOffer1 { set; get; }
        public DateTime? planOffer2 { set; get; }
        public DateTime? actOffer2 { set; get; }
        public DateTime? planTc0 { set; get; }
        public DateTime? actTc0 { set; get; }
        public DateTime? planTc1 { set; get; }
        public DateTime? actTc1 { set; get; }
        public DateTime? planTc2 { set; get; }
        public DateTime? actTc2 { set; get; }
        public DateTime? planTBE { set; get; }
        public DateTime? actTBE { set; get; }
    }
}
