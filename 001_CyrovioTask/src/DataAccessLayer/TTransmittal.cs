/*
 * Heads a transmittal for one project and customer and owns its TTransmittalDocument rows. The
 * creation and last-modified fields sit next to two user links, and IEntity ties it to the shared
 * data layer.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;
    
    public class TTransmittal: IEntity
    {
        public TTransmittal()
        {
            // The document set starts empty so lines can be added to a new transmittal before it
            // is saved.
            this.TTransmittalDocuments = new HashSet<TTransmittalDocument>();
        }
    
        public int ID { get; set; }
        public string TransmittalNo { get; set; }
        public System.DateTime TransmittalDate { get; set; }
        public System.Guid ProjectID { get; set; }
        public System.Guid CustomerID { get; set; }
        public string Description { get; set; }
        public byte TransmittalType { get; set; }
        /// <summary>
        /// CopiedTransmittalID refers to another transmittal by id only. No navigation matches it,
        /// so reading that source transmittal takes a separate query.
        /// </summary>
        public Nullable<int> CopiedTransmittalID { get; set; }
        /// <summary>
        /// IsArchived is a nullable bool, so readers must decide how to treat null as well as true
        /// and false.
        /// </summary>
        public Nullable<bool> IsArchived { get; set; }
        public int CreationUserID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }
    
        public virtual ICollection<TTransmittalDocument> TTransmittalDocuments { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers1 { get; set; }
    }
}
