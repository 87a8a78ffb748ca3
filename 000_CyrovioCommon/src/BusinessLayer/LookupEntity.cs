namespace Cyrovio.Common.BusinessLayer
{
    using System;

    /// <summary>
    /// An id or Guid with its title, for pick lists; equal when all three are.
    /// </summary>
    public class LookupEntity
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public string Title { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as LookupEntity;
            return other != null && other.ID == ID && other.GUID == GUID && other.Title == Title;
        }

        public override int GetHashCode()
        {
            return ID ^ GUID.GetHashCode() ^ (Title ?? "").GetHashCode();
        }
    }

    /// <summary>
    /// A user's position in a project, for one discipline or for all.
    /// </summary>
    public class Role
    {
        public int PositionID { get; set; }
        public int? DisciplineID { get; set; }
        public string DisciplineName { get; set; }
    }
}
