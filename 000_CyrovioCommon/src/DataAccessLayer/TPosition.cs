/*
 * A position with an optional parent, listing the organisation and project assignments that use
 * it.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Organisation and project positions in one list; IsProjectized marks the project ones.
    /// </summary>
    public class TPosition
    {
        public TPosition()
        {
            // Both collections start empty, so a new position can be assigned before it is saved.
            this.TOrganizationPositions = new HashSet<TOrganizationPosition>();
            this.TProjectPositions = new HashSet<TProjectPosition>();
        }

        public int ID { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// Null for a position with no parent.
        /// </summary>
        public Nullable<int> ParentID { get; set; }
        public bool IsProjectized { get; set; }

        public virtual ICollection<TOrganizationPosition> TOrganizationPositions { get; set; }
        public virtual ICollection<TProjectPosition> TProjectPositions { get; set; }
    }
}
