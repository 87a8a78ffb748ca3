/*
 * Holds one transmittal of vendor documents under a contract and owns the document issues sent on
 * it.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A transmittal of vendor documents under a contract; TransmittalType holds an
    /// Enums.VendorTransmittalType value.
    /// </summary>
    public class TVendorTransmittal : IEntity
    {
        public TVendorTransmittal()
        {
            this.TVendorTransmittalDocuments = new HashSet<TVendorTransmittalDocument>();
        }

        public int ID { get; set; }
        public int ContractID { get; set; }
        /// <summary>
        /// ProjectID is required here even though the contract's own ProjectID is optional, so each
        /// transmittal holds its own value instead of reading it through TContract.
        /// </summary>
        public Guid ProjectID { get; set; }
        public string TransmittalNo { get; set; }
        public DateTime TransmittalDate { get; set; }
        /// <summary>
        /// TransmittalType is a byte column, so an enum value must be cast when it is set and when
        /// it is read.
        /// </summary>
        public byte TransmittalType { get; set; }
        public string Description { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual TContract TContract { get; set; }
        public virtual ICollection<TVendorTransmittalDocument> TVendorTransmittalDocuments { get; set; }
    }
}
