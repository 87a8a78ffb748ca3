namespace Cyrovio.Contract.DataAccessLayer
{
    /// <summary>
    /// An MRP item with its catalogue title (view over the procurement tables).
    /// </summary>
    public class VMRPItem
    {
        public int ID { get; set; }
        public int MRPID { get; set; }
        public int ItemID { get; set; }
        public string ItemTitle { get; set; }
        public string TagNo { get; set; }
    }
}
