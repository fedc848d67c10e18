/*
 * Holds named query parameters as value and type pairs, looked up regardless of case, and exposes
 * them through a lookup delegate. Each constructor takes a different source. String values are
 * typed as string, while object and DbParameter values take the runtime type of their value. A
 * null or empty source gives an empty map.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor
{
    public class ParameterContext
    {
        /// <summary>
        /// Maps each name to a (value, type) pair, and is always built with the
        /// InvariantCultureIgnoreCase comparer.
        /// </summary>
        Dictionary<string, (object, Type)> _parameters;

        public ParameterContext(Dictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Any() == false)
            {
                _parameters = new Dictionary<string, (object, Type)>(StringComparer.InvariantCultureIgnoreCase);
                return;
            }
            // Every value is typed as string whatever its text, e.g. "42" stays a string.
            // ToDictionary throws if two keys differ only in case.
            this._parameters = parameters.ToDictionary(p => p.Key, p => ((object, Type))(p.Value, typeof(string)), StringComparer.InvariantCultureIgnoreCase);
        }

        public ParameterContext(Dictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Any() == false)
            {
                _parameters = new Dictionary<string, (object, Type)>(StringComparer.InvariantCultureIgnoreCase);
                return;
            }
            // The type comes from the runtime value; a null value reports typeof(object).
            _parameters = parameters.ToDictionary(p => p.Key, p => ((object, Type))(p.Value, p.Value?.GetType() ?? typeof(object)), StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Names that differ only in case count as duplicates and raise ParameterNameConfilict. A
        /// null Value reports typeof(object).
        /// </summary>
        public ParameterContext(IEnumerable<DbParameter> parameters)
        {
            _parameters = new Dictionary<string, (object, Type)>(StringComparer.InvariantCultureIgnoreCase);
            if (parameters != null && parameters.Any())
            {
                foreach (var p in parameters)
                {
                    if (_parameters.ContainsKey(p.ParameterName) == false)
                    {
                        _parameters.Add(p.ParameterName, (p.Value, p.Value?.GetType() ?? typeof(object)));
                    }
                    else
                    {
                        throw new GcException(GcErrorCode.Data_Common_SqlExecutor_ParameterNameConfilict)
                            .AddInfo("ParameterName", p.ParameterName);
                    }
                }
            }
        }

        /// <summary>
        /// Each read returns a new delegate over the same map. Looking up a missing name throws
        /// ParameterValueMissing with the available names joined by commas, e.g. asking for "id"
        /// when only Name and Age exist lists "Name,Age".
        /// </summary>
        public Func<string, (object, Type)> FuncGetParamValueAndType
        {
            get
            {
                return (paramName) =>
                {
                    if (_parameters.TryGetValue(paramName, out var result) == false)
                    {
                        throw new GcException(GcErrorCode.Data_Common_SqlExecutor_ParameterValueMissing)
                            .AddInfo("ParameterName", paramName)
                            .AddInfo("AvailableParameterNames", string.Join(",", _parameters.Keys.ToList()));
                    }
                    return result;
                };
            }
        }
    }
}
