namespace Cyrovio.Common.BusinessLayer.File
{
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Web;
    using System.Web.Http;
    using Cyrovio.Common.Utils;

    /// <summary>
    /// Kinds of record that own uploaded files; the routes carry them as numbers.
    /// </summary>
    public enum OwnerTypes { }

    /// <summary>
    /// Owners of uploaded files; the routes carry them as numbers.
    /// </summary>
    public enum Owners { }

    /// <summary>
    /// Where an uploaded file belongs; the parts of its path and of its download route.
    /// </summary>
    public class MediaMetaData
    {
        public OwnerTypes OwnerType { get; set; }
        public Owners OwnerID { get; set; }
        public string DocumentTitle { get; set; }
        public string EntityID { get; set; }
        public string YM { get; set; }
        public string FileName { get; set; }
        public string Extention { get; set; }
    }

    /// <summary>
    /// Stores uploaded files under appSettings MediaRoot, at
    /// {OwnerType}/{DocumentTitle}/{OwnerID}/{EntityID}/{YM}/{FileName}.{Extention}, the layout of
    /// the download route.
    /// </summary>
    public class MediaHandler
    {
        public MediaHandler(MediaMetaData metaData)
        {
            CurrentMetaData = metaData;
        }

        public MediaMetaData CurrentMetaData { get; private set; }

        private string FilePath
        {
            get
            {
                var m = CurrentMetaData;
                return Path.Combine(AppPath.Resolve(ConfigurationManager.AppSettings["MediaRoot"]),
                    ((int)m.OwnerType).ToString(), m.DocumentTitle, ((int)m.OwnerID).ToString(), m.EntityID, m.YM,
                    m.FileName + "." + m.Extention);
            }
        }

        /// <summary>
        /// Writes the file, renaming it when the name is taken; returns the path written.
        /// </summary>
        public string SaveMedia(HttpPostedFile file)
        {
            string baseName = CurrentMetaData.FileName;
            for (int i = 1; System.IO.File.Exists(FilePath); i++)
                CurrentMetaData.FileName = baseName + "_" + i;
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            file.SaveAs(path);
            return path;
        }

        /// <summary>
        /// The file as a download; 404 when it is not there.
        /// </summary>
        public HttpContent GetMedia()
        {
            string path = FilePath;
            if (!System.IO.File.Exists(path))
                throw new HttpResponseException(HttpStatusCode.NotFound);
            var content = new StreamContent(System.IO.File.OpenRead(path));
            content.Headers.ContentType = new MediaTypeHeaderValue(MimeMapping.GetMimeMapping(path));
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = Path.GetFileName(path) };
            return content;
        }

        public Stream GetFile()
        {
            return System.IO.File.OpenRead(FilePath);
        }
    }
}
