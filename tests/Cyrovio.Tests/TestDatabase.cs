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
            using (var sqlite = Process.Start(new ProcessStartInfo("sqlite3", Path.Combine(folder, "ROSEDB.db") + " \".read '" + script + "'\"") { UseShellExecute = false }))
                sqlite.WaitForExit();
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            SignIn("CORP-DOMAIN\\admin");
        }

        public static void SignIn(string userName)
        {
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
