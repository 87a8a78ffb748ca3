/*
 * Plain holder for one vendor's bidding state: qualification and decline flags plus correspondence
 * letter details; unlike the T classes it is not an IEntity.
 */
namespace Cyrovio.Procurement.BusinessLayer
{
    using System;

    public class MRPVendorBidding
    {
        public int Id { get; set; }
        public Boolean? IsQualified { get; set; }
        public Boolean IsDecline  { get; set; }
        public Int32 ?CorespondenceType { get; set; }
        public bool? Direction { get; set; }
        public string LetterNo { get; set; }
        public DateTime? LetterDate { get; set; }
        public string Vendor { get; set; }
    }
}
