/*
 * Stores uploaded files under owner-based metadata, serves them back, and copies them into a
 * project's data-center archive. Upload saves the first posted file through MediaHandler. It
 * returns an href whose segments match the Get route, so the href can be passed to Get. The same
 * href can also be sent as sourceUrl to SaveFileInDataCenter, which splits it apart again to
 * locate the stored file. The two data-center actions pair MediaMetaDataCenter with
 * MediaCenterHandler and turn any save exception into a 500 response carrying the exception
 * message.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Linq.Expressions;
using System.Web;

using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using Cyrovio.Api.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.Common.BusinessLayer.File;
using Cyrovio.Common.BusinessLayer.FileCenter;
using Cyrovio.Common.BusinessLayer.Jwt;
using Cyrovio.Common.BusinessLayer.SecurityManagement;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.Utils;
using Cyrovio.Common.BusinessLayer;

namespace Cyrovio.Api.Common.Controllers
{
    public class FileController : ApiController
    {
        /// <summary>
        /// Every route segment goes straight into MediaMetaData, with the two integer segments cast
        /// to their enums. The handler's content becomes the body of the 200 response.
        /// </summary>
        [Route("api/files/get/{ownerTypeID}/{docTitle}/{ownerID}/{entityID}/{ym}/{fn}/{ext}")]
        public IHttpActionResult Get(int ownerTypeID, string docTitle, int ownerID, string entityID, string ym, string fn, string ext)
        {
            MediaMetaData metaData = new MediaMetaData()
            {
                OwnerType = (OwnerTypes)ownerTypeID,
                OwnerID = (Owners)ownerID,
                DocumentTitle = docTitle,
                EntityID = entityID,
                YM = ym,
                FileName = fn,
                Extention = ext
            };

            MediaHandler mh = new MediaHandler(metaData);

            var fileContent = mh.GetMedia();

            var response = Request.CreateResponse(HttpStatusCode.OK);
            response.Content = fileContent;

            return ResponseMessage(response);
        }

        [HttpPost]
        [Route("api/files/upload/{ownerTypeID}/{docTitle}/{ownerID}/{entityID}")]
        [JwtAuthentication]
        [Authorize]
        public IHttpActionResult Upload(int ownerTypeID, string docTitle, int ownerID, string entityID)
        {
            // The year-month value is computed from the current time at save, then embedded in the
            // returned href, because Get needs that same segment to rebuild the file's metadata.
            var yearMonth = DateUtil.ToPersianDateTimeNoSign(DateTime.Now);
            MediaMetaData metaData = new MediaMetaData()
            {
                OwnerType = (OwnerTypes)ownerTypeID,
                OwnerID = (Owners)ownerID,
                EntityID = entityID,
                DocumentTitle = docTitle,
                YM = yearMonth
            };

            // Only the first posted file is handled; any other files in the request are ignored.
            var httpPostedFile = HttpContext.Current.Request.Files[0];

            // The extension is the last dot-separated part and the name is the first part with its
            // end trimmed, so anything in between is dropped. For example, "site plan.rev2.pdf"
            // gives name "site plan" and extension "pdf". A name with no dot keeps its full text
            // and leaves Extention unset.
            var splitFilename = httpPostedFile.FileName.Split(new char[] { '.' });
            metaData.FileName = httpPostedFile.FileName;

            if (splitFilename.Length > 1)
            {
                metaData.Extention = splitFilename[splitFilename.Length - 1];
                metaData.FileName = splitFilename[0].TrimEnd();
            }

            MediaHandler mh = new MediaHandler(metaData);
            string fileName = mh.SaveMedia(httpPostedFile);

            // Success is judged by the returned path existing on disk, not merely by SaveMedia
            // returning.
            if (System.IO.File.Exists(fileName))
            {
                // Built from CurrentMetaData, so the href uses the name and extension as the
                // handler finally holds them.
                var url = String.Format("{0}/{1}", mh.CurrentMetaData.FileName, mh.CurrentMetaData.Extention);
                string path = string.Format("api/files/get/{0}/{1}/{2}/{3}/{4}/{5}", ownerTypeID, docTitle, ownerID, entityID, yearMonth, url);
                
                var filename = string.Format("{0}.{1}", mh.CurrentMetaData.FileName, mh.CurrentMetaData.Extention);
                
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, new { href = path }));
            }
            else
                return ResponseMessage(Request.CreateResponse<bool>(HttpStatusCode.InternalServerError, false));
        }

        [Route("api/files/SaveFileInDataCenter")]
        [HttpPost]
        public IHttpActionResult SaveFileInDataCenter([FromBody] DataCenterModel model)
        {
            // sourceUrl must have the relative form that Upload returns, with no scheme or host.
            // For example, "api/files/get/1/Spec/2/E7/YM/plan/pdf" splits into api, files and get
            // at indexes 0 to 2. The rest are owner type 1 at 3, title Spec at 4, owner 2 at 5,
            // entity E7 at 6, YM at 7, name plan at 8 and extension pdf at 9.
            var splited = model.sourceUrl.Split(new char[] { '/' });

            MediaMetaData metaData = new MediaMetaData()
            {
                OwnerType = (OwnerTypes)Int32.Parse(splited[3]),
                OwnerID = (Owners)Int32.Parse(splited[5]),
                DocumentTitle = splited[4],
                EntityID = splited[6],
                YM = splited[7],
                FileName = splited[8],
                Extention = splited[9]
            };
            MediaHandler mh = new MediaHandler(metaData);
            var stream = mh.GetFile();

            string mess = "";


            var cm = new CommonManager();
            var task = new Cyrovio.Task.BusinessLayer.TaskManager();

            // The project's DataCenterPath becomes the archive root, passed to MediaCenterHandler
            // as defaultPath.
            Cyrovio.Common.BusinessLayer.SecurityManagement.Project project = cm.GetProjectById(model.projectId);

            // The document category name is looked up from the document number through
            // TaskManager; the other fields come straight from the request model.
            MediaMetaDataCenter metaDataCenter = new MediaMetaDataCenter()
            {
                Discipline = model.discipline,
                DocCatName = task.GetDocumentType(model.docNo),
                DocumentNo = model.docNo,
                Type = model.type,
                Rev = model.rev,
                Client = model.client,
                defaultPath = project.DataCenterPath,
                TransmittalNo = model.transmittalNo
            }; 
            metaDataCenter.Extention = metaData.Extention;
            metaDataCenter.FileName = metaData.FileName;

            MediaCenterHandler mhCenter = new MediaCenterHandler(metaDataCenter);
            // A failed save is caught, and its message is sent back with status 500 instead of the
            // exception propagating.
            try
            {
                mhCenter.SaveFileStream(stream);
            }
            catch (Exception e)
            {
                mess = e.Message;
            }



            if (mess != "")
                return ResponseMessage(Request.CreateResponse<string>(HttpStatusCode.InternalServerError, mess));
            else
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK));

        }

        [Route("api/files/SaveTransmittalFileInDataCenter/{client}/{transmittalNo}/{projectId}")]
        [HttpPost]
        public IHttpActionResult SaveTransmittalFileInDataCenter(string client,string transmittalNo, Guid projectId)
        {
            string mess = "";
            var httpPostedFile = HttpContext.Current.Request.Files[0];

            var cm = new CommonManager();
            Cyrovio.Common.BusinessLayer.SecurityManagement.Project project = cm.GetProjectById(projectId);

            var path = "";

            // The transmittal folder is derived by cutting the archive path at the first
            // "Engineering" and appending Transmittal, plus Detail Design when the path contains
            // Engineering\Detail Design. For example, "D:\Archive\Engineering\Detail Design\Docs"
            // gives "D:\Archive\Transmittal\Detail Design", and "D:\Archive\Engineering\Basic"
            // gives "D:\Archive\Transmittal". An empty path, or one lacking "Engineering" in that
            // exact case, returns 500 before anything is saved.
            if (!string.IsNullOrEmpty(project.DataCenterPath))
            {
                if (project.DataCenterPath.Contains("Engineering"))
                {
                    var index = project.DataCenterPath.IndexOf("Engineering");
                    var beginPath = project.DataCenterPath.Remove(index);
                    path = beginPath + "Transmittal" + (project.DataCenterPath.Contains("Engineering\\Detail Design") ? "\\" + "Detail Design" : "");
                }
                else
                {
                    mess = "Please enter default archive path in project definition!";
                    return ResponseMessage(Request.CreateResponse<string>(HttpStatusCode.InternalServerError, mess));
                }
                    
            }
            else
            {
                mess = "Please enter default archive path in project definition!";
                return ResponseMessage(Request.CreateResponse<string>(HttpStatusCode.InternalServerError, mess));
                
            }
                
            // A transmittal sets only type, client, target folder and transmittal number;
            // discipline, document number and revision stay unset.
            MediaMetaDataCenter metaDataCenter = new MediaMetaDataCenter()
            {
                
                Type = "Transmital",
                Client = client,
                defaultPath = path,
                TransmittalNo = transmittalNo
            };

            // Same name and extension split as in Upload.
            var splitFilename = httpPostedFile.FileName.Split(new char[] { '.' });
            metaDataCenter.FileName = httpPostedFile.FileName;

            if (splitFilename.Length > 1)
            {
                metaDataCenter.Extention = splitFilename[splitFilename.Length - 1];
                metaDataCenter.FileName = splitFilename[0].TrimEnd();
            }

            MediaCenterHandler mh = new MediaCenterHandler(metaDataCenter);
            
            try
            {
                // Unlike SaveFileInDataCenter, which passes a stream read from stored media, this
                // call hands the posted file straight to the handler.
                mh.SaveMedia(httpPostedFile);
            }
            catch (Exception e)
            {
                mess = e.Message;
            }
            
            if (mess != "")
                return ResponseMessage(Request.CreateResponse<string>(HttpStatusCode.InternalServerError, mess));
            else
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK,"file has been successfully archived"));

        }


    }
}
