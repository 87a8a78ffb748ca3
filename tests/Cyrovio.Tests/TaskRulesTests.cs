/*
 * Checks two business-layer rules in process, calling TaskManager and DocumentManager directly
 * against a fresh SQLite database rather than going through HTTP. xUnit builds a new instance for
 * each test, so the constructor's TestDatabase and seed rows (two users and one project) are new
 * every time, and Dispose deletes them. Each test adds its own rows through raw SQL, may change
 * the thread principal, and then compares the manager's results with fixed expectations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Task.BusinessLayer;
using Xunit;

namespace Cyrovio.Tests
{
    /// <summary>
    /// Rules of the Task module over a fresh database: the planned-task inbox per position and the
    /// document progress of PCT levels.
    /// </summary>
    public class TaskRulesTests : IDisposable
    {
        /// <summary>
        /// The same text goes into the SQL and into new Guid(...), so both uses must stay in step.
        /// </summary>
        private const string Project = "11111111-0000-0000-0000-000000000001";
        private const string Customer = "22222222-0000-0000-0000-000000000001";
        /// <summary>
        /// Created per test instance, which signs the administrator in on this thread before the
        /// constructor's SQL runs.
        /// </summary>
        private readonly TestDatabase database = new TestDatabase();

        public TaskRulesTests()
        {
            // ProjectP3ID 55 is the number the document test reuses as proj_id and as
            // TPrimaveraDocument's ProjectID.
            database.Sql(@"
INSERT INTO t100SecurityUsers (UserID, UserName, FirstName, LastName, Enable, NoMandateTimesheet) VALUES
 (2, 'CORP-DOMAIN\expert', 'Ex', 'Pert', 1, 0), (3, 'CORP-DOMAIN\other', 'Ot', 'Her', 1, 0);
INSERT INTO t400ProjectsWBSManagement (ID, ProjectID, ProjectName, IsActive, IsTender, IsFeasibility, InPMISSystem, ProjectP3ID, CreationDate)
 VALUES (10, '" + Project + @"', 'Refinery', 1, 0, 0, 0, 55, '2024-01-01');");
        }

        public void Dispose() => database.Dispose();

        /// <summary>
        /// The assertions compare the seeded Subject values T1 to T11 with the DocumentNo values
        /// the cartable returns.
        /// </summary>
        [Fact]
        public void InboxOfEachPosition()
        {
            // Tasks 1-10 of discipline 2 (task 10 of discipline 3) with the statuses below; task 9 is
            // hidden (status 13).
            database.Sql(@"
INSERT INTO TTask (ID, TaskType, Subject, TaskStatus, ProgressPercent, ProjectID, DisciplineID, CreationUserID, CreationDate) VALUES
 (1, 2, 'T1', 2, 0, '" + Project + @"', 2, 3, '2024-01-01'), (2, 2, 'T2', 2, 0, '" + Project + @"', 2, 3, '2024-01-01'),
 (3, 2, 'T3', 9, 0, '" + Project + @"', 2, 2, '2024-01-01'), (4, 2, 'T4', 1, 0, '" + Project + @"', 2, 3, '2024-01-01'),
 (5, 2, 'T5', 6, 0, '" + Project + @"', 2, 3, '2024-01-01'), (6, 2, 'T6', 8, 0, '" + Project + @"', 2, 3, '2024-01-01'),
 (7, 2, 'T7', 4, 0, '" + Project + @"', 2, 3, '2024-01-01'), (8, 2, 'T8', 10, 0, '" + Project + @"', 2, 3, '2024-01-01'),
 (9, 2, 'T9', 13, 0, '" + Project + @"', 2, 3, '2024-01-01'), (10, 2, 'T10', 2, 0, '" + Project + @"', 3, 3, '2024-01-01'),
 (11, 2, 'T11', 7, 0, '" + Project + @"', 2, 3, '2024-01-01');
-- Task 1: the newest approval with an expert names user 2; task 2: it names user 3.
-- Task 11 is back for rework and its oldest approval was made by user 2.
INSERT INTO TTaskApproval (TaskID, FlowState, ExpertUserID, CreationUserID, CreationDate) VALUES
 (1, 1, 3, 3, '2024-01-01'), (1, 2, 2, 3, '2024-01-02'), (1, 2, NULL, 3, '2024-01-03'),
 (2, 1, 2, 3, '2024-01-01'), (2, 2, 3, 3, '2024-01-02'),
 (11, 1, NULL, 2, '2024-01-01'), (11, 7, NULL, 3, '2024-01-02');");
            // The principal is set before any manager is created, using user 2's name from the
            // constructor's seed.
            TestDatabase.SignIn("CORP-DOMAIN\\expert");

            // Each call asks about a single role and sorts by plain string order, so "T11" comes
            // before "T2".
            Func<int, int?, IEnumerable<string>> inbox = (position, discipline) =>
                new TaskManager().GetPlannedTaskCartable(new Guid(Project), new List<Role> { new Role { PositionID = position, DisciplineID = discipline } })
                    .Select(t => t.DocumentNo).OrderBy(n => n);

            // T9 appears in none of the expected lists, and T10 is in no discipline-2 list
            // although it shares status 2 with T1 and T2.
            Assert.Equal(new[] { "T1", "T3" }, inbox(4, 2));
            Assert.Equal(new[] { "T1", "T11", "T2", "T4" }, inbox(7, 2));
            Assert.Equal(new[] { "T5" }, inbox(8, null));
            Assert.Equal(new[] { "T6" }, inbox(20, null));
            Assert.Equal(new[] { "T7" }, inbox(13, null));
            Assert.Equal(new[] { "T8" }, inbox(6, null));
            // This position in discipline 2 must see no task at all, although it is a discipline-2
            // role like the two above.
            Assert.Empty(inbox(5, 2));
        }

        /// <summary>
        /// The manager runs with 2024-06-01 as the current date, which falls after the first plan
        /// date and before the second.
        /// </summary>
        [Fact]
        public void DocumentProgressNeedsEveryConditionOfItsLevel()
        {
            // DOC-1 was issued for approval (purpose 1) at revision 0; its category is Drawing, and
            // its plan dates are one passed and one to come.
            database.Sql(@"
INSERT INTO TCustomer (ID, CustomerID, Name, CustomerTypeID, CreationDate) VALUES (1, '" + Customer + @"', 'Acme', '6a0e2f57-2c5e-4b8e-9d43-1c1a7d0f0001', '2024-01-01');
INSERT INTO TProjectCustomer (ProjectID, CustomerID, CreationDate) VALUES ('" + Project + @"', '" + Customer + @"', '2024-01-01');
INSERT INTO VWBSProject (ProjectID, proj_id, wbs_short_name, parent_wbs_id, wbs_id, wbs_name) VALUES ('" + Project + @"', 55, 'REF', NULL, 100, 'Refinery');
INSERT INTO TPrimaveraDocument (ProjectID, DocumentNo, DocumentName, Weight, Class, CreationDate) VALUES (55, 'DOC-1', 'Plot plan', 2, 'A', '2024-01-01');
INSERT INTO TASKDOC (ProjectID, proj_id, doc_id, doc_short_name, doc_catg_name, wbs_id, task_id, dueDate) VALUES
 ('" + Project + @"', 55, 1, 'DOC-1', 'Drawing', 100, 1, '2024-02-01'), ('" + Project + @"', 55, 1, 'DOC-1', 'Drawing', 100, 2, '2099-01-01');
INSERT INTO TTransmittal (ID, TransmittalNo, TransmittalDate, ProjectID, CustomerID, TransmittalType, CreationUserID, CreationDate)
 VALUES (1, 'TR-1', '2024-03-01', '" + Project + @"', '" + Customer + @"', 1, 1, '2024-03-01');
INSERT INTO TTransmittalDocument (TransmittalID, DocumnetNo, Revision, ProjectID, DisciplineID, PurposeOfIssueID, CreationUserID, CreationDate)
 VALUES (1, 'DOC-1', '0', '" + Project + @"', 2, 1, 1, '2024-03-01');
-- Class A: 60% at issue for approval when the revision is 1 and the category Drawing; 30% at a later purpose.
INSERT INTO TPCTLevel (ID, ProjectID, CustomerID, Class, PurposeOfIssueID, PCT, CreationDate) VALUES
 (1, '" + Project + @"', '" + Customer + @"', 'A', 1, 60, '2024-01-01'), (2, '" + Project + @"', '" + Customer + @"', 'A', 3, 30, '2024-01-01');
INSERT INTO TPCTCondition (Feild, Value, PCTLevelID, ConditionOprand, CreationDate) VALUES
 (2, '1', 1, 1, '2024-01-01'), (3, 'Drawing', 1, 1, '2024-01-01');");

            // Each call recalculates from the database, so the next call sees the UPDATE below.
            // Single also requires exactly one DOC-1 node, although TASKDOC holds two rows for it.
            Func<WBSTreeNode> document = () => new DocumentManager()
                .CalculatePCTDocuments(new Guid(Project), new Guid(Customer), new DateTime(2024, 6, 1))
                .Single(n => n.docNo == "DOC-1");

            // The revision condition fails, so the level is not reached although the category holds.
            Assert.Equal(0, document().pct);
            // One plan date has passed: the lowest level of the class is planned.
            Assert.Equal(30, document().planPct);

            // Changes only the revision, the one failing condition, so the jump from 0 to 60 shows
            // that the category condition already held.
            database.Sql("UPDATE TTransmittalDocument SET Revision = '1';");
            Assert.Equal(60, document().pct);
        }
    }
}
