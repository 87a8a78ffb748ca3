namespace Cyrovio.Primavera.DataAccessLayer
{
    /// <summary>
    /// A Primavera P6 project (proj_id, proj_short_name); the rows come from P6.
    /// </summary>
    public class VPrimaveraProject
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
