/*
 * Entity for a discipline role, linked to the checks it originated and the distributions addressed
 * to it.
 */
namespace Cyrovio.Idc.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Organisation role (discipline), read only here: the originating and the replying
    /// disciplines of checks.
    /// </summary>
    public class t100SecutityUserType
    {
        public t100SecutityUserType()
        {
            // The collections start empty rather than null, so they can be enumerated at once.
            this.TIDCs = new HashSet<TIDC>();
            this.TIDCDistributions = new HashSet<TIDCDistribution>();
        }

        public int UserTypeID { get; set; }
        public Nullable<int> Parent { get; set; }
        public string UserTypeName { get; set; }
        public int TypeID { get; set; }
        public System.DateTime DateIn { get; set; }
        public Nullable<System.DateTime> DateUpDate { get; set; }
        public bool Disable { get; set; }
        /// <summary>
        /// ProjectID is nullable, so a role need not belong to any project.
        /// </summary>
        public Nullable<System.Guid> ProjectID { get; set; }
        public string Code { get; set; }

        public virtual ICollection<TIDC> TIDCs { get; set; }
        public virtual ICollection<TIDCDistribution> TIDCDistributions { get; set; }
    }
}
