/*
 * Id-and-label pairs for lookup lists, one keyed by int and one by Guid; GetLookups fills only id
 * and title.
 */
namespace Cyrovio.Api.Common.Models
{
    public class LookupValue
    {
        public int id { get; set; }

        public string title { get; set; }

        public string name { get; set; }
    }
    public class LookupGuidValue
    {
        public System.Guid id { get; set; }

        public string title { get; set; }

        public string name { get; set; }
    }
}
