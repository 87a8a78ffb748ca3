namespace Cyrovio.Common.BusinessLayer.Exceptions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// One failure of a save: a missing field or an error of the database.
    /// </summary>
    public class ServerError
    {
        public string PropertyName { get; set; }
        public string DisplayName { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Turns save failures into the messages the API answers with.
    /// </summary>
    public class ErrorParser
    {
        public List<string> MakeErrorMessages(List<ServerError> errors)
        {
            return errors == null ? new List<string>() : errors.Select(e => e.Message).ToList();
        }
    }
}
