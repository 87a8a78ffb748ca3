/*
 * Plain data-transfer shape with a source URL, a project Guid and text document descriptors such
 * as discipline, revision, client and transmittal number.
 */
using System;

namespace Cyrovio.Api.Common.Models
{
    public class DataCenterModel
    {
        public string sourceUrl { get; set; }
        public Guid projectId { get; set; }
        public string discipline { get; set; }
        public string docNo { get; set; }
        public string rev { get; set; }
        public string type { get; set; }        
        public string client { get; set; }
        public string transmittalNo { get; set; }
    }
}
