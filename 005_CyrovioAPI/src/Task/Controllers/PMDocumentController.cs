/*
 * Takes an uploaded Excel workbook and applies per-document weights and class to a project's
 * documents, and lists a project's documents. UpdateDocumentWeight picks a reader from the file
 * extension and reads the whole workbook into a DataSet. It then matches each sheet row to a
 * document loaded through PrimaveraManager and saves matches one by one. ParseWeight turns a cell
 * into an optional number and adds an error to the shared list when the cell holds something else.
 * Any collected error turns the reply into a 500 listing every message.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using System.Linq;
using Cyrovio.Api.Task.Models;
using Cyrovio.API.Common.Models;
using Cyrovio.Api.Common.Models;
using System.Web;
using System.Data;
using ExcelDataReader;
using System.IO;
using System.Collections.Generic;
using Cyrovio.Primavera.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;

namespace Cyrovio.Api.Task.Controllers
{
    /// <summary>
    /// مسیر های دسترسی به مدارک پروژه
    /// </summary>
    [RoutePrefix("api/pmdocument")]
    public class PMDocumentController : ApiController
    {
        /// <summary>
        /// بارگذاری اوزان
        /// </summary>
        [HttpPost]
        public ResponseMessageResult UpdateDocumentWeight(int id)
        {
            // Stays empty unless the extension is unsupported; the empty check further down relies
            // on that to choose between importing and a 400 reply.
            string message = "";

            HttpRequest httpRequest = HttpContext.Current.Request;
            // Only the first posted file is read; any further files in the request are ignored.
            if (httpRequest.Files.Count > 0)
            {
                var postedFile = httpRequest.Files[0];
                Stream stream = postedFile.InputStream;
                IExcelDataReader excelReader = null;

                //1. Reading from a binary Excel file ('97-2003 format; *.xls)
                if (postedFile.FileName.EndsWith(".xls"))
                {
                    // EndsWith is case-sensitive here, so a name such as "Book.XLS" falls through
                    // to the unsupported-format branch.
                    excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
                }
                //2. Reading from a OpenXML Excel file (2007 format; *.xlsx)
                else if (postedFile.FileName.EndsWith(".xlsx"))
                {
                    excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                }
                else
                {
                    message = "This file format is not supported. please use '.xls' or  '.xlsx' format";
                }

                if (message == string.Empty)
                {
                    // The whole workbook is loaded into memory, one DataTable per sheet, before
                    // the reader is closed; only the first sheet is used below.
                    DataSet dataResult = excelReader.AsDataSet();
                    excelReader.Close();

                    var pm = new PrimaveraManager();
                    // All documents of the project are loaded once and matched by exact
                    // DocumentNo; a row whose number matches none of them is skipped without any
                    // error.
                    List<PrimaveraDocument> documents = pm.GetDocuments(id);
                    List<ServerError> errors = new List<ServerError>();

                    // Columns are read by position: 0 is the document number, 1 the weight, 2 the
                    // subcontractor weight, 3 the class.
                    DataTable dataTable = dataResult.Tables[0];
                    //ردیف اول اطلاعاتی نداشته و باید در اکسل به آن توجه شود
                    for (int i = 1; i < dataTable.Rows.Count; i++)
                    {
                        string docNo = dataTable.Rows[i][0].ToString();
                        if (docNo != string.Empty)
                        {
                            PrimaveraDocument document = documents.FirstOrDefault(d => d.DocumentNo == docNo);
                            double? weight, subcontractorWeight;
                            // The && chain short-circuits: with no matching document no weight is
                            // parsed, and if the first weight fails the second is not parsed, so a
                            // row adds at most one parse error.
                            if (document != null && ParseWeight(dataTable.Rows[i][1], docNo, errors, out weight) && ParseWeight(dataTable.Rows[i][2], docNo, errors, out subcontractorWeight))
                            {
                                document.Weight = weight;
                                document.SubcontractorWeight = subcontractorWeight;
                                document.Class = dataTable.Rows[i][3].ToString(); ;
                                document.State = Cyrovio.Common.BusinessLayer.States.Modified;
                                // Each row is saved as soon as it is read, and save errors go into
                                // the same list as parse errors.
                                document.Save(ref errors);
                            }
                        }
                    }
                    // Rows saved before or after a failing row stay saved; the 500 reply only
                    // reports the collected errors.
                    if (errors.Count > 0)
                        return ResponseMessage(Request.CreateResponse(HttpStatusCode.InternalServerError, new ErrorParser().MakeErrorMessages(errors)));
                }
                else
                    return ResponseMessage(Request.CreateResponse(HttpStatusCode.BadRequest, message));
            }
            else
            {
                return ResponseMessage(Request.CreateResponse(HttpStatusCode.BadRequest, "No Excel file Attached!"));
            }

            message = "Excel file has been successfully uploaded";
            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, message));
        }

        /// <summary>
        /// Reads a weight cell: an empty cell is no weight; a cell that is not a number adds an
        /// error and gives false.
        /// </summary>
        private static bool ParseWeight(object cell, string docNo, List<ServerError> errors, out double? weight)
        {
            // Traced cases: "12.5" gives 12.5 and true; a blank cell gives null and true, which
            // clears the stored weight; "abc" gives null, adds an error and returns false.
            double value;
            bool empty = string.IsNullOrWhiteSpace(cell.ToString());
            // double.TryParse uses the server's current culture, so the decimal separator expected
            // in the sheet follows that culture.
            weight = double.TryParse(cell.ToString(), out value) ? value : (double?)null;
            if (weight == null && !empty)
                errors.Add(new ServerError { Message = docNo + ": the weight '" + cell + "' is not a number" });
            return weight != null || empty;
        }

        /// <summary>
        /// برگرداندن همه مدارک پروژه
        /// </summary>
        [HttpGet]
        public ResponseMessageResult AllDocuments(int id)
        {
            var pm = new PrimaveraManager();
            // Each domain document is wrapped in a PrimaveraDocumentModel and the list is returned
            // under the data property of a ListResultModel.
            var documents = pm.GetDocuments(id).Select(e => new PrimaveraDocumentModel(e)).ToList();
            ListResultModel<PrimaveraDocumentModel> list = new ListResultModel<PrimaveraDocumentModel>();
            list.data = documents;

            return ResponseMessage(Request.CreateResponse(HttpStatusCode.OK, list));
        }
    }
}
