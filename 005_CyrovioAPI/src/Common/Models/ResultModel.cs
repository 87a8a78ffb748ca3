/*
 * Base response envelope; left unset, errorCode is 0 and errorMessage null.
 */
namespace Cyrovio.Api.Common.Models
{
    public class ResultModel
    {
        public int errorCode { get; set; }

        public string errorMessage { get; set; }
    }
}
