/*
 * Places files in a project's archive. MediaMetaDataCenter holds the archive root and the folder
 * parts. MediaCenterHandler joins the non-blank parts below that root, creates the folder and
 * copies a stream or an uploaded file into it.
 */
namespace Cyrovio.Common.BusinessLayer.FileCenter
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Web;

    /// <summary>
    /// Where a file goes in a project's archive (data center).
    /// </summary>
    public class MediaMetaDataCenter
    {
        public string Discipline { get; set; }
        public string DocCatName { get; set; }
        public string DocumentNo { get; set; }
        public string Type { get; set; }
        public string Rev { get; set; }
        public string Client { get; set; }
        public string defaultPath { get; set; }
        public string TransmittalNo { get; set; }
        public string FileName { get; set; }
        public string Extention { get; set; }
    }

    /// <summary>
    /// Writes files into the archive folder defaultPath/Discipline/DocCatName/DocumentNo/Rev/Type/
    /// Client/TransmittalNo (empty parts left out), overwriting; failures throw.
    /// </summary>
    public class MediaCenterHandler
    {
        private readonly MediaMetaDataCenter metaData;

        public MediaCenterHandler(MediaMetaDataCenter metaData)
        {
            this.metaData = metaData;
        }

        public void SaveFileStream(Stream stream)
        {
            // A blank root is refused before any folder is made.
            if (string.IsNullOrWhiteSpace(metaData.defaultPath))
                throw new InvalidOperationException("Please enter default archive path in project definition!");
            var m = metaData;
            // Blank parts are skipped, so Discipline "Civil", an empty DocCatName and DocumentNo
            // "D-1" give root/Civil/D-1. Backslashes in the root become forward slashes.
            string folder = new[] { m.Discipline, m.DocCatName, m.DocumentNo, m.Rev, m.Type, m.Client, m.TransmittalNo }
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Aggregate(m.defaultPath.Replace('\\', '/'), (path, part) => Path.Combine(path, Clean(part)));
            Directory.CreateDirectory(folder);
            // File.Create overwrites an existing file of the same name.
            using (var target = System.IO.File.Create(Path.Combine(folder, Clean(m.FileName + "." + m.Extention))))
                stream.CopyTo(target);
        }

        public void SaveMedia(HttpPostedFile file)
        {
            SaveFileStream(file.InputStream);
        }

        private static string Clean(string part)
        {
            // Each character listed by Path.GetInvalidFileNameChars becomes an underscore, so a
            // part holding a slash still makes one folder level.
            return Path.GetInvalidFileNameChars().Aggregate(part, (s, c) => s.Replace(c, '_'));
        }
    }
}
