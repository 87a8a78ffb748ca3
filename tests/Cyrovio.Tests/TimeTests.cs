/*
 * Runs end-to-end tests of the time module. Each test starts its own ProgramHost, signs in as the
 * seeded administrator and builds data through the API. Rows the API cannot create are added as
 * raw SQL, or as clock punches written into the host's ZaltaVel.db. Calls go through PostOk and
 * GetOk, which throw with the status and body on anything but 200; Post, Get and Anonymous are
 * used where a refusal is the expected result. Dates are taken from today and converted with
 * PersianCalendar, so the values checked change with the day the tests run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Cyrovio.Common.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cyrovio.Tests
{
    public class TimeTests
    {
        /// <summary>
        /// Callers append value tuples. TIME_ is an hhmm number (800 is shown as 08:00), and EMP_NO
        /// carries a personnel code: 1000 for the administrator and 2000 for the created user.
        /// </summary>
        private const string Punch = "INSERT INTO VPersonnelInOut (STATUS, UserDate, DATE_, TIME_, EMP_NO, MODIFY, Clock_No, NAME, FAMILY, SEX, RowId) VALUES ";

        // J143-J149
        [Fact]
        public void Activities()
        {
            // Disposing the host at the end of the block stops the program and deletes its copy,
            // even when an assertion fails.
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Post answers with the new record's id as a bare JSON number, which the int cast
                // reads.
                var parent = (int)host.PostOk("api/Activity/Post", new { title = "Engineering", code = "ENG", activityType = 1, isMain = true, sections = new[] { new { id = 2 } } });
                // The parent and the sections are each referred to by an object holding only an
                // id.
                var id = (int)host.PostOk("api/Activity/Post", new { title = "Drawing", code = "ENG-01", activityType = 2, isProjectize = true, activity = new { id = parent }, sections = new[] { new { id = 2 }, new { id = 3 } } });
                var activity = host.GetOk("api/Activity/GetSingle/" + id)["model"];
                Assert.Equal(parent, (int)activity["parentId"]);
                Assert.True((bool)activity["isProjectize"]);
                // Section ids 2 and 3 come back titled Mechanical and Electrical; sorting the
                // titles makes the check independent of the API's order.
                Assert.Equal(new[] { "Electrical", "Mechanical" }, activity["sections"].Select(s => (string)s["title"]).OrderBy(t => t));

                var all = host.GetOk("api/Activity/GetAll")["data"];
                // This list is not sorted by the test, so the API's own order is asserted; its
                // first row, Drawing, carries its parent Engineering.
                Assert.Equal(new[] { "Drawing", "Engineering" }, all.Select(a => (string)a["title"]));
                Assert.Equal("Engineering", (string)all[0]["activity"]["title"]);
                Assert.Equal(parent, (int)Assert.Single(host.GetOk("api/Activity/RootActivities")["data"])["id"]);
                Assert.Equal(id, (int)host.GetOk("api/Activity/ActivityByType/2")["model"]["id"]);
                // A type with no activity gives 200 with a null model, not an error status.
                Assert.Equal(JTokenType.Null, host.GetOk("api/Activity/ActivityByType/3")["model"].Type);
                // Both activities were posted with section 2, so that section lists two.
                Assert.Equal(2, host.GetOk("api/Activity/SectionActivities/2")["data"].Count());

                // Posting Drawing without Mechanical takes it out of that section.
                host.PostOk("api/Activity/Post", new { id, title = "Drawings", code = "ENG-01", activityType = 2, activity = new { id = parent }, sections = new[] { new { id = 3 } } });
                // The update above, given a new title to tell it apart, replaced the section list,
                // leaving only Engineering in section 2.
                Assert.Equal("Engineering", (string)Assert.Single(host.GetOk("api/Activity/SectionActivities/2")["data"])["title"]);
                Assert.Equal("Drawings", (string)Assert.Single(host.GetOk("api/Activity/SectionActivities/3")["data"])["title"]);

                // Post is used rather than PostOk because a refusal is expected; the message comes
                // back in the JSON body of the 500 response.
                var refused = host.Post("api/Activity/Post", new { title = "Site visit", activityType = 1 });
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("Code is required", ProgramHost.Json(refused).ToString());

                // An activity with child activities cannot be deleted; one with sections is deleted with them.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/Activity/Delete", new { id = parent }).StatusCode);
                // Sent before the real delete, so the record still exists and only the missing
                // token causes the 401.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Activity/Delete", new { id }));
                // Delete answers with the id of the deleted record.
                Assert.Equal(id, (int)host.PostOk("api/Activity/Delete", new { id }));
                Assert.Equal(JTokenType.Null, host.GetOk("api/Activity/GetSingle/" + id)["model"].Type);
                // Only Engineering is left, now without children.
                Assert.Single(host.GetOk("api/Activity/GetAll")["data"]);
            }
        }

        // J150-J153
        [Fact]
        public void DisciplineResources()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // availableResources goes out as a JSON number and is read back as a decimal, so
                // 4.5 must come back exactly.
                var id = (int)host.PostOk("api/DisciplineResource/Post", new { disciplineId = 2, availableResources = 4.5 });
                var resource = host.GetOk("api/DisciplineResource/GetSingle/" + id)["model"];
                Assert.Equal("Mechanical", (string)resource["disciplineTitle"]);
                Assert.Equal(4.5m, (decimal)resource["availableResources"]);

                // Posting with the id updates the row; the single listed row below shows that no
                // second row was made.
                host.PostOk("api/DisciplineResource/Post", new { id, disciplineId = 3, availableResources = 6, startDate = new DateTime(2024, 1, 1), endDate = new DateTime(2024, 12, 31) });
                var listed = Assert.Single(host.GetOk("api/DisciplineResource/DisciplineResource")["data"]);
                Assert.Equal("Electrical", (string)listed["disciplineTitle"]);
                // endDate is read through GetSingle and startDate through the list, so both read
                // paths are checked for the dates.
                Assert.Equal(new DateTime(2024, 12, 31), (DateTime)host.GetOk("api/DisciplineResource/GetSingle/" + id)["model"]["endDate"]);
                Assert.Equal(new DateTime(2024, 1, 1), (DateTime)listed["startDate"]);
                Assert.Equal(6m, (decimal)listed["availableResources"]);

                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
                // The numeric id from Post finds the record, and its projectId string is what the
                // positions and later calls use.
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = 1 }, position = new { id = 4 }, discipline = new { id = 2 } });
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = 1 }, position = new { id = 21 }, discipline = new { id = 2 } });
                // This third position has no discipline.
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = 1 }, position = new { id = 22 } });
                // Two discipline-2 positions and one without a discipline yield a single
                // Mechanical entry.
                Assert.Equal("Mechanical", (string)Assert.Single(host.GetOk("api/DisciplineResource/ProjectDisciplines/" + project)["data"])["title"]);

                // A discipline that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/DisciplineResource/Post", new { disciplineId = 999, availableResources = 1 }).StatusCode);
            }
        }

        // J154-J159: a leave request is refused while yesterday's clock-in has no timesheet, then the
        // day's entry is recorded, the request goes through, and both are listed and deleted.
        [Fact]
        public void OwnTimesheet()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Personnel code 2000 matches the EMP_NO of the punches below.
                var userId = (int)host.PostOk("api/SecurityUser/Post", new { username = "jdoe", password = "secret", firstName = "John", lastName = "Doe", gender = 3, isActive = true, personelCode = "2000" });
                // Gives the user organization role 2, which every timesheet post below names as
                // organizationRoleId.
                host.Sql($"INSERT INTO TOrganizationPosition (UserID, PositionID, OrganizationRoleID, CreationDate) VALUES ({userId}, 4, 2, '2020-01-01 00:00:00');");
                // Yesterday (in this Persian month unless today is its first day) John clocked 08:00-17:00.
                var day = DateTime.Today.AddDays(-1);
                // The punches go into the host's own ZaltaVel.db, next to the program's other
                // databases.
                TestDatabase.Run(Path.Combine(host.AppData, "ZaltaVel.db"), Punch +
                    $"(0, '{day:yyyy-MM-dd} 00:00:00', 0, 800, 2000, 0, 1, 'John', 'Doe', 1, 1), (0, '{day:yyyy-MM-dd} 00:00:00', 0, 1700, 2000, 0, 1, 'John', 'Doe', 1, 2);");
                // The new user's token replaces the administrator's on the shared client.
                host.SignIn("jdoe", "secret");

                // Posted twice: first expected to be refused, then accepted once yesterday has an
                // entry.
                var leave = new { title = "Dentist", start = DateTime.Today.AddHours(10), end = DateTime.Today.AddHours(12), eventType = 4, currentStatus = 1, organizationRoleId = 2, isAllDay = false };
                // On the first day of a Persian month no earlier day is checked.
                if (new PersianCalendar().GetDayOfMonth(DateTime.Today) > 1)
                {
                    var refused = host.Post("api/Timesheet/Post", leave);
                    Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                    // The refusal names yesterday in Persian date form, as ToPersianDate writes
                    // it.
                    Assert.Contains(day.ToPersianDate(), ProgramHost.Json(refused).ToString());
                }

                // An entry for yesterday from 08:00 to 16:00, with no project given.
                var id = (int)host.PostOk("api/Timesheet/Post", new { title = "Drawing review", start = day.AddHours(8), end = day.AddHours(16), eventType = 1, currentStatus = 1, organizationRoleId = 2, isAllDay = false });
                var entry = host.GetOk("api/Timesheet/GetSingle/" + id)["model"];
                Assert.Equal("John Doe - 2000", (string)entry["ownerName"]);
                Assert.Equal("Mechanical", (string)entry["organizationRole"]["title"]);
                // Without a projectId, the entry is reported under General.
                Assert.Equal("General", (string)entry["project"]["title"]);
                // 08:00 to 16:00 is eight hours, shown as "08:00".
                Assert.Equal("08:00", (string)entry["duration"]);
                // The fiscal year is the Persian year of the entry's day, not its Gregorian year.
                Assert.Equal(new PersianCalendar().GetYear(day), (int)entry["fiscalYear"]);
                // The same leave request now passes because yesterday has a timesheet entry.
                var leaveId = (int)host.PostOk("api/Timesheet/Post", leave);

                // Reposting with the id changes the title and moves the end to 17:00 instead of
                // adding an entry.
                host.PostOk("api/Timesheet/Post", new { id, title = "Drawing check", start = day.AddHours(8), end = day.AddHours(17), eventType = 1, currentStatus = 1, organizationRoleId = 2, isAllDay = false });
                // The range covers yesterday only, so today's leave request is not listed.
                var listed = Assert.Single(host.PostOk("api/Timesheet/GetUserTimesheet", new { startDate = day, endDate = day })["data"]);
                Assert.Equal("Drawing check", (string)listed["title"]);
                Assert.Equal(day.AddHours(17), (DateTime)listed["end"]);
                // 08:00 to 17:30 is nine and a half hours, formatted as "09:30".
                Assert.Equal("09:30", (string)host.PostOk("api/Timesheet/GetDateDuration", new { startDate = day.AddHours(8), endDate = day.AddHours(17.5) }));
                // The first fiscal year offered is the current Persian year.
                Assert.Equal(new PersianCalendar().GetYear(DateTime.Now), (int)host.GetOk("api/Timesheet/Fiscallyears")["data"].First()["id"]);

                // The request without a token is refused while the leave still exists.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/Timesheet/Delete", new { id = leaveId }));
                Assert.Equal(leaveId, (int)host.PostOk("api/Timesheet/Delete", new { id = leaveId }));
                Assert.Equal(id, (int)host.PostOk("api/Timesheet/Delete", new { id }));
                Assert.Equal(JTokenType.Null, host.GetOk("api/Timesheet/GetSingle/" + id)["model"].Type);
                // The range runs from yesterday to today, so it covers both deleted records.
                Assert.Empty(host.PostOk("api/Timesheet/GetUserTimesheet", new { startDate = day, endDate = DateTime.Today })["data"]);
            }
        }

        // J160-J163
        [Fact]
        public void RequestsAndApprovals()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var userId = (int)host.PostOk("api/SecurityUser/Post", new { username = "jdoe", password = "secret", firstName = "John", lastName = "Doe", gender = 3, isActive = true, personelCode = "2000" });
                // Mechanical sits under Achievement Support, whose operation manager is the administrator;
                // John is Mechanical's secretary.
                host.Sql($@"UPDATE t100SecutityUserType SET Parent = 101 WHERE UserTypeID = 2;
                           INSERT INTO TOrganizationPosition (UserID, PositionID, OrganizationRoleID, CreationDate)
                           VALUES ({userId}, 30, 2, '2020-01-01 00:00:00'), (1, 32, 101, '2020-01-01 00:00:00');");
                // From here the requests are made by the new user.
                host.SignIn("jdoe", "secret");
                // A two-hour leave request for today; posting it is expected to produce one mail
                // in the host's App_Data/mail folder.
                var id = (int)host.PostOk("api/Timesheet/Post", new { title = "Dentist", start = DateTime.Today.AddHours(10), end = DateTime.Today.AddHours(12), eventType = 4, currentStatus = 1, organizationRoleId = 2, isAllDay = false });
                var mailFolder = Path.Combine(host.AppData, "mail");
                // Assert.Single fails unless exactly one .eml file exists at this point.
                var mail = File.ReadAllText(Assert.Single(Directory.GetFiles(mailFolder, "*.eml")));
                Assert.Contains("Subject: Dentist - Requested By John Doe", mail);
                Assert.Contains("To: admin@localhost", mail);

                var calendar = new PersianCalendar();
                // The anonymous object's year and month become the year and month fields posted
                // below.
                var month = new { year = calendar.GetYear(DateTime.Today), month = calendar.GetMonth(DateTime.Today) };
                var request = Assert.Single(host.PostOk("api/Timesheet/GetUserRequests", new { userId, month.year, month.month })["data"]);
                // 10:00 to 12:00 gives "02:00".
                Assert.Equal("02:00", (string)request["duration"]);
                Assert.Equal("HourlyRecruitment", (string)request["eventTypeTitle"]);

                // The administrator signs in again to act on the request.
                host.SignIn();
                var waiting = Assert.Single(host.GetOk("api/Timesheet/EventConfirmCartable")["data"]);
                Assert.Equal(id, (int)waiting["id"]);
                Assert.Equal("John Doe", (string)waiting["owner"]);
                Assert.Equal(29, (int)waiting["approvePosition"]);

                // A state for an entry that does not exist is refused by the database.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Post("api/Timesheet/ChangeState", new { timeSheetId = 999, status = 8 }).StatusCode);
                // ChangeState answers with the entry's id and stores the comment with the new
                // state.
                Assert.Equal(id, (int)host.PostOk("api/Timesheet/ChangeState", new { timeSheetId = id, status = 8, comment = "Get well" }));
                // Once given a state, the entry leaves the cartable.
                Assert.Empty(host.GetOk("api/Timesheet/EventConfirmCartable")["data"]);
                var state = Assert.Single(host.GetOk("api/Timesheet/GetSingle/" + id)["model"]["eventStates"]);
                // Joins the status, the comment and the name of the user who set the state into
                // one string.
                Assert.Equal("8 Get well System Administrator", $"{state["status"]} {state["comment"]} {state["creationUser"]}");
                // GetAllRequests, for the same Persian month, shows the state set above as
                // currentStatus.
                Assert.Equal(8, (int)Assert.Single(host.PostOk("api/Timesheet/GetAllRequests", new { month.year, month.month })["data"])["currentStatus"]);
                // A confirmation mails nobody.
                Assert.Single(Directory.GetFiles(mailFolder, "*.eml"));

                // Requests under a project where John holds no role, or under a role he does not hold, go to his parent unit too.
                var project = (string)host.GetOk("api/Project/GetSingle/" + (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true }))["model"]["projectId"];
                // The new user signs in again, so both new requests are theirs.
                host.SignIn("jdoe", "secret");
                // Names the new project, where the user holds no position.
                host.PostOk("api/Timesheet/Post", new { title = "Site visit", start = DateTime.Today.AddHours(13), end = DateTime.Today.AddHours(14), eventType = 4, currentStatus = 1, projectId = project, organizationRoleId = 2, isAllDay = false });
                // Names organization role 3, which the user was never given.
                host.PostOk("api/Timesheet/Post", new { title = "Cable review", start = DateTime.Today.AddHours(14), end = DateTime.Today.AddHours(15), eventType = 4, currentStatus = 1, organizationRoleId = 3, isAllDay = false });
                // The first request mailed the administrator once, and each of these two adds one:
                // three in all.
                Assert.Equal(3, Directory.GetFiles(mailFolder, "*.eml").Count(f => File.ReadAllText(f).Contains("To: admin@localhost")));
            }
        }

        // J164-J169
        [Fact]
        public void Reports()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var projectId = (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true });
                var project = (string)host.GetOk("api/Project/GetSingle/" + projectId)["model"]["projectId"];
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = project }, user = new { id = 1 }, position = new { id = 4 }, discipline = new { id = 2 } });
                // A planned task of this month: 2 man-hours a day for Mechanical.
                var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                // Two man-hours for each day of the Gregorian month, e.g. 62 in a 31-day month.
                decimal hours = 2 * DateTime.DaysInMonth(first.Year, first.Month);
                // The task runs from the first to the last day of that month.
                host.Sql($@"INSERT INTO TTask (TaskType, Subject, StartDate, DueDate, ProgressPercent, ProjectID, DisciplineName, EstimateManHour, CreationUserID, CreationDate)
                           VALUES (2, 'DOC-1', '{first:yyyy-MM-dd} 00:00:00', '{first.AddMonths(1).AddDays(-1):yyyy-MM-dd} 00:00:00', 0, '{project}', 'Mechanical', {hours}, 1, '2020-01-01 00:00:00');");
                var day = DateTime.Today;
                // Three hours on the project; the only entry of type 2.
                host.PostOk("api/Timesheet/Post", new { title = "Plot plan", start = day.AddHours(8), end = day.AddHours(11), eventType = 2, currentStatus = 1, projectId = project, organizationRoleId = 2, isAllDay = false });
                // An hour and a half on the project; the only entry of type 5.
                host.PostOk("api/Timesheet/Post", new { title = "Late shift", start = day.AddHours(17), end = day.AddHours(18.5), eventType = 5, currentStatus = 1, projectId = project, organizationRoleId = 2, isAllDay = false });
                // Two hours with no project.
                host.PostOk("api/Timesheet/Post", new { title = "Training", start = day.AddHours(12), end = day.AddHours(14), eventType = 1, currentStatus = 1, organizationRoleId = 2, isAllDay = false });
                // Today through tomorrow, so all three entries fall inside the range.
                var range = new { startDate = day, endDate = day.AddDays(1) };

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/TimesheetReport/TimeSheetReport", new { eventTypes = new[] { 2 }, projectId = project, userId = 1, range.startDate, range.endDate }));
                // Filtering by type 2, the project and user 1 leaves only the 08:00-11:00 entry.
                var mine = Assert.Single(host.PostOk("api/TimesheetReport/TimeSheetReport", new { eventTypes = new[] { 2 }, projectId = project, userId = 1, range.startDate, range.endDate })["data"]);
                Assert.Equal("Plot plan Refinery", mine["title"] + " " + mine["project"]);
                Assert.Equal(project, (string)mine["projectId"]);
                // durationNumber is the entry's length in hours: 3 for 08:00-11:00.
                Assert.Equal(3m, (decimal)mine["durationNumber"]);
                // The project report lists the two entries posted with a project and leaves out
                // the one without.
                Assert.Equal(new[] { "Late shift", "Plot plan" }, host.PostOk("api/TimesheetReport/TimeSheetProjectReport", range)["data"].Select(r => (string)r["title"]).OrderBy(t => t));
                // The overall report includes all three entries.
                Assert.Equal(3, host.PostOk("api/TimesheetReport/TimeSheetAllReport", range)["data"].Count());
                // Only the type 5 entry matches, and 17:00-18:30 gives "01:30".
                var chart = host.PostOk("api/TimesheetReport/TimeSheetChartReport", new { eventTypes = new[] { 5 }, isProjectActivities = true, range.startDate, range.endDate })["data"];
                Assert.Equal("01:30", (string)Assert.Single(chart)["duration"]);

                // One row for the project's Mechanical discipline over the whole month.
                var plan = Assert.Single(host.PostOk("api/TimesheetReport/DisiplinePlanReport", new { startDate = first, endDate = first.AddMonths(1) })["data"]);
                Assert.Equal("Refinery Mechanical", plan["project"] + " " + plan["discipline"]);
                // Planned hours equal the task's estimate. The type 2 entry counts 3 as task time,
                // the type 5 entry counts 1.5 as overtime, and the entry without a project adds
                // nothing to activity time.
                Assert.Equal(new[] { hours, 3m, 0m, 1.5m }, new[] { "planManHaur", "actualTaskTime", "actualActivityTime", "overTime" }.Select(k => (decimal)plan[k]));
                // An entry that starts on the range's last day counts.
                Assert.Equal(3m, (decimal)Assert.Single(host.PostOk("api/TimesheetReport/DisiplinePlanReport", new { startDate = first, endDate = day })["data"])["actualTaskTime"]);
                // One row for each month.
                var resources = host.GetOk("api/TimesheetReport/DisiplinePlanResourcesReport")["data"];
                Assert.Equal(12, resources.Count());
                // Only the current month holds the planned hours, so the sum over all months
                // equals that month's value.
                Assert.Equal(hours, (decimal)resources.Single(r => (int)r["month"] == first.Month)["planManHaur"]);
                Assert.Equal(hours, resources.Sum(r => (decimal)r["planManHaur"]));

                // A range given back to front finds nothing.
                Assert.Empty(host.PostOk("api/TimesheetReport/TimeSheetReport", new { userId = 1, startDate = range.endDate, endDate = range.startDate })["data"]);
            }
        }

        // J170-J172
        [Fact]
        public void ClockAttendance()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                // Persian names are given too. This user gets no punches and so shows up later as
                // out, with time 0.
                host.PostOk("api/SecurityUser/Post", new { username = "jdoe", password = "secret", firstName = "John", lastName = "Doe", persianFirstName = "John", persianLastName = "Doe", gender = 3, isActive = true, personelCode = "2000" });
                // Gives the administrator organization role 2, which the overtime post names.
                host.Sql("INSERT INTO TOrganizationPosition (UserID, PositionID, OrganizationRoleID, CreationDate) VALUES (1, 4, 2, '2020-01-01 00:00:00');");
                var today = DateTime.Today;
                var yesterday = today.AddDays(-1);
                // Yesterday's punches are inserted with 17:00 before 08:00; today has three
                // punches.
                TestDatabase.Run(Path.Combine(host.AppData, "ZaltaVel.db"), Punch +
                    $@"(0, '{yesterday:yyyy-MM-dd} 00:00:00', 0, 1700, 1000, 0, 1, 'System', 'Administrator', 1, 1),
                       (0, '{yesterday:yyyy-MM-dd} 00:00:00', 0, 800, 1000, 0, 1, 'System', 'Administrator', 1, 2),
                       (0, '{today:yyyy-MM-dd} 00:00:00', 0, 800, 1000, 0, 1, 'System', 'Administrator', 1, 3),
                       (0, '{today:yyyy-MM-dd} 00:00:00', 0, 1200, 1000, 0, 1, 'System', 'Administrator', 1, 4),
                       (0, '{today:yyyy-MM-dd} 00:00:00', 0, 1300, 1000, 0, 1, 'System', 'Administrator', 1, 5);");
                // Yesterday's 17:00-18:30 entry of type 5 is the overtime that the attendance rows
                // show.
                host.PostOk("api/Timesheet/Post", new { title = "Late shift", start = yesterday.AddHours(17), end = yesterday.AddHours(18.5), eventType = 5, currentStatus = 1, organizationRoleId = 2, isAllDay = false });

                // Returns, for the signed-in administrator, one element per day with that day's
                // punch times.
                var punches = host.PostOk("api/TimesheetReport/CurrentUserInOuts", new { startDate = yesterday, endDate = today })["data"];
                // Yesterday's times come back in order, 800 then 1700, despite the insert order.
                Assert.Equal(new[] { "800 1700", "800 1200 1300" }, punches.Select(d => string.Join(" ", d["userTimes"])));
                Assert.Equal("System Administrator", (string)punches[0]["fullName"]);

                var calendar = new PersianCalendar();
                // Uses yesterday's Persian year and month, so the checks hold even when today
                // starts a new Persian month.
                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous($"api/TimesheetReport/UserAttendance/1000/{calendar.GetYear(yesterday)}/{calendar.GetMonth(yesterday)}"));
                var month = host.GetOk($"api/TimesheetReport/UserAttendance/1000/{calendar.GetYear(yesterday)}/{calendar.GetMonth(yesterday)}")["data"];
                // One element more than the Persian month has days.
                Assert.Equal(calendar.GetDaysInMonth(calendar.GetYear(yesterday), calendar.GetMonth(yesterday)) + 1, month.Count());
                var worked = month.Single(d => (DateTime)d["userDate"] == yesterday);
                // The first and last punches give 08:00 and 17:00, nine hours in all, plus the
                // 01:30 overtime entry.
                Assert.Equal("08:00 17:00 09:00 01:30", $"{worked["enter1"]} {worked["leave1"]} {worked["total"]} {worked["overtime"]}");
                // The extra last element carries 01:30, the only overtime in the month.
                Assert.Equal("01:30", (string)month.Last()["overtime"]);

                Assert.Equal(HttpStatusCode.Unauthorized, host.Anonymous("api/TimesheetReport/PersonnelOnOff"));
                var onOff = host.GetOk("api/TimesheetReport/PersonnelOnOff")["data"];
                // The administrator's three punches today end at 1300 and show True, while the new
                // user has none and shows False with 0. Names come last name first, in the order
                // the API returns them.
                Assert.Equal(new[] { "Administrator System True 1300", "Doe John False 0" }, onOff.Select(p => $"{p["fullName"]} {p["inOut"]} {p["lastTime"]}"));

                // A personnel code that no user has is refused.
                Assert.Equal(HttpStatusCode.InternalServerError, host.Get($"api/TimesheetReport/UserAttendance/9999/{calendar.GetYear(today)}/{calendar.GetMonth(today)}").StatusCode);
            }
        }

        // J173-J178
        [Fact]
        public void TimeScreenLookups()
        {
            using (var host = new ProgramHost())
            {
                host.SignIn();
                var userId = (int)host.PostOk("api/SecurityUser/Post", new { username = "jdoe", password = "secret", firstName = "John", lastName = "Doe", gender = 3, isActive = true, personelCode = "2000" });
                // Refinery's projectId string comes from GetSingle; Pipeline's is never needed.
                var refinery = (string)host.GetOk("api/Project/GetSingle/" + (int)host.PostOk("api/Project/Post", new { projectName = "Refinery", isActive = true }))["model"]["projectId"];
                host.PostOk("api/Project/Post", new { projectName = "Pipeline", isActive = true });
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = refinery }, user = new { id = 1 }, position = new { id = 4 }, discipline = new { id = 2 } });
                // The new user holds position 21 in Refinery.
                host.PostOk("api/ProjectPosition/Post", new { project = new { id = refinery }, user = new { id = userId }, position = new { id = 21 }, discipline = new { id = 2 } });
                host.PostOk("api/OrganizationPosition/Post", new { user = new { id = 1 }, position = new { id = 25 }, discipline = new { id = 2 } });
                host.PostOk("api/OrganizationPosition/Post", new { user = new { id = userId }, position = new { id = 4 }, discipline = new { id = 2 } });

                // Only Refinery has a project position for the signed-in administrator, so
                // Pipeline is absent.
                var project = Assert.Single(host.GetOk("api/TimesheetReport/UserProjects")["data"]);
                Assert.Equal("Refinery", (string)project["title"]);
                // The role matches the position and discipline posted for the administrator in
                // Refinery.
                Assert.Equal("4 2", project["roles"][0]["positionId"] + " " + project["roles"][0]["disciplineId"]);
                // Before the PMU position, only the project where the administrator holds a
                // position is listed.
                Assert.Equal("Refinery", (string)Assert.Single(host.GetOk("api/TimesheetReport/UserActiveProjects")["data"])["title"]);
                // name holds the personnel code, and title the full name.
                Assert.Equal(new[] { "1000 System Administrator", "2000 John Doe" }, host.GetOk("api/TimesheetReport/OrganizationUsers")["data"].Select(u => u["name"] + " " + u["title"]).OrderBy(u => u));
                var holders = host.PostOk("api/TimesheetReport/ProjectPositionUsers", new { id = refinery, roles = new[] { new { positionId = 21, disciplineId = 2 } } })["data"];
                // Only the new user holds position 21 with discipline 2 in Refinery.
                Assert.Equal(userId, (int)Assert.Single(holders)["id"]);
                // The administrator's organization position, 25, comes back titled Discipline
                // Head.
                Assert.Equal("Discipline Head", (string)Assert.Single(host.GetOk("api/Timesheet/CurrentUserOrgRoles")["data"])["position"]["title"]);
                var role = Assert.Single(host.GetOk("api/Timesheet/CurrentUserProjectRoles")["data"]);
                // The administrator's project position 4 in Refinery comes back titled Expert.
                Assert.Equal("Refinery Expert", role["project"]["title"] + " " + role["position"]["title"]);

                // A PMU member may report on every active project.
                host.PostOk("api/OrganizationPosition/Post", new { user = new { id = 1 }, position = new { id = 2 }, discipline = new { id = 101 } });
                // After the PMU position is added, both active projects are listed.
                Assert.Equal(new[] { "Pipeline", "Refinery" }, host.GetOk("api/TimesheetReport/UserActiveProjects")["data"].Select(p => (string)p["title"]).OrderBy(t => t));

                // Nobody signed in: no roles to show.
                host.Client.DefaultRequestHeaders.Authorization = null;
                // The call still succeeds with 200 and a null data field. Clearing the header
                // changes the shared client for any later call on this host.
                Assert.Equal(JTokenType.Null, host.GetOk("api/Timesheet/CurrentUserOrgRoles")["data"].Type);
            }
        }
    }
}
