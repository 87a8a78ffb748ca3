/*
 * Records one approval entry on a TTask through TaskID, with a byte-coded FlowState and a comment.
 * Its two user links sit beside the nullable ExpertUserID and the required CreationUserID.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;
    
    public class TTaskApproval: IEntity
    {
        public int ID { get; set; }
        public int TaskID { get; set; }
        public byte FlowState { get; set; }
        public string FileDirection { get; set; }
        public string Comment { get; set; }
        public Nullable<int> ExpertUserID { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
    
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers1 { get; set; }
        public virtual TTask TTask { get; set; }
    }
}
