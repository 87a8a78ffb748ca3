/*
 * Joins a user, a position and an organisation role. The three navigation properties load the rows
 * behind those keys, so one row places one user in one position within one role.
 */
namespace Cyrovio.Common.DataAccessLayer
{
    using System;

    /// <summary>
    /// A user's position in an organisation role.
    /// </summary>
    public class TOrganizationPosition : IEntity
    {
        public int ID { get; set; }
        public int UserID { get; set; }
        public int PositionID { get; set; }
        public int OrganizationRoleID { get; set; }
        public DateTime CreationDate { get; set; }

        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual TPosition TPosition { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
