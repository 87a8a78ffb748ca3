/*
 * Entity Framework row for a TBE on one MRP, through MRPID and TMRP, with version and file
 * metadata. Its TTBERankings collection holds the per-vendor rankings and is seeded as an empty
 * HashSet, so rankings can be added before the TBE is saved.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;
    
    using Cyrovio.Common.DataAccessLayer;

    public class TTBE : IEntity
    {
        public TTBE()
        {
            this.TTBERankings = new HashSet<TTBERanking>();
        }
    
        public int ID { get; set; }
        public string TBENo { get; set; }
        public System.DateTime TBEDate { get; set; }

        public int MRPID { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string TBEVersion { get; set; }
        public Nullable<int> FileSize { get; set; }


        public virtual TMRP TMRP { get; set; }
        public virtual ICollection<TTBERanking> TTBERankings { get; set; }
    }
}
