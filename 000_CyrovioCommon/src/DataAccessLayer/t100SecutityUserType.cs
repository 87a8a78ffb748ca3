/*
 * Organisation role row. It meets IEntity through aliases that read and write UserTypeID and
 * DateIn. Roles form a tree: Parent holds the parent's key, t100SecutityUserType2 is the single
 * parent row, and t100SecutityUserType1 is the collection of children.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Organisation role: discipline and section at once, in a tree through Parent.
    /// </summary>
    public class t100SecutityUserType : IEntity
    {
        public t100SecutityUserType()
        {
            this.t100SecutityUserType1 = new HashSet<t100SecutityUserType>();
            this.TOrganizationPositions = new HashSet<TOrganizationPosition>();
            this.TProjectPositions = new HashSet<TProjectPosition>();
        }

        public int UserTypeID { get; set; }
        public Nullable<int> Parent { get; set; }
        public string UserTypeName { get; set; }
        public int TypeID { get; set; }
        public System.DateTime DateIn { get; set; }
        public Nullable<System.DateTime> DateUpDate { get; set; }
        /// <summary>
        /// True marks an inactive role, the reverse sense of Enable on users.
        /// </summary>
        public bool Disable { get; set; }
        /// <summary>
        /// Null when the role belongs to no project.
        /// </summary>
        public Nullable<System.Guid> ProjectID { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Not mapped: aliases of UserTypeID and DateIn under the names IEntity gives them.
        /// </summary>
        public int ID { get => UserTypeID; set => UserTypeID = value; }
        /// <summary>
        /// Unlike on t100SecurityUsers, setting CreationDate here is kept: it writes DateIn.
        /// </summary>
        public DateTime CreationDate { get => DateIn; set => DateIn = value; }

        public virtual ICollection<t100SecutityUserType> t100SecutityUserType1 { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType2 { get; set; }
        public virtual ICollection<TOrganizationPosition> TOrganizationPositions { get; set; }
        public virtual ICollection<TProjectPosition> TProjectPositions { get; set; }
    }
}
