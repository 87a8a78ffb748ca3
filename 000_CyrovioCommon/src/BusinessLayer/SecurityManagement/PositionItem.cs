namespace Cyrovio.Common.BusinessLayer.SecurityManagement
{
    /// <summary>
    /// A row of the positions list.
    /// </summary>
    public class PositionItem
    {
        public int ID { get; set; }
        public string Position { get; set; }
        public bool IsProjectized { get; set; }
        public bool HasChild { get; set; }
        public int? ParentID { get; set; }
    }

    /// <summary>
    /// A node of the organisation-role tree.
    /// </summary>
    public class OrganizationChartNode : LookupEntity
    {
        public bool HasChild { get; set; }
        public int? ParentID { get; set; }
    }
}
