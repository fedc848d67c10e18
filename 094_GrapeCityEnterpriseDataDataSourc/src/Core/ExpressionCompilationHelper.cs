/*
 * Turns a parsed function call into a per-row delegate over object values. MatchSignature picks
 * the FunctionDef that the argument CompiledFuncs fit. BindParameters then wraps each argument
 * through WrapParamFunc into a (fn, isOptional) tuple typed for its parameter. A Signature
 * overload combines those tuples with a typed implementation into one object-to-object delegate,
 * which BuildResultFunc packs into a new CompiledFunc reporting its arguments' columns. Null and
 * DBNull are normalized per ParameterDef during binding, and constant inputs are evaluated once
 * with a null row and cached.
 */
using GrapeCity.Data.DataSource.Common.Abstraction;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor.Core
{
    internal static class ExpressionCompilationHelper
    {
        /// <summary>
        /// One static instance, created once, supplies the letters for all MakeShortGuid calls.
        /// </summary>
        private static Random _rnd = new Random();

        /// <summary>
        /// Builds an 8-character string of lowercase letters: Next(97, 123) returns 97 to 122,
        /// which cast to 'a' to 'z'. The value is random rather than a real GUID, so two calls can
        /// produce the same string.
        /// </summary>
        public static string MakeShortGuid()
        {
            return new string(Enumerable.Range(0, 8).Select(i => (Char)_rnd.Next(97, 97 + 26)).ToArray());
        }

        /// <summary>
        /// Unions the ReferredColumns of every argument so a call reports all columns its arguments
        /// read. Null or empty sets are skipped, and an empty list gives an empty set. ColumnInfo
        /// defines no equality override, so a duplicate is dropped only when the same instance
        /// appears twice.
        /// </summary>
        public static HashSet<ColumnInfo> CombineReferredColumns(List<CompiledFunc> innerCompiledFuncs)
        {
            HashSet<ColumnInfo> set = new HashSet<ColumnInfo>();
            foreach (var f in innerCompiledFuncs)
            {
                if (f.ReferredColumns != null && f.ReferredColumns.Any())
                {
                    foreach (var c in f.ReferredColumns)
                    {
                        set.Add(c);
                    }
                }
            }
            return set;
        }

        /// <summary>
        /// Lazily yields each function's value for the given row in list order. Nothing runs until
        /// the result is enumerated, and enumerating it again evaluates every function again.
        /// </summary>
        public static IEnumerable<object> DataRowFuncsIteration(object row, IEnumerable<CompiledFunc> funcList)
        {
            foreach (var f in funcList)
            {
                yield return f.Function(row);
            }
        }

        /// <summary>
        /// Decides whether a value of type1 can feed a parameter of type2. String to enum and
        /// DBNull to string are accepted without consulting DataTypeConverterMatrix, matching the
        /// cases WrapParamFunc handles itself. Every other pair is convertible only if the matrix
        /// returns a converter.
        /// </summary>
        public static bool CanConvertTo(Type type1, Type type2)
        {
            if (type1 == typeof(string) && type2.IsEnum)
            {
                return true;
            }
            if (type1 == typeof(DBNull) && type2 == typeof(string))
            {
                return true;
            }
            var fn = DataTypeConverterMatrix.GetConverter(type1, type2);
            return fn != null;
        }

        /// <summary>
        /// Returns a delegate that evaluates parameterFunc on a row and converts its value to
        /// convertToType, replacing null or DBNull with the parameter's null value. That value is
        /// DBNull when AllowNullValue isn't true or DefaultNullValueIsDBNull is true, otherwise
        /// null. Missing conversions (no enum route, no matrix converter) throw GcException here
        /// while binding, not per row.
        /// </summary>
        public static Func<object, object> WrapParamFunc(CompiledFunc parameterFunc, Type convertToType, bool enableConstantCache, ParameterDef parameterDef, bool inputIsMultiValue = false)
        {
            Func<object, object> cellConverter;
            // if destination is null, just output directly:
            var type1 = parameterFunc.ResultValueType;
            // A DBNull-typed argument is a literal null, so the row function is never called and a
            // fixed result is returned. This branch does not consult DefaultNullValueIsDBNull, so
            // a nullable parameter gets null even when that flag is set.
            if (type1 == typeof(DBNull))
            {
                if (parameterDef.AllowNullValue == true)
                {
                    if (convertToType.IsArray)
                    {
                        // A nullable array parameter receives one shared zero-length array of the
                        // element type instead of null.
                        Array ary = Array.CreateInstance(convertToType.GetElementType(), 0);
                        return (object c) => ary;
                    }
                    return c => null;
                }
                else
                {
                    return c => DBNull.Value;
                }
            }
            // if source and target types are the same:
            else if (parameterFunc.FunctionOutputType == CompiledFunctionOutputType.MultipleValues)
            {
                // A multi-valued argument is compared as an array of its element type. For
                // example, ResultValueType int becomes int[], so it matches an int[] parameter
                // directly.
                type1 = Array.CreateInstance(type1, 0).GetType();
            }
            // Same type: the value passes through untouched apart from the null mapping.
            if (type1 == convertToType)
            {
                if (parameterDef.AllowNullValue == true)
                {
                    if (parameterDef.DefaultNullValueIsDBNull == true)
                    {
                        cellConverter = c =>
                        {
                            if (c == null || c == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                            return c;
                        };
                    }
                    else
                    {
                        cellConverter = c =>
                        {
                            if (c == null || c == DBNull.Value)
                            {
                                return null;
                            }
                            return c;
                        };
                    }
                }
                else
                {
                    cellConverter = c =>
                    {
                        if (c == null || c == DBNull.Value)
                        {
                            return DBNull.Value;
                        }
                        return c;
                    };
                }
            }

            // if destination is enum:
            else if (convertToType.IsEnum)
            {
                // Chosen once at bind time: null only for a nullable parameter whose default null
                // isn't DBNull, else DBNull.
                object enumNullValue = (parameterDef.AllowNullValue == true && parameterDef.DefaultNullValueIsDBNull != true) ? null : (object)DBNull.Value;
                // Only int and string sources can reach an enum. For a multi-valued argument,
                // type1 is an array type here and falls to the throw below.
                if (type1 == typeof(int))
                {
                    // This cast assumes a boxed int; a null or DBNull cell becomes the
                    // parameter's null value first.
                    cellConverter = c => (c == null || c == DBNull.Value) ? enumNullValue : Enum.ToObject(convertToType, (int)c);
                }
                else if (type1 == typeof(string))
                {
                    // Enum.Parse runs with ignoreCase true, so a name differing only in letter
                    // case still parses. An undefined name throws ArgumentException when the row
                    // is evaluated.
                    cellConverter = c => (c == null || c == DBNull.Value) ? enumNullValue : Enum.Parse(convertToType, (string)c, true);
                }
                else
                {
                    throw new GcException(GcErrorCode.CannotConvertDataTypeCannotImplicitConvert)
                        .AddInfo("OriginType", type1.Name)
                        .AddInfo("TargetType", convertToType.Name);
                }
            }

            // find a function to convert:
            else
            {
                Func<object, object> converter;
                // Only single values go through the matrix. Multi-valued arguments use the
                // identity converter, so the array reaches the function unconverted.
                if (parameterFunc.FunctionOutputType == CompiledFunctionOutputType.SingleValue)
                {
                    converter = DataTypeConverterMatrix.GetConverter(type1, convertToType);
                    // Raised while binding, so a missing conversion fails before any row is read.
                    if (converter == null)
                    {
                        throw new GcException((GcErrorCode.DataTypeConverterNotFound))
                            .AddInfo("Type1", type1.Name)
                            .AddInfo("Type2", convertToType.Name);
                    }
                }
                else
                {
                    converter = o => o;
                }

                // Same three-way null mapping as the pass-through branch, with the converter
                // applied only to non-null values.
                if (parameterDef.AllowNullValue == true)
                {
                    if (parameterDef.DefaultNullValueIsDBNull == true)
                    {
                        cellConverter = c =>
                        {
                            if (c == DBNull.Value || c == null)
                            {
                                return DBNull.Value;
                            }
                            return converter(c);
                        };
                    }
                    else
                    {
                        cellConverter = c =>
                        {
                            if (c == DBNull.Value || c == null)
                            {
                                return null;
                            }
                            return converter(c);
                        };
                    }
                }
                else
                {
                    cellConverter = c =>
                    {
                        if (c == DBNull.Value || c == null)
                        {
                            return DBNull.Value;
                        }
                        return converter(c);
                    };
                }
            }

            // A constant argument is evaluated and converted once here with a null row, and every
            // later call returns that same object. Any conversion exception therefore surfaces at
            // bind time.
            if (enableConstantCache && parameterFunc.FunctionInputType == CompiledFunctionInputType.Constant)
            {
                var cachedValue = cellConverter(parameterFunc.Function(null));
                return o => cachedValue;
            }

            // Otherwise both the argument function and the conversion run on every row.
            return o => cellConverter(parameterFunc.Function(o));

        }

        /// <summary>
        /// Produces one (fn, isOptional) entry per ParameterDef, in order, binding argument i to
        /// parameter i. The flag is true when the parameter does not allow null. The Signature
        /// overloads read it and return DBNull for the whole call as soon as such a parameter
        /// yields null or DBNull. innerCompiledFuncs must already fit parameterDefs, which
        /// MatchSignature checks.
        /// </summary>
        public static (Func<object, object> fn, bool isOptional)[] BindParameters(List<ParameterDef> parameterDefs, List<CompiledFunc> innerCompiledFuncs, bool enableConstantCache = true)
        {
            // bind functions to the parameter types:
            (Func<object, object> fn, bool isOptional)[] boundParamFuncs = new (Func<object, object> fn, bool isOptional)[parameterDefs.Count];
            for (int i = 0; i < parameterDefs.Count; i++)
            {
                switch (parameterDefs[i].Type)
                {
                    // Fixed parameters index innerCompiledFuncs[i] directly, so an argument must
                    // exist at this position.
                    case ParameterType.Fixed:
                        boundParamFuncs[i] = (
                            ExpressionCompilationHelper.WrapParamFunc(
                                innerCompiledFuncs[i], parameterDefs[i].ExpectingType,
                                enableConstantCache,
                                parameterDefs[i],
                                false),
                            parameterDefs[i].AllowNullValue != true);
                        break;

                    case ParameterType.Optional:
                        // A supplied optional argument is wrapped like a fixed one. A missing one
                        // uses DefaultValueFunc as it stands, without conversion or constant
                        // caching.
                        if (i < innerCompiledFuncs.Count)
                        {
                            boundParamFuncs[i] = (
                                ExpressionCompilationHelper.WrapParamFunc(
                                    innerCompiledFuncs[i], parameterDefs[i].ExpectingType,
                                    enableConstantCache,
                                    parameterDefs[i], false),
                                parameterDefs[i].AllowNullValue != true);
                        }
                        else
                        {
                            boundParamFuncs[i] = (
                                parameterDefs[i].DefaultValueFunc,
                                parameterDefs[i].AllowNullValue != true);
                        }
                        break;

                    case ParameterType.Params:
                        {
                            // ExpectingType is an array type such as string[], and each trailing
                            // argument is converted to its element type.
                            Type ft = parameterDefs[i].ExpectingType;
                            Type eleType = ft.GetElementType();
                            if (i < innerCompiledFuncs.Count)
                            {
                                // All remaining arguments belong to the params array: with 5
                                // arguments and the Params parameter at i = 2, paramCount is 3 and
                                // indexes 2, 3 and 4 are wrapped. GetElementType returns null for
                                // a non-array ExpectingType, which makes the following
                                // Array.CreateInstance throw while binding.
                                int paramCount = innerCompiledFuncs.Count - i;
                                //This line exists to test if given parameters size and function parameter type can meet.
                                Array ary = Array.CreateInstance(eleType, paramCount);
                                (Func<object, object> fn, bool isOptional)[] innerFuncs =
                                    Enumerable.Range(i, paramCount).Select(n =>
                                        (ExpressionCompilationHelper.WrapParamFunc(
                                            innerCompiledFuncs[n], eleType,
                                            enableConstantCache,
                                            parameterDefs[i], false),
                                      parameterDefs[i].AllowNullValue != true)).ToArray();

                                // Each element wrapper already maps null per the params
                                // ParameterDef. This value decides again whether an empty slot
                                // holds DBNull or null.
                                bool isResultNullable = parameterDefs[i].AllowNullValue == true;
                                bool filterDBNull = parameterDefs[i].DefaultNullValueIsDBNull == true;
                                object defaultNull = filterDBNull ? DBNull.Value : null;

                                if (isResultNullable)
                                {
                                    // Nullable params: a fresh array is built per row, with null
                                    // elements stored as defaultNull. The flag is false, so a
                                    // Signature wrapper passes the array on even when it contains
                                    // nulls.
                                    boundParamFuncs[i] = (o =>
                                        {
                                            Array resultAry = Array.CreateInstance(eleType, paramCount);
                                            for (int j = 0; j < paramCount; j++)
                                            {
                                                var param = innerFuncs[j].fn(o);
                                                if (param == null || param == DBNull.Value)
                                                {
                                                    resultAry.SetValue(defaultNull, j);
                                                }
                                                else
                                                {
                                                    resultAry.SetValue(param, j);
                                                }
                                            }

                                            return resultAry;
                                        }, false);
                                }
                                else
                                {
                                    // Non-nullable params: the first null or DBNull element stops
                                    // the loop, and the whole parameter becomes DBNull. The flag
                                    // is true, so the Signature wrapper then returns DBNull for
                                    // the call without running the implementation.
                                    boundParamFuncs[i] = (o =>
                                    {
                                        Array resultAry = Array.CreateInstance(eleType, paramCount);
                                        for (int j = 0; j < paramCount; j++)
                                        {
                                            var param = innerFuncs[j].fn(o);
                                            // Anything returns DBNull.Value, fn retunrs DBNull.Value
                                            if (param == null || param == DBNull.Value)
                                            {
                                                return DBNull.Value;
                                            }
                                            resultAry.SetValue(param, j);
                                        }

                                        return resultAry;
                                    }, true);
                                }
                            }
                            else
                            {
                                // With no arguments for the params slot, one shared empty array is
                                // returned for every row. It is never null, so the true flag
                                // doesn't stop the call.
                                Array emptyArray = Array.CreateInstance(eleType, 0);
                                boundParamFuncs[i] = (o => emptyArray, true);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return boundParamFuncs;
        }

        /// <summary>
        /// Chooses the FunctionDef the argument list fits, in two passes over funcDefs in their
        /// given order. The first pass uses a near-exact type test; the second also allows
        /// converter-backed conversions. The first definition passing a pass wins, so the order of
        /// funcDefs decides ties. If none fits, GcException lists every signature.
        /// </summary>
        public static FunctionDef MatchSignature(string funcName, List<CompiledFunc> innerCompiledFuncs, params FunctionDef[] funcDefs)
        {
            // special case: no parameter functions can get no types parameter
            if (innerCompiledFuncs.Count == 0)
            {
                // With no arguments, exactly one definition must have no parameters. Single throws
                // InvalidOperationException when there are none or several.
                return funcDefs.Single(f => f.Parameters == null || f.Parameters.Count == 0);
            }

            // Checks arity first, then tests each parameter against the argument at the same index
            // with typeComparer(argument type, parameter type).
            Boolean parametersMatch(FunctionDef funcDef, Func<Type, Type, bool> typeComparer)
            {
                // More arguments than parameters is allowed only when a Params parameter can
                // absorb the extra ones.
                if (innerCompiledFuncs.Count > funcDef.Parameters.Count
                    && !funcDef.Parameters.Any(p => p.Type == ParameterType.Params))
                {
                    return false;
                }
                // Fewer arguments is allowed only when some Optional or Params parameter exists.
                // The loop below still rejects a missing Fixed one.
                if (innerCompiledFuncs.Count < funcDef.Parameters.Count
                    && !funcDef.Parameters.Any(p => p.Type == ParameterType.Optional || p.Type == ParameterType.Params))
                {
                    return false;
                }
                for (int i = 0; i < funcDef.Parameters.Count; i++)
                {
                    var parameterDef = funcDef.Parameters[i];
                    if (innerCompiledFuncs.Count > i)
                    {
                        // Only the argument at the Params position is tested against the element
                        // type here. Later arguments are not compared and are converted in
                        // BindParameters.
                        if (parameterDef.Type == ParameterType.Params)
                        {
                            if (!typeComparer(innerCompiledFuncs[i].ResultValueType, parameterDef.ExpectingType.GetElementType()))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            var inner = innerCompiledFuncs[i];
                            if (inner.FunctionOutputType == CompiledFunctionOutputType.SingleValue)
                            {
                                if (!typeComparer(inner.ResultValueType, parameterDef.ExpectingType))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Multi-valued arguments are compared as an array of their element
                                // type, the same way WrapParamFunc treats them.
                                var arrayType = Array.CreateInstance(inner.ResultValueType, 0).GetType();
                                if (!typeComparer(arrayType, parameterDef.ExpectingType))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else if (parameterDef.Type == ParameterType.Fixed)
                    {
                        // A Fixed parameter with no argument at its position rejects the
                        // definition; missing Optional or Params ones are accepted.
                        return false;
                    }
                }
                return true;
            }

            // Strict pass: equal types, a DBNull literal, string into enum, or an object parameter
            // are accepted without any converter lookup.
            Boolean typeEquals(FunctionDef f) => parametersMatch(f, (t1, t2) =>
                t1 == t2
                || t1 == typeof(DBNull)
                || (t1 == typeof(string) && t2.IsEnum)
                || (t1 == typeof(DBNull) && t2 == typeof(string))
                || t2 == typeof(object));
            // Loose pass: also accepts any pair CanConvertTo approves. For example, an int
            // argument against a long parameter passes if the converter matrix has that route.
            Boolean canConvert(FunctionDef f) => parametersMatch(f, (t1, t2) =>
                t1 == t2
                || t1 == typeof(DBNull)
                || t2 == typeof(object)
                || ExpressionCompilationHelper.CanConvertTo(t1, t2));

            // Prefer signatures whose types match directly, then signatures reachable by conversion
            var candidate = funcDefs.FirstOrDefault(typeEquals) ?? funcDefs.FirstOrDefault(canConvert);
            // The error carries the function name and each signature wrapped in brackets.
            if (candidate == null)
            {
                var sigs = funcDefs.Select(f => $"[{f.Signature}]").ToArray();
                throw new GcException(GcErrorCode.FunctionInvalidArgument)
                    .AddInfo("FunctionName", funcName)
                    .AddInfo("FunctionSignature", sigs);
            }
            return candidate;
        }

        /// <summary>
        /// Wraps a bound implementation delegate into a CompiledFunc for the call. When
        /// overallInputType is Constant, func runs once now with a null row, its result is returned
        /// for every row, and ReferredColumns is left empty. Otherwise, ReferredColumns is the
        /// union of the arguments' columns.
        /// </summary>
        public static CompiledFunc BuildResultFunc(FunctionDef funcDef, Func<object, object> func, List<CompiledFunc> innerCompiledFuncs, CompiledFunctionInputType overallInputType)
        {
            Type resultType = funcDef.ResultValueType;
            var fn = func;
            if (overallInputType == CompiledFunctionInputType.Constant)
            {
                var cacheResult = func(null);
                fn = o => cacheResult;
            }

            // An array result type marks multiple values and stores the element type. For example,
            // string[] gives MultipleValues with ResultValueType string, which WrapParamFunc and
            // MatchSignature turn back into string[].
            var compiledFn = new CompiledFunc()
            {
                Function = fn,
                FunctionInputType = overallInputType,
                FunctionOutputType = resultType.IsArray ? CompiledFunctionOutputType.MultipleValues : CompiledFunctionOutputType.SingleValue,
                ResultValueType = resultType.IsArray ? resultType.GetElementType() : resultType,
                ReferredColumns = (overallInputType == CompiledFunctionInputType.Constant) ? new HashSet<ColumnInfo>() : ExpressionCompilationHelper.CombineReferredColumns(innerCompiledFuncs)
            };

            return compiledFn;
        }


        /// <summary>
        /// Returns a plain cast, which for value types is an unboxing, so the boxed value must be
        /// exactly T. A boxed int cast to long throws InvalidCastException, and null cast to a
        /// non-nullable value type throws NullReferenceException.
        /// </summary>
        public static Func<object, T> CreateConversionFunc<T>()
        {
            return (o) => (T)o;
        }

        /// <summary>
        /// Each Signature overload adapts a typed implementation to the binder shape: given the
        /// bound parameter tuples from BindParameters, it returns a row delegate. This
        /// zero-argument form ignores both the tuples and the row and calls funcImpl on every
        /// evaluation.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<TResult>(Func<TResult> funcImpl)
        {
            return (paramFuncs) => (object o) => funcImpl();
        }

        /// <summary>
        /// Evaluates the single parameter for the row. If its flag is set and the value is null or
        /// DBNull, the call yields DBNull without invoking funcImpl; otherwise the value is cast to
        /// T1 by a converter created once per binding.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, TResult>(Func<T1, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                Func<object, T1> c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                return (object o) =>
                {
                    var param0 = paramFuncs[0].fn(o);
                    
                    if (paramFuncs[0].isOptional)
                    {
                        if (param0 == null || param0 == DBNull.Value)
                        {
                            return DBNull.Value;
                        }
                    }

                    return funcImpl(c0(param0));
                };
            };
        }

        /// <summary>
        /// Same pattern for two parameters: values are computed in order into a fresh array, and
        /// the first flagged null or DBNull returns DBNull before later parameters are evaluated.
        /// Unflagged nulls reach the casts unchanged. paramFuncs needs at least two entries; extra
        /// entries are ignored.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, T2, TResult>(Func<T1, T2, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                var c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                var c1 = ExpressionCompilationHelper.CreateConversionFunc<T2>();
                return (object o) =>
                {
                    object[] ary = new object[2];
                    for (int i = 0; i < 2; i++)
                    {
                        var ret = paramFuncs[i].fn(o);

                        if (paramFuncs[i].isOptional)
                        {
                            if (ret == null || ret == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                        }
                        ary[i] = ret;
                    }

                    // Casts run only after all parameters are gathered, so a cast failure comes
                    // after every parameter function has run.
                    return funcImpl(c0(ary[0]), c1(ary[1]));
                };
            };
        }

        /// <summary>
        /// Three-parameter form of the same gather, short-circuit and cast sequence.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                var c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                var c1 = ExpressionCompilationHelper.CreateConversionFunc<T2>();
                var c2 = ExpressionCompilationHelper.CreateConversionFunc<T3>();
                return (object o) =>
                {
                    object[] ary = new object[3];
                    for (int i = 0; i < 3; i++)
                    {
                        var ret = paramFuncs[i].fn(o);

                        if (paramFuncs[i].isOptional)
                        {
                            if (ret == null || ret == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                        }
                        ary[i] = ret;
                    }

                    return funcImpl(c0(ary[0]), c1(ary[1]), c2(ary[2]));
                };
            };
        }

        /// <summary>
        /// Four-parameter form; the holding array is allocated again on every row evaluation.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                var c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                var c1 = ExpressionCompilationHelper.CreateConversionFunc<T2>();
                var c2 = ExpressionCompilationHelper.CreateConversionFunc<T3>();
                var c3 = ExpressionCompilationHelper.CreateConversionFunc<T4>();
                return (object o) =>
                {
                    object[] ary = new object[4];
                    for (int i = 0; i < 4; i++)
                    {
                        var ret = paramFuncs[i].fn(o);

                        if (paramFuncs[i].isOptional)
                        {
                            if (ret == null || ret == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                        }
                        ary[i] = ret;
                    }

                    return funcImpl(c0(ary[0]), c1(ary[1]), c2(ary[2]), c3(ary[3]));
                };
            };
        }

        /// <summary>
        /// Five-parameter form of the same sequence.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, T2, T3, T4, T5, TResult>(Func<T1, T2, T3, T4, T5, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                var c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                var c1 = ExpressionCompilationHelper.CreateConversionFunc<T2>();
                var c2 = ExpressionCompilationHelper.CreateConversionFunc<T3>();
                var c3 = ExpressionCompilationHelper.CreateConversionFunc<T4>();
                var c4 = ExpressionCompilationHelper.CreateConversionFunc<T5>();
                return (object o) =>
                {
                    object[] ary = new object[5];
                    for (int i = 0; i < 5; i++)
                    {
                        var ret = paramFuncs[i].fn(o);

                        if (paramFuncs[i].isOptional)
                        {
                            if (ret == null || ret == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                        }
                        ary[i] = ret;
                    }

                    return funcImpl(c0(ary[0]), c1(ary[1]), c2(ary[2]), c3(ary[3]), c4(ary[4]));
                };
            };
        }

        /// <summary>
        /// Six-parameter form of the same sequence.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, T2, T3, T4, T5, T6, TResult>(Func<T1, T2, T3, T4, T5, T6, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                var c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                var c1 = ExpressionCompilationHelper.CreateConversionFunc<T2>();
                var c2 = ExpressionCompilationHelper.CreateConversionFunc<T3>();
                var c3 = ExpressionCompilationHelper.CreateConversionFunc<T4>();
                var c4 = ExpressionCompilationHelper.CreateConversionFunc<T5>();
                var c5 = ExpressionCompilationHelper.CreateConversionFunc<T6>();
                return (object o) =>
                {
                    object[] ary = new object[6];
                    for (int i = 0; i < 6; i++)
                    {
                        var ret = paramFuncs[i].fn(o);

                        if (paramFuncs[i].isOptional)
                        {
                            if (ret == null || ret == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                        }
                        ary[i] = ret;
                    }

                    return funcImpl(c0(ary[0]), c1(ary[1]), c2(ary[2]), c3(ary[3]), c4(ary[4]), c5(ary[5]));
                };
            };

        }

        /// <summary>
        /// Seven-parameter form, the widest overload in this class; implementations with more
        /// parameters have no Signature adapter here.
        /// </summary>
        public static Func<(Func<object, object> fn, bool isOptional)[], Func<object, object>> Signature<T1, T2, T3, T4, T5, T6, T7, TResult>(Func<T1, T2, T3, T4, T5, T6, T7, TResult> funcImpl)
        {
            return (paramFuncs) =>
            {
                var c0 = ExpressionCompilationHelper.CreateConversionFunc<T1>();
                var c1 = ExpressionCompilationHelper.CreateConversionFunc<T2>();
                var c2 = ExpressionCompilationHelper.CreateConversionFunc<T3>();
                var c3 = ExpressionCompilationHelper.CreateConversionFunc<T4>();
                var c4 = ExpressionCompilationHelper.CreateConversionFunc<T5>();
                var c5 = ExpressionCompilationHelper.CreateConversionFunc<T6>();
                var c6 = ExpressionCompilationHelper.CreateConversionFunc<T7>();
                return (object o) =>
                {
                    object[] ary = new object[7];
                    for (int i = 0; i < 7; i++)
                    {
                        var ret = paramFuncs[i].fn(o);

                        if (paramFuncs[i].isOptional)
                        {
                            if (ret == null || ret == DBNull.Value)
                            {
                                return DBNull.Value;
                            }
                        }
                        ary[i] = ret;
                    }

                    return funcImpl(c0(ary[0]), c1(ary[1]), c2(ary[2]), c3(ary[3]), c4(ary[4]), c5(ary[5]), c6(ary[6]));
                };
            };

        }

    }
}
