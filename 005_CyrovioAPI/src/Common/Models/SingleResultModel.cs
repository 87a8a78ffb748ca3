/*
 * Response envelope carrying one model alongside the error fields.
 */
namespace Cyrovio.Api.Common.Models
{
    public class SingleResultModel<TModel> : ResultModel
    {
        public TModel model { get; set; }
    }
}
