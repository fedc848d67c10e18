/*
 * Describes a function the expression engine can call: its signature, its parameter definitions,
 * its result type, and an Implement factory. Implement takes one entry per argument, each a
 * function paired with a flag, and returns the combined function. Each parameter has a kind
 * (fixed, optional or params), and a null-value strategy can be set on it after construction.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    class FunctionDef
    {
        public string Signature;
        public List<ParameterDef> Parameters;
        public Func<(Func<object, object>, bool)[], Func<object, object>> Implement;
        public Type ResultValueType;
    }

    class ParameterDef
    {
        public string Name { get; }
        public object DefaultValue { get; }
        public Type ExpectingType { get; }

        /// <summary>
        /// Ignores its argument and returns DefaultValue each time, which gives a default the same
        /// Func&lt;object, object&gt; shape as the argument functions passed to Implement.
        /// </summary>
        public Func<object, object> DefaultValueFunc => _ => this.DefaultValue;
        public ParameterType Type { get; }

        /// <summary>
        /// Both flags stay null until ConfigNullValueStrategy is called, so null here means the
        /// strategy was never configured.
        /// </summary>
        public bool? AllowNullValue { get; private set; }
        public bool? DefaultNullValueIsDBNull { get; private set; }

        public ParameterDef(string name, Type expectingValueType, object defaultValue, ParameterType parameterType)
        {
            this.Name = name;
            this.ExpectingType = expectingValueType;
            this.DefaultValue = defaultValue;
            this.Type = parameterType;
        }

        /// <summary>
        /// Returns the same instance, so the call can be chained straight onto the constructor.
        /// </summary>
        public ParameterDef ConfigNullValueStrategy(bool allowNullValue, bool defaultNullValueIsDBNull)
        {
            this.AllowNullValue = allowNullValue;
            this.DefaultNullValueIsDBNull = defaultNullValueIsDBNull;
            return this;
        }
    }

    internal enum ParameterType
    {
        Fixed,
        Optional,
        Params
    }
}
