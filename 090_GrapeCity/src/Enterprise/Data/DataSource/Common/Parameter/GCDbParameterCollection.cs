/*
 * DbParameterCollection that holds only GCDbParameter instances in a list and keeps their names
 * unique, compared case-insensitively. Adding, inserting and replacing all pass through
 * CheckIsParam, which rejects null and any other runtime type. They also pass through
 * CheckParamName, which gives unnamed parameters a generated name and throws on a clash.
 * Name-based lookups first run the given name through HandleParamName, so "id" and "@ID" find the
 * same stored parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Parameter
{
	public class GCDbParameterCollection : System.Data.Common.DbParameterCollection
	{
		private static string DefaultParamName = string.Format("{0}Param", "@");

		private static Type TypeOfParam = typeof(GCDbParameter);

		private IList<GCDbParameter> _parameters;

		private IEnumerable<string> ParamNames
		{
			get
			{
				return from p in _parameters
					   select p.ParameterName;
			}
		}

		/// <summary>
		/// This hides the base indexer but routes to the same GetParameter/SetParameter overrides,
		/// so both access paths share the same checks.
		/// </summary>
		public new System.Data.Common.DbParameter this[int index]
		{
			get
			{
				return GetParameter(index);
			}
			set
			{
				SetParameter(index, value);
			}
		}

		public new System.Data.Common.DbParameter this[string paramName]
		{
			get
			{
				return GetParameter(paramName);
			}
			set
			{
				SetParameter(paramName, value);
			}
		}

		public override int Count
		{
			get
			{
				return _parameters.Count;
			}
		}

		public override object SyncRoot
		{
			get
			{
				return this;
			}
		}

		public GCDbParameterCollection()
		{
			_parameters = new List<GCDbParameter>();
		}

		private string GenerateParamName()
		{
			int num;
			for (num = 1; ParamNameAlreadyExists(string.Format("{0}{1}", DefaultParamName, num)); num++)
			{
			}
			return string.Format("{0}{1}", DefaultParamName, num);
		}

		/// <summary>
		/// Applies the same name rule as GCDbParameter.ParameterName so that lookups match stored
		/// names. It returns null for null or blank input.
		/// </summary>
		private string HandleParamName(string paramName)
		{
			if (string.IsNullOrEmpty(paramName))
			{
				return null;
			}
			paramName = paramName.Trim();
			if (string.IsNullOrEmpty(paramName))
			{
				return null;
			}
			if (!paramName.StartsWith("@"))
			{
				paramName = string.Format("{0}{1}", "@", paramName);
			}
			return paramName;
		}

		private bool ParamNameAlreadyExists(string paramName)
		{
			return ParamNames.Contains(paramName, StringComparer.OrdinalIgnoreCase);
		}

		private void CheckIndex(int index)
		{
			if (index < 0 || index >= _parameters.Count)
			{
				throw new InvalidOperationException("Index out of range.");
			}
		}

		private void CheckParamName(System.Data.Common.DbParameter param)
		{
			// An unnamed parameter is given a fresh name on the caller's own object rather than
			// being rejected.
			if (string.IsNullOrEmpty(param.ParameterName))
			{
				param.ParameterName = GenerateParamName();
				return;
			}
			if (ParamNameAlreadyExists(param.ParameterName))
			{
				throw new InvalidOperationException(string.Format("Parameter '{0}' already exist.", param.ParameterName));
			}
		}

		/// <summary>
		/// The check compares exact runtime types, so subclasses of GCDbParameter are rejected as
		/// well.
		/// </summary>
		private void CheckIsParam(object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (TypeOfParam != value.GetType())
			{
				throw new ArgumentException("Invalid parameter type.", "value");
			}
		}

		public override int Add(object value)
		{
			CheckIsParam(value);
			GCDbParameter gCDbParameter = value as GCDbParameter;
			CheckParamName(gCDbParameter);
			// The count is read before adding, so it equals the new item's index.
			int result = _parameters.Count;
			_parameters.Add(gCDbParameter);
			return result;
		}

		public override void AddRange(Array array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (array.Length == 0)
			{
				return;
			}
			// Cast throws InvalidCastException at the first element that is not a GCDbParameter,
			// and this happens during enumeration.
			IEnumerable<GCDbParameter> @params = array.Cast<GCDbParameter>();
			// This only checks against names already held. Duplicates within the array itself are
			// caught by CheckParamName in the loop, which throws after earlier items have already
			// been added.
			if (_parameters.Any((GCDbParameter p1) => @params.Any((GCDbParameter p2) => p1.ParameterName.Equals(p2.ParameterName, StringComparison.OrdinalIgnoreCase))))
			{
				throw new InvalidOperationException("Duplicate parameter name found.");
			}
			foreach (GCDbParameter item in @params)
			{
				CheckParamName(item);
				_parameters.Add(item);
			}
		}

		public override void Clear()
		{
			_parameters.Clear();
		}

		public override bool Contains(string paramName)
		{
			paramName = HandleParamName(paramName);
			return !string.IsNullOrEmpty(paramName) && ParamNameAlreadyExists(paramName);
		}

		public override bool Contains(object value)
		{
			CheckIsParam(value);
			// Matches by List.Contains equality on the object, not by name.
			return _parameters.Contains(value);
		}

		public override void CopyTo(Array array, int index)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (array.Length == 0)
			{
				return;
			}
			// A negative start is treated as 0, and copying stops at the end of the array, so
			// parameters that do not fit are dropped without error.
			index = ((index < 0) ? 0 : index);
			for (int num = 0; num < Count && index + num < array.Length; num++)
			{
				array.SetValue(_parameters[num], index + num);
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return ((System.Collections.ICollection)_parameters).GetEnumerator();
		}

		public override int IndexOf(object value)
		{
			CheckIsParam(value);
			return _parameters.IndexOf(value as GCDbParameter);
		}

		public override int IndexOf(string parameterName)
		{
			// A blank name throws rather than returning -1, while a name that is not found returns
			// -1.
			parameterName = HandleParamName(parameterName);
			if (string.IsNullOrEmpty(parameterName))
			{
				throw new InvalidOperationException("Parameter name can not be empty.");
			}
			for (int i = 0; i < Count; i++)
			{
				if (_parameters[i].ParameterName.Equals(parameterName, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		public override void Insert(int index, object value)
		{
			CheckIsParam(value);
			GCDbParameter gCDbParameter = value as GCDbParameter;
			CheckParamName(gCDbParameter);
			// Out-of-range indexes are clamped into 0..Count instead of rejected, so -3 inserts at
			// the front and 99 appends.
			index = ((index < 0) ? 0 : ((index > Count) ? Count : index));
			_parameters.Insert(index, gCDbParameter);
		}

		public override void Remove(object value)
		{
			CheckIsParam(value);
			// A parameter that is not in the list is ignored.
			_parameters.Remove(value as GCDbParameter);
		}

		public override void RemoveAt(int index)
		{
			CheckIndex(index);
			_parameters.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			// GetParameter throws on a blank name, and an unknown name leaves the list unchanged.
			System.Data.Common.DbParameter parameter = GetParameter(parameterName);
			if (parameter != null)
			{
				_parameters.Remove(parameter as GCDbParameter);
			}
		}

		protected override System.Data.Common.DbParameter GetParameter(int index)
		{
			// An index outside the list throws InvalidOperationException through CheckIndex.
			CheckIndex(index);
			return _parameters.ElementAt(index);
		}

		protected override System.Data.Common.DbParameter GetParameter(string parameterName)
		{
			parameterName = HandleParamName(parameterName);
			if (string.IsNullOrEmpty(parameterName))
			{
				throw new InvalidOperationException("Parameter name can not be empty.");
			}
			return _parameters.FirstOrDefault((GCDbParameter p) => p.ParameterName.Equals(parameterName, StringComparison.OrdinalIgnoreCase));
		}

		protected override void SetParameter(string parameterName, System.Data.Common.DbParameter value)
		{
			parameterName = HandleParamName(parameterName);
			if (string.IsNullOrEmpty(parameterName))
			{
				throw new InvalidOperationException("Parameter name can not be empty.");
			}
			CheckIsParam(value);
			GCDbParameter gCDbParameter = value as GCDbParameter;
			// If no parameter has this name, nothing is stored and no error is raised.
			int num = IndexOf(parameterName);
			if (num >= 0)
			{
				string paramName = HandleParamName(gCDbParameter.ParameterName);
				// A replacement may take a new name only if that name is unused; keeping the
				// replaced item's name skips this check.
				if (!parameterName.Equals(paramName, StringComparison.OrdinalIgnoreCase) && ParamNameAlreadyExists(paramName))
				{
					throw new InvalidOperationException(string.Format("Parameter '{0}' already exists.", gCDbParameter.ParameterName));
				}
				// The old item is removed before CheckParamName so that its own name does not
				// count as a clash, and an unnamed replacement is given a generated name.
				_parameters.RemoveAt(num);
				CheckParamName(gCDbParameter);
				_parameters.Insert(num, gCDbParameter);
			}
		}

		protected override void SetParameter(int index, System.Data.Common.DbParameter value)
		{
			// Unlike GetParameter(int), a bad index here throws IndexOutOfRangeException.
			if (index < 0 || index >= _parameters.Count)
			{
				throw new IndexOutOfRangeException();
			}
			CheckIsParam(value);
			GCDbParameter gCDbParameter = _parameters.ElementAt(index);
			GCDbParameter gCDbParameter2 = value as GCDbParameter;
			if (!gCDbParameter.ParameterName.Equals(gCDbParameter2.ParameterName, StringComparison.OrdinalIgnoreCase) && ParamNameAlreadyExists(gCDbParameter2.ParameterName))
			{
				throw new InvalidOperationException(string.Format("Parameter '{0}' already exists.", gCDbParameter2.ParameterName));
			}
			_parameters.RemoveAt(index);
			CheckParamName(gCDbParameter2);
			_parameters.Insert(index, gCDbParameter2);
		}
	}
}
