/*
 * Holds one purchase-order row as an Entity Framework entity. Its scalar columns sit beside
 * navigation properties that reach its currency unit, item lines, payment terms, vendor print
 * index lines and transmittals. The child collections start empty, so a new contract can gather
 * children before it is saved.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A purchase order placed with one vendor of an MRP (MRPVendorID, a procurement TMRPVendor row).
    /// </summary>
    public class TContract : IEntity
    {
        /// <summary>
        /// Each child collection is set to an empty HashSet, so code can add to it on a new,
        /// unsaved contract without first checking for null.
        /// </summary>
        public TContract()
        {
            this.TContractItems = new HashSet<TContractItem>();
            this.TContractTermOfPayments = new HashSet<TContractTermOfPayment>();
            this.TVPISs = new HashSet<TVPIS>();
            this.TVendorTransmittals = new HashSet<TVendorTransmittal>();
        }

        public int ID { get; set; }
        public int MRPVendorID { get; set; }
        public Nullable<Guid> ProjectID { get; set; }
        /// <summary>
        /// PONo is free text, while PODate is a non-nullable DateTime. A contract built in code
        /// therefore carries DateTime.MinValue until a date is set.
        /// </summary>
        public string PONo { get; set; }
        public DateTime PODate { get; set; }
        public string Subject { get; set; }
        public Nullable<DateTime> EffectivenessDate { get; set; }
        public Nullable<DateTime> CancelationDate { get; set; }
        public Nullable<DateTime> InstallationDate { get; set; }
        public Nullable<DateTime> KOMDate { get; set; }
        public Nullable<DateTime> DeliveryDate { get; set; }
        public Nullable<double> Duration { get; set; }
        public Nullable<int> DurationUnit { get; set; }
        public Nullable<int> TermsOfEffectivness { get; set; }
        /// <summary>
        /// The contract-level prices, rate and item totals are all optional and are stored as
        /// given; nothing in this class derives one from another.
        /// </summary>
        public Nullable<decimal> BasePrice { get; set; }
        public Nullable<decimal> CurrencyPrice { get; set; }
        public Nullable<decimal> ExchangeRate { get; set; }
        public Nullable<decimal> ItemsBasePrice { get; set; }
        public Nullable<decimal> ItemCurrencyPrice { get; set; }
        public Nullable<int> CurrencyUnitID { get; set; }
        public string TermsOfDelivery { get; set; }
        /// <summary>
        /// The creation pair is required, while the last-modified pair is nullable.
        /// </summary>
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual t000Units t000Units { get; set; }
        public virtual ICollection<TContractItem> TContractItems { get; set; }
        public virtual ICollection<TContractTermOfPayment> TContractTermOfPayments { get; set; }
        public virtual ICollection<TVPIS> TVPISs { get; set; }
        public virtual ICollection<TVendorTransmittal> TVendorTransmittals { get; set; }
    }
}
