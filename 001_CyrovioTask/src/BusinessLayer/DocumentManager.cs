/*
 * Serves lookups for one project: transmittals, customers, purposes of issue and tasks. It also
 * computes per-document progress percentages. Query methods filter in the database, then call
 * ToList and sort or wrap rows in business objects in memory. CalculatePCTDocuments reduces each
 * document's transmittal history to its latest issue and latest comment. MergeDocumentPCT then
 * scores each document against the customer's PCT levels and their conditions, derives a planned
 * percentage from how many plan dates have passed, and hands WBS nodes plus document nodes to
 * TreeBuilder.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Task.BusinessLayer
{
    public class DocumentManager : BaseManager<ROSEDBTaskEntities>
    {
        ROSEDBTaskEntities ctx = new ROSEDBTaskEntities();
        public DocumentManager() : base(new ROSEDBTaskEntities())
        {
        }

        /// <summary>
        /// Factory wrappers that create empty business objects bound to this manager's Context.
        /// </summary>
        public Transmittal MakeTransmittalInstance()
        {
            return Transmittal.Make(Context);
        }
        public TransmittalDocument MakeTransmittalDocInstance()
        {
            return TransmittalDocument.Make(Context);
        }

        public List<TransmittalDocument> GetTransmittalDocumernts(Guid projectId)
        {
            // Rows are sorted newest first by ID in memory after ToList, and each row is wrapped
            // with the same Context.
            return Context.TTransmittalDocuments.Where(x => x.ProjectID == projectId).ToList().OrderByDescending(x=>x.ID).Select(a => TransmittalDocument.Make(Context, a)).ToList();

        }

        public List<TransmittalDocument> GetIssuedTransmittalDocuments(Guid projectId)
        {
            // Keeps only documents whose transmittal is Issue or SupplierIssue, so approval
            // transmittals are excluded.
            return Context.TTransmittalDocuments.Where(x => x.ProjectID == projectId && (x.TTransmittal.TransmittalType == (int)TransmittalType.Issue ||
                                                       x.TTransmittal.TransmittalType == (int)TransmittalType.SupplierIssue)).ToList().OrderByDescending(x=>x.ID).Select(a => TransmittalDocument.Make(Context, a)).ToList();
        }

        public List<Transmittal> GetTransmittals(Guid projectId)
        {
            return Context.TTransmittals.Where(x => x.ProjectID == projectId).ToList().OrderByDescending(x => x.ID).Select(a => Transmittal.Make(Context, a)).ToList();
        }

        public List<LookupEntity> GetCustommers (Guid projectId, int type)
        {
            // Issue and Approval map to client customers and the supplier variants to
            // subcontractors. Any other type leaves customerType at 0, so the filter then matches
            // only rows whose CustomerType is 0.
            var customerType = 0;
            if (type == (int)TransmittalType.Issue || type == (int)TransmittalType.Approval)
                customerType = (int)CustomerType.Client;
            else if (type == (int)TransmittalType.SupplierIssue || type == (int)TransmittalType.SupplierApproval)
                customerType = (int)CustomerType.Subcontractor;


            return Context.VProjectCustomers.Where(x => x.ProjectID == projectId && x.CustomerType == customerType)
                .ToList().Select(a => new LookupEntity { GUID = a.CustomerID, Title = a.Name }).Distinct().ToList();
        }

        public List<PlannedTask> GetTaskApprovedDocumernts(Guid projectId,Guid clientId)
        {
            // A task qualifies when it is a document task, is not deleted, and at least one of its
            // transmittal documents belongs to a transmittal sent to clientId. Ordering by
            // wbsShortName happens after wrapping.
            return Context.TTasks.Where(x => x.ProjectID == projectId && x.TaskType==(int)TaskTypes.Document &&
            x.TaskStatus != (int)TaskState.Deleted &&
            x.TTransmittalDocuments.Any(d=>d.TTransmittal.CustomerID ==clientId)).ToList().Select(a => PlannedTask.Make(Context, a)).OrderBy(x=>x.wbsShortName).ToList();
        }

        public List<LookupEntity> GetPurposeOfIssues(int type)
        {
            // Approval is the default, so Approval, SupplierApproval and any unrecognised type all
            // return approval purposes. Only the two issue types switch to issue purposes.
            int purposeOfIssueType = (int)PurposeOfIssueType.Approval;
            if(type == (int)TransmittalType.Issue || type == (int)TransmittalType.SupplierIssue)
                purposeOfIssueType = (int)PurposeOfIssueType.Issue;

           return Context.TPurposeOfIssues.Where(x=>x.Type==purposeOfIssueType).ToList().Select(a=> new LookupEntity { ID = a.ID, Title = a.Title }).ToList();

        }

        public TaskApproval GetApprovedDocumentFile(int taskId)
        {
           // Takes the approval row with the highest ID for the task, or null when the task has
           // none.
           return Context.TTaskApprovals.Where(t => t.TaskID == taskId).OrderByDescending(t => t.ID)
                .ToList().Select(a => TaskApproval.Make(Context, a)).FirstOrDefault();
        }

        public List<WBSTreeNode> CalculatePCTDocuments(Guid projectId, Guid customerId, DateTime? date)
        {
            // Rows are grouped by class plus document number, so the same number under two classes
            // yields two separate entries.
            var documents = Context.VPCTTransmitalDocuments.Where(x => x.ProjectID == projectId && x.CustomerID == customerId).ToList()
                .GroupBy(x => new { x.Class, x.DocumnetNo })
                .Select(g =>
                {
                    // Discipline and category take the largest string value in the group.
                    // lastTransmittal is the highest-ID issue row and lastComment the highest-ID
                    // approval row, each null when the group has none of that kind.
                    // lastCommentAfterIssue is set only when the group's highest-ID row is itself
                    // an approval: issue ID 5 then approval ID 8 gives ID 8, while approval 5 then
                    // issue 9 gives null.
                    DocumentPCT doc = new DocumentPCT
                    {
                        docClass = g.Key.Class,
                        docNo = g.Key.DocumnetNo,
                        discipline = g.Max(x=>x.DisciplineName),
                        docCatgName = g.Max(x => x.doc_catg_name),
                        lastTransmittal = g.Where(x => x.TransmittalType == (int)TransmittalType.Issue || x.TransmittalType == (int)TransmittalType.SupplierIssue).OrderByDescending(x => x.ID)
                        .Select(x => new TransmittalDoc
                        {
                            id = x.ID,
                            transmittalNo = x.TransmittalNo,
                            revision = x.Revision,
                            purposeOfIssueId = x.PurposeOfIssueID,
                            transmittalDate = x.TransmittalDate,
                            docStatusTitle=x.PurposeOfIssueTitle
                        }).FirstOrDefault(),
                        lastComment = g.Where(x => x.TransmittalType == (int)TransmittalType.Approval || x.TransmittalType == (int)TransmittalType.SupplierApproval)
                        .OrderByDescending(x => x.ID)
                        .Select(x => new TransmittalDoc
                        {
                            id = x.ID,
                            transmittalNo = x.TransmittalNo,
                            revision = x.Revision,
                            transmittalDate = x.TransmittalDate,
                            docStatusTitle = x.PurposeOfIssueTitle
                        }).FirstOrDefault(),
                        lastCommentAfterIssue =
                        g.OrderByDescending(x => x.ID).FirstOrDefault().TransmittalType != (int)TransmittalType.Approval &&
                        g.OrderByDescending(x => x.ID).FirstOrDefault().TransmittalType != (int)TransmittalType.SupplierApproval ? null :
                        new TransmittalDoc { id = g.OrderByDescending(x => x.ID).FirstOrDefault().ID, docStatusTitle =g.OrderByDescending(x => x.ID).FirstOrDefault().PurposeOfIssueTitle }
                    };

                    // The document's id is the ID of its newest row of any transmittal type.
                    doc.id = g.OrderByDescending(x => x.ID).FirstOrDefault().ID;

                    return doc;
                }).ToList();

            return MergeDocumentPCT(documents, projectId, customerId, date);
        }

        private List<WBSTreeNode> MergeDocumentPCT(List<DocumentPCT> documents, Guid projectId, Guid customerId, DateTime? date)
        {
            // Plan dates are compared by calendar day, so a plan date on the current day counts as
            // reached.
            var currentDate = date.HasValue ? date.Value.Date : DateTime.Now.Date ;
            // Levels are scoped to both project and customer, and both the actual and the planned
            // percentages read only these.
            var pctConditions = Context.TPCTLevels.Where(x => x.ProjectID == projectId && x.CustomerID == customerId).ToList();
            // WBS structure nodes come first, ordered by wbs_id, and the document nodes from q are
            // appended after them.
            List<WBSTreeNode> nodes = Context.VWBSProjects.Where(x => x.ProjectID == projectId)
                .ToList().OrderBy(x=>x.wbs_id).Select(w => new WBSTreeNode(w)).ToList();

            // The customer needs a row in VProjectCustomers; with none, FirstOrDefault returns
            // null and reading CustomerType throws. The type decides which weight the document
            // nodes carry.
            var customerType = Context.VProjectCustomers.FirstOrDefault(c => c.CustomerID == customerId).CustomerType;

            // Groups WBS rows by document short name; each dated row is one planned issue.
            // Fields that take the first row assume all rows of a document share its WBS node,
            // class and weights.
            var q = Context.VWbsDocuments.Where(x=>x.ProjectID ==projectId).ToList()
             .GroupBy(x => x.doc_short_name)
             .Select(g => new WBSTreeNode
             {
                 id = g.FirstOrDefault().wbs_id,
                 docNo = g.FirstOrDefault().doc_short_name,
                 parentId = g.FirstOrDefault().wbs_id,
                 weight = customerType==(int)CustomerType.Subcontractor? g.FirstOrDefault().SubcontractorWeight: g.FirstOrDefault().Weight,
                 docClass = g.FirstOrDefault().Class,
                 discipline = g.FirstOrDefault().actv_code_name,
                 firstIssueDate = g.Count()<=0 ? null : g.OrderBy(t => t.dueDate).FirstOrDefault().dueDate,
                 secondIssueDate = g.Count() <= 1 ? null : g.OrderBy(t => t.dueDate).Skip(1).FirstOrDefault().dueDate,
                 thirdIssueDate = g.Count() <= 2 ? null : g.OrderBy(t => t.dueDate).Skip(2).FirstOrDefault().dueDate,
                 pct = 0,
                 planPct = 0,
                 docTitle = g.FirstOrDefault().doc_name,
                 docPlanDates = g.Where(x=>x.dueDate.HasValue).OrderBy(x=>x.dueDate).Select(x=>x.dueDate.Value).ToList()

             }).ToList();


            // Scores each condensed document, then copies its results onto the matching node in q.
            for (int i=0; i<documents.Count; i++)
            {
                // A level applies when its class matches and its purpose of issue equals that of
                // the latest issue. Documents with no issue transmittal never match and score 0.
                // If several levels fit, the first one wins.
                var pctCondition = pctConditions.FirstOrDefault(x => x.Class == documents[i].docClass && documents[i].lastTransmittal != null && x.PurposeOfIssueID == documents[i].lastTransmittal.purposeOfIssueId);
                if (pctCondition != null)
                {
                    // A level without conditions grants its PCT outright.
                    if (pctCondition.TPCTConditions.Count == 0)
                        documents[i].pct = pctCondition.PCT;
                    else
                    {
                        // Every condition must hold.
                        var check = true;
                        foreach (var condition in pctCondition.TPCTConditions)
                        {
                            // Equal holds when the comparison is true, NotEqual when it is false.
                            var equal = (ConditionOprand)condition.ConditionOprand != ConditionOprand.NotEqual;
                            // Field values outside these three cases leave check unchanged.
                            // Example: Comment Equal A plus Revision NotEqual 0, on a document
                            // whose comment after issue is A and whose revision is 1, gives true
                            // for both, so the level's PCT applies.
                            switch ((ConditionFeild)condition.Feild)
                            {
                                case ConditionFeild.Comment:
                                    // When the newest row is an issue there is no comment after
                                    // issue, so an Equal comment condition fails and a NotEqual
                                    // one holds.
                                    check = check && (documents[i].lastCommentAfterIssue != null &&  documents[i].lastCommentAfterIssue.docStatusTitle == condition.Value) == equal;
                                    break;
                                case ConditionFeild.Revision:
                                    // lastTransmittal is non-null here because the level match
                                    // required it.
                                    check = check && (documents[i].lastTransmittal.revision == condition.Value) == equal;
                                    break;
                                case ConditionFeild.DocType:
                                    check = check && (documents[i].docCatgName == condition.Value) == equal;
                                    break;

                            }
                        }

                        documents[i].pct = check ? pctCondition.PCT : 0;
                    }
                }
                else
                    documents[i].pct = 0;


                // Matches on document number alone; a document with no plan node in q is left out
                // of the result.
                var doc = q.FirstOrDefault(x => x.docNo == documents[i].docNo);
                if(doc!=null)
                {
                    doc.lastTransmittal = documents[i].lastTransmittal;
                    doc.lastComment = documents[i].lastComment;
                    doc.pct = documents[i].pct;

                    //بدست آوردن تاریخ مورد نظر و میزان برنامه ریزی آن
                    var index = doc.docPlanDates.FindLastIndex(x=>x.Date<=currentDate);
                    // All levels of the class count, whatever their purpose of issue, so the n-th
                    // reached plan date maps to the n-th smallest PCT. With three plan dates and
                    // the current date between the second and third, index is 1.
                    var pctLeves = pctConditions.Where(x => x.Class == doc.docClass).OrderBy(x => x.PCT).ToList();
                    // The index picks the PCT level by ascending PCT. Zero applies before the first
                    // plan date or when the class has fewer levels than reached dates.
                    doc.planPct = index < 0 || pctLeves.Count <= index ? 0 : pctLeves[index].PCT ;

                }

            }

            // Covers documents that matched no transmittal. As in the loop above, levels are sorted
            // by PCT ascending, so with levels of 30, 60 and 100 an index of 1 gives 60.
            q.Where(t => t.pct == 0 && t.lastTransmittal == null).ToList().ForEach(t =>
            {
                // Nodes whose document had only approval transmittals also land here, and their
                // planPct is recomputed the same way.
                var index = t.docPlanDates.FindLastIndex(x => x.Date <= currentDate);
                var pctLeves = pctConditions.Where(x => x.Class == t.docClass).OrderBy(x=>x.PCT).ToList();

                // Unlike the loop, a class with no levels yields 1 instead of 0 once a plan date
                // has passed. For example, index 0 with zero levels gives 1, while before the
                // first plan date it stays 0.
                t.planPct = index < 0 || pctLeves.Count <= index ? (index >= 0 && pctLeves.Count == 0 ? 1 : 0) : pctLeves[index].PCT;
            });

            nodes.AddRange(q);


           
            var tree = TreeBuilder.BuildWBSTree(nodes);
            return TreeBuilder.FlatWBSTree(tree);
        }
    }
}
