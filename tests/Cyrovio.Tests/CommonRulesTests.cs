/*
 * Tests CommonManager's project and user queries, the Persian date extension methods and
 * SmtpMessageDelivery. xUnit makes a new instance for each test, so the constructor seeds a fresh
 * TestDatabase every time and Dispose releases it. The seed has three users, an active and a
 * closed project, and project positions that differ by position, discipline and project, which the
 * query tests depend on. The mail test sends from a separate AppDomain and then reads the pickup
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.Utils;
using Xunit;

namespace Cyrovio.Tests
{
    /// <summary>
    /// Rules of Cyrovio.Common that the jobs rest on, over a fresh database.
    /// </summary>
    public class CommonRulesTests : IDisposable
    {
        /// <summary>
        /// The two project Guids are used both in the seed SQL and as query arguments.
        /// </summary>
        private const string Active = "11111111-0000-0000-0000-000000000001";
        private const string Closed = "11111111-0000-0000-0000-000000000002";
        private readonly TestDatabase database = new TestDatabase();

        public CommonRulesTests()
        {
            // User 2 holds position 4 with discipline 2 in both projects and position 7 in the
            // active one, user 3 holds position 4 with discipline 3, and user 4 holds position 4
            // with no discipline.
            database.Sql(@"
INSERT INTO t100SecurityUsers (UserID, UserName, FirstName, LastName, Enable, NoMandateTimesheet) VALUES
 (2, 'CORP-DOMAIN\mech', 'Mech', 'Expert', 1, 0), (3, 'CORP-DOMAIN\elec', 'Elec', 'Expert', 1, 0), (4, 'CORP-DOMAIN\any', 'Any', 'Expert', 1, 0);
INSERT INTO t400ProjectsWBSManagement (ID, ProjectID, ProjectName, IsActive, IsTender, IsFeasibility, InPMISSystem, CreationDate) VALUES
 (10, '" + Active + @"', 'Active', 1, 1, 0, 0, '2024-01-01'), (11, '" + Closed + @"', 'Closed', 0, 0, 0, 0, '2024-01-01');
INSERT INTO TProjectPosition (ProjectID, UserID, PositionID, DisciplineID, CreationDate) VALUES
 ('" + Active + @"', 2, 4, 2, '2024-01-01'), ('" + Active + @"', 3, 4, 3, '2024-01-01'), ('" + Active + @"', 4, 4, NULL, '2024-01-01'),
 ('" + Active + @"', 2, 7, 2, '2024-01-01'), ('" + Closed + @"', 2, 4, 2, '2024-01-01');");
        }

        public void Dispose() => database.Dispose();

        [Fact]
        public void UsersOfAProjectPositionAreFilteredByDiscipline()
        {
            var manager = new CommonManager();
            // Position 4 with discipline 2 gives only user 2, leaving out the discipline argument
            // gives all three including user 4, and position 7 with discipline 3 gives nobody
            // because user 2's position 7 is in discipline 2.
            Assert.Equal(new[] { 2 }, manager.GetUsersByRoles(new Guid(Active), 4, 2).Select(u => u.ID));
            Assert.Equal(new[] { 2, 3, 4 }, manager.GetUsersByRoles(new Guid(Active), 4).Select(u => u.ID).OrderBy(i => i));
            Assert.Empty(manager.GetUsersByRoles(new Guid(Active), 7, 3));
        }

        [Fact]
        public void AUsersProjectsCarryTheUsersRoles()
        {
            var manager = new CommonManager();
            // GetProjects returns only the active project 10, even though user 2 also holds a
            // position in the closed one, while GetAllProjects returns both.
            var project = Assert.Single(manager.GetProjects(2));
            Assert.Equal(10, project.ID);
            Assert.True(project.IsTender);
            // Both of user 2's roles in project 10 carry discipline 2, which is reported by the
            // name Mechanical.
            Assert.Equal(new[] { "4 Mechanical", "7 Mechanical" }, project.Roles.Select(r => r.PositionID + " " + r.DisciplineName).OrderBy(s => s));
            Assert.Equal(new[] { 10, 11 }, manager.GetAllProjects(2).Select(p => p.ID).OrderBy(i => i));
            Assert.Empty(manager.GetProjects(1));
        }

        [Fact]
        public void PersianDatesOfKnownDays()
        {
            // This moment is the first day of the Persian year 1400, a Sunday, and the day before
            // it is the last day of 1399.
            var nowruz = new DateTime(2021, 3, 21, 9, 5, 0);
            Assert.Equal("1400/01/01", nowruz.ToPersianDate());
            Assert.Equal("1400/01/01 09:05", nowruz.ToPersianDateTime());
            // The NoSign form drops the separators, leaving year, month, day, hour and minute
            // digits.
            Assert.Equal("140001010905", nowruz.ToPersianDateTimeNoSign());
            Assert.Equal("یکشنبه", nowruz.GetPersianDay());
            // The day of week counts from Saturday: the Saturday before gives 0 and the following
            // Friday gives 6.
            Assert.Equal(0, new DateTime(2021, 3, 20).GetPersianDayOfWeek());
            Assert.Equal(6, new DateTime(2021, 3, 26).GetPersianDayOfWeek());
            Assert.Equal("1399/12/30", new DateTime(2021, 3, 20).ToPersianDate());
        }

        [Fact]
        public void MailIsWrittenToThePickupFolder()
        {
            // The folder is emptied first so that Assert.Single counts only this test's mail.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "mail");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);

            // In a domain of its own: under the test runner on Mono, the configuration read after
            // EF's first use lacks mailSettings.
            var domain = AppDomain.CreateDomain("mail", null, AppDomain.CurrentDomain.SetupInformation);
            // The domain is unloaded in finally even if sending throws.
            try { domain.DoCallBack(SendTwoMails); }
            finally { AppDomain.Unload(domain); }

            // Only one file is written: the second message, with an empty To, produces no .eml.
            var mail = File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "*.eml")));
            Assert.Contains("Subject: IDC 12", mail);
            Assert.Contains("To: mech@example.com", mail);
            Assert.Contains("Please reply", mail);
        }

        /// <summary>
        /// It is static, so the cross-domain callback carries no test instance into the other
        /// domain.
        /// </summary>
        private static void SendTwoMails()
        {
            new SmtpMessageDelivery(true, 5000).Send(new Message { Subject = "IDC 12", Body = "<b>Please reply</b>", To = "mech@example.com" }, null);
            new SmtpMessageDelivery(true).Send(new Message { Subject = "Nobody", Body = "x", To = "" });
        }
    }
}
