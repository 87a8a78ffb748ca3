/*
 * Assembles flat WBS rows into a tree and rolls progress up it. BuildWBSTree takes the lowest-id
 * node as root and recursively attaches each node's children by parentId. It removes them from the
 * shared input list as it goes, so a node is attached once, and after a node's children are built
 * its weight and percentages are aggregated from them. FlatWBSTree then walks the finished tree
 * depth-first into a list, numbering nodes and detaching their children.
 */
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyrovio.Task.BusinessLayer
{
    public class WBSTreeNode
    {
        public WBSTreeNode()
        {
            children = new List<WBSTreeNode>();
            docPlanDates = new List<DateTime>();
        }
        /// <summary>
        /// Copies id, title, parent and short name from a WBS view row, and starts weight and pct
        /// at zero.
        /// </summary>
        public WBSTreeNode(VWBSProject doc)
        {
            children = new List<WBSTreeNode>();
            id = doc.wbs_id;
            docTitle = doc.wbs_name;
            parentId = doc.parent_wbs_id;
            wbsShortName = doc.wbs_short_name;
            weight = 0;
            pct = 0;
        }
        public int id { get; set; }
        public int? level { get; set; }
        public string wbsCode { get; set; }
        public string docNo { get; set; }
        public string wbsShortName { get; set; }
        public int? parentId { get; set; }
        public int docid { get; set; }
        public string docClass { get; set; }
        public string docTitle { get; set; }
        public string discipline { get; set; }
        public TransmittalDoc lastTransmittal { get; set; }
        public TransmittalDoc lastComment { get; set; }
        public DateTime? firstIssueDate { get; set; }
        public DateTime? secondIssueDate { get; set; }
        public DateTime? thirdIssueDate { get; set; }
        public double pct { get; set; }
        public double planPct { get; set; }
        public double? weight { get; set; }
        public List<DateTime> docPlanDates { get; set; }
        public List<WBSTreeNode> children { get; set; }
    }

    public static class TreeBuilder
    {
        public static WBSTreeNode BuildWBSTree(this List<WBSTreeNode> nodes)
        {
            // The node with the smallest id becomes the root; with an empty list, root is null and
            // the next line throws NullReferenceException.
            var root = nodes.OrderBy(n => n.id).FirstOrDefault();
            // The root's code is its own short name and its level is 0, and descendants extend
            // both.
            root.wbsCode = root.wbsShortName;
            root.level = 0;
            return root.BuildTree(nodes);
        }

        private static WBSTreeNode BuildTree(this WBSTreeNode root, List<WBSTreeNode> nodes)
        {
            if (nodes.Count == 0)
            {
                return root;
            }
            // ToList is needed because the children are removed from nodes next, and removing
            // items while the lazy Where query is still being enumerated would throw.
            var children = FetchChildren(root, nodes).ToList();
            root.children.AddRange(children);
            root.RemoveChildren(nodes);

            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                // Only WBS nodes (no docNo) get a level and a dotted code. For example, root "P1"
                // and child "A" give "P1.A", and its child "B" gives "P1.A.B"; document nodes keep
                // the values they came with.
                if (child.docNo == null)
                {
                    child.level = root.level + 1;
                    child.wbsCode = root.wbsCode + "." + child.wbsShortName;
                }
                children[i] = child.BuildTree(nodes); // Recursion step.
                // Stops visiting further siblings once every remaining node has been consumed.
                if (nodes.Count == 0)
                {
                    break;
                }
            }
            // Runs after all children are built, so aggregates bubble up from the leaves.
            CalWeightAverageNode(ref root);
            return root;
        }

        public static IEnumerable<WBSTreeNode> FetchChildren(WBSTreeNode root, List<WBSTreeNode> nodes)
        {
            return nodes.Where(n => n.parentId == root.id && n.parentId != null);
        }

        public static void RemoveChildren(this WBSTreeNode root, List<WBSTreeNode> nodes)
        {
            foreach (var rootChild in root.children)
            {
                nodes.Remove(rootChild);
            }
        }

        private static WBSTreeNode CalWeightAverageNode(ref WBSTreeNode root)
        {
            if (root.docNo == null)
            {
                if (root.children.Count > 0)
                {
                    // Weight is the sum of child weights, with Sum skipping nulls, and pct and
                    // planPct are weight-weighted averages. For example, children (weight 2, pct
                    // 50) and (weight 3, pct 100) give weight 5 and pct (100 + 300) / 5 = 80; a
                    // total weight of 0 gives 0 instead of a division.
                    root.weight = root.children.Sum(x => x.weight);
                    root.pct = root.weight > 0 ? root.children.Sum(x => x.pct * x.weight).Value / root.weight.Value : 0;
                    root.planPct = root.weight > 0 ? root.children.Sum(x => x.planPct * x.weight).Value / root.weight.Value : 0;
                }
            }
            return root;
        }

        public static List<WBSTreeNode> FlatWBSTree(WBSTreeNode root)
        {
            var flatList = new List<WBSTreeNode>();
            FattenTree(root, ref flatList);
            return flatList;
        }

        private static void FattenTree(WBSTreeNode node, ref List<WBSTreeNode> flatList)
        {
            // docid becomes the 1-based pre-order position: root 1, its first child 2, that
            // child's first child 3, and so on.
            node.docid = flatList.Count + 1;
            flatList.Add(node);
            if (node.children.Count == 0)
                return;

            for (int i = 0; i < node.children.Count; i++)
            {
                FattenTree(node.children[i], ref flatList);
            }
            // Children are cleared after being visited, so the returned nodes no longer form a
            // tree and the input root is left with no children.
            node.children.Clear();
            return;
        }
    }
}
