/*
 * Plain data holders with no behaviour. DocumentPCT groups a document's identifying fields, three
 * issue dates, a double `pct` value and three TransmittalDoc snapshots. TransmittalDoc holds one
 * transmittal's number, date, purpose-of-issue id, status title and revision.
 */
using System;

namespace Cyrovio.Task.BusinessLayer
{
    public class DocumentPCT
    {
        public int id { get; set; }
        public Byte transmittalType { get; set; }
        public Guid custommerId { get; set; }
        public string docClass { get; set; }
        public string docNo { get; set; }
        public string docTitle { get; set; }
        public string discipline { get; set; }
        public string docCatgName { get; set; }
        public TransmittalDoc lastTransmittal { get; set; }
        public TransmittalDoc lastComment { get; set; }
        public TransmittalDoc lastCommentAfterIssue { get; set; }
        /// <summary>
        /// The three issue dates are strings rather than DateTime, so nothing here parses or checks
        /// their format.
        /// </summary>
        public string firstIssueDate { get; set; }
        public string secondIssueDate { get; set; }
        public string thirdIssueDate { get; set; }
        public double pct { get; set; }
    }

    public class TransmittalDoc
    {
        public int id { get; set; }
        public string transmittalNo { get; set; }
        public DateTime transmittalDate { get; set; }
        public int purposeOfIssueId { get; set; }
        public string docStatusTitle { get; set; }
        public string revision { get; set; }
    }
}
