namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// An approval step recorded against any entity, identified by EntityID plus EntityType (the
    /// table procurement shares).
    /// </summary>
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
        public DateTime CreationDate { get; set; }
    }
}
