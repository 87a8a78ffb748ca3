/*
 * Database row for one approval flow record of an entity, identified by EntityID together with
 * EntityType. OfferApprovalFlow wraps it, mapping the byte EntityType to an enum and filling the
 * creation stamps.
 */
namespace Cyrovio.Procurement.DataAccessLayer
{
    using System;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TApprovalFlow : IEntity
    {
        public int ID { get; set; }
        public int EntityID { get; set; }
        public byte EntityType { get; set; }
        public int FlowState { get; set; }
        public string FileDirection { get; set; }
        public string Comment { get; set; }
        public Nullable<int> ExpertUserID { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
    }
}
