/*
 * DbParameter whose name is normalised to begin with "@" and whose value and DbType are kept
 * consistent. Until a DbType is set explicitly, each assigned value infers the DbType from its
 * runtime type. After that, values are converted with Convert.ChangeType to the type
 * DataTypeHelper maps that DbType to, and an incompatible value makes that conversion throw. The
 * _dbTypeInited flag records which of these two modes applies.
 */
using System;
using System.Data;
using System.Data.Common;
using GrapeCity.Enterprise.Data.DataSource.Common.SqlExecutor;

namespace GrapeCity.Enterprise.Data.DataSource.Common.Parameter
{
	public class GCDbParameter : DbParameter
	{
		private bool _dbTypeInited;

		private DbType _dbType;

		private object _value;

		private string _name;

		public GCDbParameter()
		{
			_dbTypeInited = false;
			_dbType = DbType.String;
			_value = null;
			_name = string.Empty;
			Direction = ParameterDirection.Input;
			IsNullable = true;
			SourceColumnNullMapping = false;
		}

		public GCDbParameter(string name) : this()
		{
			ParameterName = name;
		}

		public GCDbParameter(string name, object value) : this(name)
		{
			Value = value;
		}

		/// <summary>
		/// The value is assigned first and infers a type, and then the DbType setter converts that
		/// value to dbType.
		/// </summary>
		public GCDbParameter(string name, DbType dbType, object value) : this(name, value)
		{
			DbType = dbType;
		}

		public override string ParameterName
		{
			get
			{
				return _name;
			}
			// Null, empty or blank names become empty. Other names are trimmed and prefixed, so "
			// id " becomes "@id" and "@id" stays unchanged.
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					_name = string.Empty;
					return;
				}
				string text = value.Trim();
				if (string.IsNullOrEmpty(text))
				{
					_name = string.Empty;
				}
				else if (text.StartsWith("@"))
				{
					_name = text;
				}
				else
				{
					_name = string.Format("{0}{1}", "@", text);
				}
			}
		}

		public override DbType DbType
		{
			get
			{
				return _dbType;
			}
			set
			{
				_dbType = value;
				_dbTypeInited = true;
				if (!FunctionHelper.IsNull(_value))
				{
					_value = Convert.ChangeType(_value, DataTypeHelper.GetTypeFromDbType(_dbType));
				}
			}
		}

		public override object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
				if (!_dbTypeInited)
				{
					if (!FunctionHelper.IsNull(_value))
					{
						_dbType = DataTypeHelper.GetDbTypeFromType(_value.GetType());
					}
				}
				else if (!FunctionHelper.IsNull(_value) && _value.GetType() != DataTypeHelper.GetTypeFromDbType(_dbType))
				{
					_value = Convert.ChangeType(_value, DataTypeHelper.GetTypeFromDbType(_dbType));
				}
			}
		}

		public override ParameterDirection Direction { get; set; }

		public override bool IsNullable { get; set; }

		public override int Size { get; set; }

		public override string SourceColumn { get; set; }

		public override bool SourceColumnNullMapping { get; set; }

		public override void ResetDbType()
		{
			// This goes through the DbType setter, so afterwards the type counts as explicitly set
			// and later values are converted to it.
			DbType = (Value == null ? DbType.String : DataTypeHelper.GetDbTypeFromType(Value.GetType()));
		}
	}
}
