namespace Cyrovio.Idc.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// One discipline's part in a check: what is asked of it and its reply.
    /// </summary>
    public class TIDCDistribution : IEntity
    {
        public int ID { get; set; }
        public int IDCID { get; set; }
        public int DesciplineID { get; set; }
        public byte ResponseStatus { get; set; }
        public Nullable<DateTime> DueDate { get; set; }
        public string Comment { get; set; }
        public string ReplyComment { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public bool IsCompleted { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TIDC TIDC { get; set; }

        /// <summary>
        /// t100SecurityUsers is the creator, t100SecurityUsers1 the last modifier.
        /// </summary>
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers1 { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
