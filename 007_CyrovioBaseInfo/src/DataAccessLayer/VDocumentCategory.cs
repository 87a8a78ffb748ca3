namespace Cyrovio.BaseInfo.DataAccessLayer
{
    /// <summary>
    /// A Primavera document category (view over the project documents).
    /// </summary>
    public class VDocumentCategory
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
