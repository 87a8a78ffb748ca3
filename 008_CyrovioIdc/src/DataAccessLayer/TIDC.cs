/*
 * Entity row for one check, with links to its per-discipline distributions, its creating user and
 * its originating discipline; IdcManager filters these rows by project, entity, status and
 * discipline.
 */
namespace Cyrovio.Idc.DataAccessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// An inter-discipline check: a record (EntityID of EntityType) sent by one discipline to
    /// others for review.
    /// </summary>
    public class TIDC : IEntity
    {
        public TIDC()
        {
            // The collection starts empty rather than null, so a new check can take distributions
            // before saving and code can enumerate it without a null check.
            this.TIDCDistributions = new HashSet<TIDCDistribution>();
        }

        public int ID { get; set; }
        public int EntityID { get; set; }
        /// <summary>
        /// Holds an EntityType enum value cast to byte, such as MRP or PlannedTask as IdcManager
        /// compares it.
        /// </summary>
        public byte EntityType { get; set; }
        public Guid ProjectID { get; set; }
        public int DesciplineID { get; set; }
        public string Description { get; set; }
        public string FileDirection { get; set; }
        /// <summary>
        /// Holds an IDCStatus value cast to byte; IdcManager matches it against Initiated and
        /// Finshed.
        /// </summary>
        public byte Status { get; set; }
        public int CreationUserID { get; set; }
        public DateTime CreationDate { get; set; }
        public Nullable<DateTime> LastModifiedDate { get; set; }
        public Nullable<int> LastModifiedUserID { get; set; }

        public virtual ICollection<TIDCDistribution> TIDCDistributions { get; set; }
        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
