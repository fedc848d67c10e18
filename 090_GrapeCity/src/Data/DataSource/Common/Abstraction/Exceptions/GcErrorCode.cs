namespace GrapeCity.Data.DataSource.Common.Abstraction.Exceptions
{
    /// <summary>
    /// Coded errors of the data sources. Each member carries its category and default message,
    /// which GcException reads.
    /// </summary>
    public enum GcErrorCode
    {
        [ErrorCodeExtAttribute(GcErrorCategory.Internal, "An unknown error occurred.")]
        ADO_ERR_UNKNOWN_ERROR,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The value cannot be converted implicitly to the required type.")]
        CannotConvertDataTypeCannotImplicitConvert,
        [ErrorCodeExtAttribute(GcErrorCategory.Schema, "The schema collection is not supported.")]
        CollectionNotSupported,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The expression must refer to at least one variable.")]
        Common_Expression_CannotBeConstant,
        [ErrorCodeExtAttribute(GcErrorCategory.Connection, "The connection is not open.")]
        ConnectionIsNotOpen,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "No converter exists between the two data types.")]
        DataTypeConverterNotFound,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The expression text must hold exactly one expression.")]
        Data_Common_ExpressionEvaluator_WrongExpressionText,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The statement to execute is not a SELECT statement.")]
        Data_Common_ExpressionRunner_InputSelectStatementIsNull,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The table named in the query cannot be found.")]
        Data_Common_ExpressionRunner_InputTableNotFound,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "A subquery in FROM must have an alias.")]
        Data_Common_ExpressionRunner_SubqueryMustHasAlias,
        [ErrorCodeExtAttribute(GcErrorCategory.Internal, "The table context type is not supported.")]
        Data_Common_ExpressionRunner_TableContextTypeNotSupport,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The source must be either a table or a subquery.")]
        Data_Common_SqlExecutor_InvalidTableOrSubquery,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "Two parameters have the same name.")]
        Data_Common_SqlExecutor_ParameterNameConfilict,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "No value was given for a parameter of the query.")]
        Data_Common_SqlExecutor_ParameterValueMissing,
        [ErrorCodeExtAttribute(GcErrorCategory.Configuration, "The source loader to deregister is null.")]
        DeregisterLoaderIsNull,
        [ErrorCodeExtAttribute(GcErrorCategory.Configuration, "No source loader is registered under this key.")]
        DeregisterLoaderKeyNotExists,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The data source failed to execute the query.")]
        ExecutePrimitiveSqlFailed,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The field cannot be found.")]
        FieldCannotBeFound,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The arguments do not match any signature of the function.")]
        FunctionInvalidArgument,
        [ErrorCodeExtAttribute(GcErrorCategory.Connection, "The schema cannot be read from a closed connection.")]
        GetSchemaOnClosedConnection,
        [ErrorCodeExtAttribute(GcErrorCategory.Network, "The HTTP request failed.")]
        HttpError,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "A function returning several values cannot be used as a select item.")]
        InStarFunctionSelectOneItem,
        [ErrorCodeExtAttribute(GcErrorCategory.Internal, "The value type does not match the expected kind.")]
        InternalErrorValueTypeDontMatch,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The ON condition of the join is not supported.")]
        InvalidJoinOnExpression,
        [ErrorCodeExtAttribute(GcErrorCategory.Configuration, "The source loader to register is null.")]
        LoaderIsNull,
        [ErrorCodeExtAttribute(GcErrorCategory.Configuration, "A required setting has no value.")]
        MissedSettingValue,
        [ErrorCodeExtAttribute(GcErrorCategory.Network, "The request to the source was not authorized.")]
        NetReqUnAuthored,
        [ErrorCodeExtAttribute(GcErrorCategory.Common, "The operation is not supported.")]
        NotSupport,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The source data cannot be parsed.")]
        ParseError,
        [ErrorCodeExtAttribute(GcErrorCategory.Configuration, "A source loader is already registered under this key.")]
        RegisterLoaderKeyExists,
        [ErrorCodeExtAttribute(GcErrorCategory.Schema, "The restriction values are not supported.")]
        RestrictionValueIsNotSupported,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The column cannot be found in the joined tables.")]
        SQL_ERR_COLUMN_NOT_FOUND,
        [ErrorCodeExtAttribute(GcErrorCategory.Query, "The SQL text cannot be parsed.")]
        SqlSyntaxError,
        [ErrorCodeExtAttribute(GcErrorCategory.Internal, "The table context type is not supported for this clause.")]
        TableContextTypeIsNotSupport,
        [ErrorCodeExtAttribute(GcErrorCategory.Schema, "The schema collection name is not supported.")]
        UnsupportedSchemaCollectionName
    }
}
