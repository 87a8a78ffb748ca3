/*
 * Entity Framework row for a CBE that belongs to one MRP through MRPID and TMRP, carrying file
 * metadata and a set of TCBEPricing rows. The constructor seeds TCBEPricings with an empty
 * HashSet, so pricing rows can be added to a new object without a null check.
 */
namespace Cyrovio.Procurement.DataAccessLayer {

    using System;
    using System.Collections.Generic;

    using Cyrovio.Common.DataAccessLayer;

    public class TCBE : IEntity
    {
        public TCBE()
        {
            this.TCBEPricings = new HashSet<TCBEPricing>();
        }
    
        public int ID { get; set; }
        public string CBENO { get; set; }
        public System.DateTime CBEDate { get; set; }

        public int MRPID { get; set; }
        public string CBEVersion { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public string FileName { get; set; }
        public string FilePath { get; set; }
        public Nullable<int> FileSize { get; set; }

        public virtual ICollection<TCBEPricing> TCBEPricings { get; set; }
        public virtual TMRP TMRP { get; set; }
    }

}
