/*
 * Creates a throwaway SQLite database by feeding the repository's ROSEDB.sql to the sqlite3
 * command-line tool, and sets the principal for code run in process. ProgramHost and the time
 * tests also call the static Run on other database files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Threading;

namespace Cyrovio.Tests
{
    /// <summary>
    /// A fresh ROSEDB.db made from App_Data/ROSEDB.sql in a folder of its own, which |DataDirectory|
    /// then names, with the seeded administrator signed in on this thread.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cyrovio-db-" + Guid.NewGuid().ToString("N"));

        public TestDatabase()
        {
            Directory.CreateDirectory(folder);
            var script = Path.Combine(ProgramHost.RepositoryRoot, "005_CyrovioAPI", "App_Data", "ROSEDB.sql");
            // .read makes sqlite3 run the script file, and -bail in Run turns its first error into
            // an exception.
            Run(Path.Combine(folder, "ROSEDB.db"), ".read '" + script + "'");
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            SignIn("CORP-DOMAIN\\admin");
        }

        public void Sql(string sql) => Run(Path.Combine(folder, "ROSEDB.db"), sql);

        public static void Run(string database, string sql)
        {
            var start = new ProcessStartInfo("sqlite3", "-bail " + database) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true };
            using (var sqlite = Process.Start(start))
            {
                sqlite.StandardInput.WriteLine(sql);
                // Closing input signals end of input, so sqlite3 exits after the statements.
                sqlite.StandardInput.Close();
                // Standard error is read to the end before waiting, so a full error pipe cannot
                // stall the exit.
                var error = sqlite.StandardError.ReadToEnd();
                sqlite.WaitForExit();
                if (sqlite.ExitCode != 0)
                    throw new InvalidOperationException(error);
            }
        }

        public static void SignIn(string userName)
        {
            // A null name gives an identity with an empty name, which GenericIdentity reports as
            // not authenticated.
            Thread.CurrentPrincipal = userName == null
                ? new GenericPrincipal(new GenericIdentity(""), new string[0])
                : new GenericPrincipal(new GenericIdentity(userName), new string[0]);
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
