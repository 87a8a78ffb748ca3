/*
 * Flat row with no navigations that combines document columns from TTransmittalDocument with
 * TransmittalNo, TransmittalDate and TransmittalType, the purpose-of-issue title and
 * doc_catg_name. It also carries ProjectID, CustomerID, Class and PurposeOfIssueID, the same four
 * fields TPCTLevel holds.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    
    public class VPCTTransmitalDocument
    {
        public int ID { get; set; }
        public int TransmittalID { get; set; }
        public string DocumnetNo { get; set; }
        public string DocumentTitle { get; set; }
        public string Revision { get; set; }
        public System.Guid ProjectID { get; set; }
        public int DisciplineID { get; set; }
        public string DisciplineName { get; set; }
        public int PurposeOfIssueID { get; set; }
        public string TransmittalNo { get; set; }
        public System.DateTime TransmittalDate { get; set; }
        public byte TransmittalType { get; set; }
        public System.DateTime CreationDate { get; set; }
        public string PurposeOfIssueTitle { get; set; }
        public System.Guid CustomerID { get; set; }
        public string Class { get; set; }
        public string doc_catg_name { get; set; }
    }
}
