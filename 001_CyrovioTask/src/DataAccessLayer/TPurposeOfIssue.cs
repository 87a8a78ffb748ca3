/*
 * Lookup row that TPCTLevel and TTransmittalDocument both point to by PurposeOfIssueID. Its two
 * collections are the reverse side of those links.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    
    public class TPurposeOfIssue
    {
        public TPurposeOfIssue()
        {
            this.TPCTLevels = new HashSet<TPCTLevel>();
            this.TTransmittalDocuments = new HashSet<TTransmittalDocument>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Type is a byte code, so values run from 0 to 255, and nothing here restricts them
        /// further.
        /// </summary>
        public byte Type { get; set; }
    
        public virtual ICollection<TPCTLevel> TPCTLevels { get; set; }
        public virtual ICollection<TTransmittalDocument> TTransmittalDocuments { get; set; }
    }
}
