/*
 * Holds one node of a position tree for the API: its id and title, an optional parent id, a child
 * flag, and a children list that starts empty.
 */
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using System.Collections.Generic;

namespace Cyrovio.Api.Baseinfo.Models
{

    public class PositionModel
    {
        public PositionModel() : base() {
            children = new List<PositionModel>();
        }
        public int id { get; set; }
        public string title { get; set; }
        public int? parentId { get; set; }
        public bool hasChild { get; set; }
        public List<PositionModel> children { get; set; }
    }
}
