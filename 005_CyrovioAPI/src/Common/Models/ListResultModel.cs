/*
 * Response envelope adding a list payload to the error code and message.
 */
using System.Collections.Generic;

namespace Cyrovio.Api.Common.Models
{
    public class ListResultModel<TModel> : ResultModel
    {
        public List<TModel> data { get; set; }
    }
}
