/*
 * Entity Framework row for one procurement item listed on an MRP. It joins TMRP and
 * TProcurementItem through MRPID and ItemID and carries quantity, estimates and attachment
 * details. It also references a t000Units row.
 */
namespace Cyrovio.Procurement.DataAccessLayer {
    using System;
    
    using Cyrovio.Common.DataAccessLayer;
    
    public class TMRPItem : IEntity
    {
        public int ID { get; set; }
        public int ItemID { get; set; }
        public int MRPID { get; set; }
    
        public string TagNo { get; set; }
        /// <summary>
        /// Quantity, price, weight and contingency are nullable, so an item can be listed before it
        /// is estimated; weight is a double, while the money figures are decimals.
        /// </summary>
        public Nullable<decimal> Quantity { get; set; }
        public Nullable<decimal> ESTUnitPrice { get; set; }
        public Nullable<int> ESTCurrencyID { get; set; }
        public Nullable<double> ESTWeight { get; set; }
        public Boolean NeedCertificate { get; set; }
        public Nullable<decimal> Contigency { get; set; }

        public string Description { get; set; }

        public Nullable<int> LastAttachID { get; set; }
        public string LastAttachedURL { get; set; }
        public string Path { get; set; }

        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual t000Units t000Units { get; set; }
        public virtual TMRP TMRP { get; set; }
        public virtual TProcurementItem TProcurementItem { get; set; }

    }

}
