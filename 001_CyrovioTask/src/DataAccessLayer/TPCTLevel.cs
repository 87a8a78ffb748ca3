/*
 * Stores a PCT number for one project, customer, Class and purpose of issue, and owns its
 * TPCTCondition rows.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    
    public class TPCTLevel
    {
        public TPCTLevel()
        {
            // An empty set lets conditions be added to a new level before saving without a null
            // check.
            this.TPCTConditions = new HashSet<TPCTCondition>();
        }
    
        public int ID { get; set; }
        public System.Guid ProjectID { get; set; }
        public System.Guid CustomerID { get; set; }
        public string Class { get; set; }
        public int PurposeOfIssueID { get; set; }
        public double PCT { get; set; }
        public System.DateTime CreationDate { get; set; }
    
        /// <summary>
        /// Virtual so that EF can load the conditions lazily on first access when proxies are
        /// enabled.
        /// </summary>
        public virtual ICollection<TPCTCondition> TPCTConditions { get; set; }
        public virtual TPurposeOfIssue TPurposeOfIssue { get; set; }
    }
}
