/*
 * Holds one log record of an executed action: action and model names, an argument dictionary
 * created empty by the constructor, and an optional elapsed time.
 */
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Logging
{
    public class ActionExecutionLogModel
    {
        public ActionExecutionLogModel()
        {
            this.Arguments = new Dictionary<string, object>();
        }

        public string ActionName { get; set; }

        public string ModelName { get; set; }

        public IDictionary<string, object> Arguments { get; set; }

        public long? ElapsedTime { get; set; }

        /// <summary>
        /// Returns this so calls can be chained. Dictionary.Add throws on a duplicate key, so each
        /// argument name can be added only once.
        /// </summary>
        public ActionExecutionLogModel AddArgument(string key, object value)
        {
            Arguments.Add(key, value);
            return this;
        }
    }
}
