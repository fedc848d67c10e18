/*
 * Wraps a provider DbCommand: most members forward to the inner command, while parameters collect
 * in a GCDbParameterCollection and become inner parameters only when a synchronous execute method
 * runs ConvertArrayParameter. That step takes one of two schemes from ProviderInfo: positional,
 * where every placeholder occurrence in the text gets its own inner parameter in text order, or
 * named, where each collection entry keeps a name. In both, an array value is spread into one
 * parameter per element when NeedArrayParameterConversion is true, and @name placeholders are
 * rewritten into the syntax FuncQuoteParameter returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.Enterprise.Data.DataSource.Common.Parameter;
using GrapeCity.Enterprise.Data.DataSource.Common.Provider;
using Serilog;

namespace GrapeCity.Data.DataSource.Common.Abstraction.Wrappers
{
    public abstract class DbCommandWrap<TInnerConnection, TInnerCommand, TInnerParameter> : DbCommand where TInnerConnection : DbConnection, new()
        where TInnerCommand : DbCommand, new()
        where TInnerParameter : DbParameter
    {
        private static Regex _parameterReg = new Regex(@"@[\p{L}_][\p{L}_\d]{0,31}", RegexOptions.Compiled);

        public TInnerCommand UnderlyingCommand { get; }

        /// <summary>
        /// The text as the caller wrote it; each execution rewrites the inner command's copy from it.
        /// </summary>
        private string _commandText;

        public override string CommandText
        {
            // Falls back to the inner command's text until CommandText is set on this wrapper.
            get => _commandText ?? UnderlyingCommand.CommandText;
            set
            {
                _commandText = value;
                // Both copies are written here; ConvertArrayParameter later overwrites only the
                // inner one.
                UnderlyingCommand.CommandText = value;
                Logger?.Debug($"CommandText set to '{value}'.");
            }
        }

        public override int CommandTimeout
        {
            get => UnderlyingCommand.CommandTimeout;
            set => UnderlyingCommand.CommandTimeout = value;
        }

        public override CommandType CommandType
        {
            get => UnderlyingCommand.CommandType;
            set
            {
                UnderlyingCommand.CommandType = value;
                Logger?.Debug($"CommandType set to '{value}'.");
            }
        }

        protected override DbTransaction DbTransaction
        {
            get => this.UnderlyingCommand.Transaction;
            set => this.UnderlyingCommand.Transaction = value;
        }

        protected override DbConnection DbConnection
        {
            get => this.ParentConnection;
            set
            {
                // Only a DbConnectionWrap with the same three type arguments is accepted; any
                // other connection makes the cast throw InvalidCastException, and null passes the
                // cast but fails when the inner connection is read below.
                var dbConnectionWrapper = (DbConnectionWrap<TInnerConnection, TInnerCommand, TInnerParameter>)value;
                this.ParentConnection = dbConnectionWrapper;
                this.UnderlyingCommand.Connection = dbConnectionWrapper.UnderlyingConnection;
            }
        }

        /// <summary>
        /// Callers' parameters stay in this collection; the inner command's Parameters are rebuilt
        /// from it at each execution.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection => _parameterCollection;

        public override bool DesignTimeVisible
        {
            get => UnderlyingCommand.DesignTimeVisible;
            set => UnderlyingCommand.DesignTimeVisible = value;
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get => UnderlyingCommand.UpdatedRowSource;
            set => UnderlyingCommand.UpdatedRowSource = value;
        }

        private string _connectionTypeName = typeof(TInnerConnection).Name;
        private string _commandTypeName = typeof(TInnerCommand).Name;

        protected DbConnectionWrap<TInnerConnection, TInnerCommand, TInnerParameter> ParentConnection { get; private set; }
        protected ILogger Logger = Log.ForContext<TInnerCommand>();
        /// <summary>
        /// Entries must be GCDbParameter instances, since the named scheme casts each one to that
        /// type.
        /// </summary>
        protected GCDbParameterCollection _parameterCollection = new GCDbParameterCollection();

        #region CTORs

        /// <summary>
        /// The inner command starts with no connection; it gets one when the Connection property is
        /// set.
        /// </summary>
        protected DbCommandWrap()
        {
            UnderlyingCommand = new TInnerCommand();
            Logger?.Debug($"'{_commandTypeName}' command created.");
        }

        protected DbCommandWrap(DbConnectionWrap<TInnerConnection, TInnerCommand, TInnerParameter> connection)
        {
            UnderlyingCommand = CreateInnerCommand(connection.UnderlyingConnection);
            Logger?.Debug($"'{_commandTypeName}' command created.");
        }

        #endregion

        #region Abstract methods

        protected abstract TInnerCommand CreateInnerCommand(TInnerConnection connection);
        /// <summary>
        /// Turns one generic parameter into the provider's type; both schemes send every inner
        /// parameter through it.
        /// </summary>
        protected abstract TInnerParameter CreateInnerParameter(GCDbParameter genericParameter);
        protected abstract ProviderInfoBase ProviderInfo { get; }
        /// <summary>
        /// When false, an array value passes through as a single parameter and only placeholder
        /// names are rewritten.
        /// </summary>
        protected abstract bool NeedArrayParameterConversion { get; }

        #endregion

        #region Virtual methods

        /// <summary>
        /// Hook for subclasses to wrap the provider's reader; by default the reader is returned as
        /// is.
        /// </summary>
        protected virtual DbDataReader ConvertDbDataReader(DbDataReader innercommandDataReader)
        {
            return innercommandDataReader;
        }

        protected virtual string ReplaceWithPrimitiveParameterName(string commandText)
        {
            return commandText;
        }

        #endregion



        /// <summary>
        /// Hands out GCDbParameter so parameters made through CreateParameter fit the collection
        /// and the conversion step.
        /// </summary>
        protected override DbParameter CreateDbParameter()
        {
            return new GCDbParameter();
        }

        public override void Cancel()
        {
            UnderlyingCommand.Cancel();
        }

        public override void Prepare()
        {
            UnderlyingCommand.Prepare();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Logger?.Debug("Invoking ExecuteDbDataReader method...");

            // Conversion runs before every execution, so parameter changes made between runs are
            // picked up.
            this.ConvertArrayParameter();

            return this.ConvertDbDataReader(UnderlyingCommand.ExecuteReader(behavior));
        }

        public override int ExecuteNonQuery()
        {
            Logger?.Debug("Invoking ExecuteNonQuery method...");

            this.ConvertArrayParameter();

            return UnderlyingCommand.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            Logger?.Debug("Invoking ExecuteScalar method...");

            this.ConvertArrayParameter();

            return UnderlyingCommand.ExecuteScalar();
        }


        /// <summary>
        /// The base DbCommand async methods call the synchronous ones, so these still run the
        /// conversion, but the inner command is not run asynchronously.
        /// </summary>
        protected override Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            Logger?.Debug("Invoking ExecuteDbDataReaderAsync method...");

            return base.ExecuteDbDataReaderAsync(behavior, cancellationToken);
        }

        public override Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken)
        {
            Logger?.Debug("Invoking ExecuteNonQueryAsync method...");

            return base.ExecuteNonQueryAsync(cancellationToken);
        }

        public override Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            Logger?.Debug("Invoking ExecuteScalarAsync method...");

            return base.ExecuteScalarAsync(cancellationToken);
        }

        protected override void Dispose(bool disposing)
        {
            // Please see CA2215 for more details.
            ((Component) this.UnderlyingCommand)?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Yields each placeholder in text order, repeats included; the enumeration is lazy, so
        /// every pass over it runs the regex again.
        /// </summary>
        private static IEnumerable<string> ReadParameterSequence(string command)
        {
            var parameterMatch = _parameterReg.Match(command);

            while (parameterMatch.Success)
            {
                yield return parameterMatch.Value;
                parameterMatch = parameterMatch.NextMatch();
            }
        }

        private (Dictionary<string, string>, List<TInnerParameter>) GetIndexedTextAndParameters(string commandText,
            GCDbParameterCollection parameterCollection, ProviderInfoBase providerInfo, bool NeedArrayParameterConversion)
        {
            var sourceParameterValues = new List<Object>();
            var listParameters = new Dictionary<string, int>();
            var indexedValDict = ReadParameterSequence(commandText);

            foreach (var val in indexedValDict)
            {
                var dbParam = parameterCollection[val];

                // Any array value qualifies, byte[] included.
                if (dbParam.Value != null && dbParam.Value.GetType().IsArray & NeedArrayParameterConversion)
                {
                    var valueArrary = (Array)dbParam.Value;
                    // An empty array records 0, so its placeholder becomes an empty string and
                    // adds no values.
                    listParameters[val] = valueArrary.Length;
                    for (int i = 0; i < valueArrary.Length; i++)
                    {
                        var item = valueArrary.GetValue(i);
                        sourceParameterValues.Add(item);
                    }
                }
                else
                {
                    sourceParameterValues.Add(dbParam.Value);
                }
            }

            var Parameters = sourceParameterValues.Select(valu => new GCDbParameter(providerInfo.FuncQuoteParameter(string.Empty).Item2, valu))
                .Select(genericParameter => this.CreateInnerParameter(genericParameter)).ToList();

            return (
                indexedValDict.Distinct()
                    .ToDictionary(s => s, v =>
                        listParameters.TryGetValue(v, out var list)
                            ? String.Join(",",
                                Enumerable.Repeat(string.Empty, list)
                                    .Select(s => providerInfo.FuncQuoteParameter(string.Empty).Item1).ToArray())
                            : providerInfo.FuncQuoteParameter(string.Empty).Item1),
                Parameters);
        }

        /// <summary>
        /// Placeholders with no entry in the dictionary are left unchanged.
        /// </summary>
        private string ReplaceParameter(string commandText, IDictionary<string, string> replaces)
        {
            return _parameterReg.Replace(commandText,
                s => replaces.TryGetValue(s.Value, out var newVal) ? newVal : s.Value);
        }

        /// <summary>
        /// Rebuilds the inner command's parameters and text from this wrapper's state; each
        /// synchronous execute method calls it first.
        /// </summary>
        protected void ConvertArrayParameter()
        {
            var rnd = new Random();
            var convertedParameterList = new List<TInnerParameter>();
            var commandTextReplaceParameterDict = new Dictionary<string, string>();

            // The provider decides whether placeholders must be positional or may keep their
            // names.
            if (this.ProviderInfo.FuncIndexedParametersRequired())
            {
                (commandTextReplaceParameterDict, convertedParameterList) = this.GetIndexedTextAndParameters(this.CommandText, this._parameterCollection, ProviderInfo, NeedArrayParameterConversion);
            }
            else
            {
                var replaceParameterDict = new List<(string, List<string>)>();
                for (int i = 0; i < this._parameterCollection.Count; i++)
                {
                    var parameter = this._parameterCollection[i];
                    if (parameter.Value != null && parameter.Value.GetType().IsArray && NeedArrayParameterConversion)
                    {
                        var replaceParameterNamesList = new List<string>();
                        // Eight random lowercase letters (character codes 97 to 122) form the base
                        // name for this array's expanded parameters.
                        System.String parameterName = string.Join("",
                            Enumerable.Range(0, 8).Select(k => (Char)rnd.Next(97, 123)));
                        System.Array valueArrary = (System.Array)parameter.Value;
                        for (int j = 0; j < valueArrary.Length; j++)
                        {
                            System.Object item = valueArrary.GetValue(j);
                            // Item1 goes into the text and Item2 names the parameter; base name
                            // abcdefgh with element 1 gives abcdefgh1.
                            var (replaceParameterNameStr, parameterNameStr) = ProviderInfo.FuncQuoteParameter($"{parameterName}{j}");
                            replaceParameterNamesList.Add(replaceParameterNameStr);
                            GCDbParameter tempParameter = new GCDbParameter(parameterNameStr, item);
                            TInnerParameter NewParameter = this.CreateInnerParameter(tempParameter);
                            convertedParameterList.Add(NewParameter);
                        }

                        // Keys always carry exactly one leading @, so parameters named 'ids' and
                        // '@ids' both replace '@ids' in the text.
                        replaceParameterDict.Add((String.Format("{0}{1}", "@",
                                parameter.ParameterName.TrimStart(new[] { '@' })),
                            replaceParameterNamesList));
                    }
                    else
                    {
                        convertedParameterList.Add(CreateInnerParameter((GCDbParameter)parameter));
                        var parameterName = parameter.ParameterName.TrimStart(new[] { '@' });
                        var itemK = String.Format("{0}{1}", "@", parameterName);
                        var itemV = ProviderInfo.FuncQuoteParameter(parameterName).Item1;
                        replaceParameterDict.Add((itemK, new List<string> { itemV }));
                    }
                }

                // An array's placeholders are joined with commas, so '@ids' with three elements
                // becomes three quoted names separated by commas; two parameters differing only by
                // a leading @ share a key and make ToDictionary throw ArgumentException.
                commandTextReplaceParameterDict = replaceParameterDict.ToDictionary(s => s.Item1, v => String.Join(",", v.Item2));
            }

            if (convertedParameterList.Any())
            {
                // Runs only when there is something to add; with no converted parameters the inner
                // command keeps whatever parameters it already had.
                this.UnderlyingCommand.Parameters.Clear();
                foreach (var convertedParameter in convertedParameterList)
                {
                    this.UnderlyingCommand.Parameters.Add(convertedParameter);
                }

                Logger?.Debug($"Command parameters are re-arranged. Count={this.UnderlyingCommand.Parameters.Count}.");
            }

            if (commandTextReplaceParameterDict.Any())
            {
                // Only the inner command's text changes, so the next run starts again from the
                // caller's text.
                this.UnderlyingCommand.CommandText = this.ReplaceParameter(this.CommandText, commandTextReplaceParameterDict);
                Logger?.Debug($"Command parameter names updated. CommandText changed to '{this.UnderlyingCommand.CommandText}'.");
            }
        }
    }
}
