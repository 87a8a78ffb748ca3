/*
 * Maps one PCT level row together with its conditions and its purpose of issue.
 */
namespace Cyrovio.BaseInfo.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;

    public class TPCTLevel : IEntity
    {
        /// <summary>
        /// The condition collection starts empty, so conditions can be attached before the first
        /// save.
        /// </summary>
        public TPCTLevel()
        {
            this.TPCTConditions = new HashSet<TPCTCondition>();
        }

        public int ID { get; set; }
        public Guid ProjectID { get; set; }
        public Guid CustomerID { get; set; }
        public string Class { get; set; }
        public int PurposeOfIssueID { get; set; }
        /// <summary>
        /// PCT is a non-nullable double, so an unset level reads 0.
        /// </summary>
        public double PCT { get; set; }
        public DateTime CreationDate { get; set; }

        public virtual ICollection<TPCTCondition> TPCTConditions { get; set; }
        public virtual TPurposeOfIssue TPurposeOfIssue { get; set; }
    }
}
