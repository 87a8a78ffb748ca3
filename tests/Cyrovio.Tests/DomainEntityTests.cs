/*
 * Exercises the attached-file entity against a per-test database. Two files are saved for one
 * entity and read back through the manager, where their creator and date stamps and the
 * entity-type filter are checked, and then one of them is removed. A second test shows that a
 * blank name and a missing signed-in user each make Save return false with errors and leave no row
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Xunit;

namespace Cyrovio.Tests
{
    /// <summary>
    /// The domain-entity rules (save with audit stamps, validation, remove) through AttachedFile.
    /// </summary>
    public class DomainEntityTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test and disposes it afterwards, so each test
        /// starts on its own database.
        /// </summary>
        private readonly TestDatabase database = new TestDatabase();

        public void Dispose() => database.Dispose();

        /// <summary>
        /// Every file hangs off entity 7 of type MRP, so the tests can list them back with
        /// GetAttachedFiles(7, EntityType.MRP).
        /// </summary>
        private static AttachedFile NewFile(string fileName)
        {
            var file = new AttachFileManager().MakeAttachedFileInstance();
            file.EntityID = 7;
            file.EntityType = EntityType.MRP;
            file.FileName = fileName;
            file.Path = "MRP/7/" + fileName;
            file.FileSize = 10;
            return file;
        }

        [Fact]
        public void SavedFilesAreStampedListedNewestFirstAndRemoved()
        {
            var errors = new List<ServerError>();
            var first = NewFile("a.pdf");
            var second = NewFile("b.pdf");
            Assert.True(first.Save(ref errors));
            Assert.True(second.Save(ref errors));
            Assert.Empty(errors);

            var files = new AttachFileManager().GetAttachedFiles(7, EntityType.MRP);
            // The second file was saved last and is listed first, so the list is ordered newest
            // first.
            Assert.Equal(new[] { second.ID, first.ID }, files.Select(f => f.ID));
            Assert.Equal(1, files[1].CreationUserID);
            Assert.Equal(DateTime.Today, files[1].CreationDate.Date);
            // The same entity id under another type lists nothing, so the lookup matches on type
            // as well as id.
            Assert.Empty(new AttachFileManager().GetAttachedFiles(7, EntityType.Contract));

            Assert.True(files[0].Remove());
            Assert.Equal(new[] { first.ID }, new AttachFileManager().GetAttachedFiles(7, EntityType.MRP).Select(f => f.ID));
        }

        [Fact]
        public void FailedSavesReportErrorsAndStoreNothing()
        {
            var errors = new List<ServerError>();
            Assert.False(NewFile(" ").Save(ref errors));
            // A name made of a single space counts as missing.
            Assert.Equal(new[] { "FileName is required" }, new ErrorParser().MakeErrorMessages(errors));

            // Nobody signed in: the creator stamp fails inside Commit, and Save reports it.
            TestDatabase.SignIn(null);
            // The list is reset so that Assert.Single counts only the failure of the next save.
            errors = new List<ServerError>();
            Assert.False(NewFile("c.pdf").Save(ref errors));
            Assert.Single(errors);

            Assert.Empty(new AttachFileManager().GetAttachedFiles(7, EntityType.MRP));
        }
    }
}
