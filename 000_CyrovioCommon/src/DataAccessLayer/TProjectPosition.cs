namespace Cyrovio.Common.DataAccessLayer
{
    using System;

    /// <summary>
    /// A user's position in a project, for one discipline or for all.
    /// </summary>
    public class TProjectPosition : IEntity
    {
        public int ID { get; set; }
        public Guid ProjectID { get; set; }
        public int UserID { get; set; }
        public int PositionID { get; set; }
        public Nullable<int> DisciplineID { get; set; }
        public DateTime CreationDate { get; set; }

        public virtual t100SecurityUsers t100SecurityUsers { get; set; }
        public virtual TPosition TPosition { get; set; }
        public virtual t100SecutityUserType t100SecutityUserType { get; set; }
    }
}
