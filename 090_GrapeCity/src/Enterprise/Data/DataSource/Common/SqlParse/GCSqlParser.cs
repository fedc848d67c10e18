using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Data.DataSource.Common.Abstraction.Exceptions;
using GrapeCity.Enterprise.Data.DataSource.Common.Expression;
using GrapeCity.Enterprise.Data.DataSource.Common.Statement;

namespace GrapeCity.Enterprise.Data.DataSource.Common.SqlParse
{
    /// <summary>
    /// Parses a SELECT (DISTINCT, aliases, t.*, joins with ON, subqueries with an alias, WHERE,
    /// GROUP BY/HAVING, ORDER BY, LIMIT/OFFSET, UNION [ALL]) into a SelectStatement. Expressions:
    /// AND/OR/NOT, comparisons, LIKE, IN, BETWEEN, IS [NOT] NULL, + - * / % ||, CASE, function calls
    /// and aggregates, literals and @parameters. Text it cannot read gives a GcException with
    /// SqlSyntaxError, its SQLParseException inside.
    /// </summary>
    public class GCSqlParser : ISqlParser
    {
        /// <summary>
        /// A word in this set is never a bare name: not a column, table, alias or function name.
        /// Quoting lifts this ("end", [end]). Adding a word here breaks queries that use it
        /// unquoted.
        /// </summary>
        private static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "DISTINCT", "ALL", "FROM", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "LIMIT", "OFFSET", "UNION",
            "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "ON", "AS", "AND", "OR", "NOT", "IN", "LIKE",
            "BETWEEN", "IS", "NULL", "CASE", "WHEN", "THEN", "ELSE", "END", "ASC", "DESC", "TRUE", "FALSE"
        };

        /// <summary>
        /// These fields are reset by each Parse call, so one instance parses one text at a time.
        /// </summary>
        private List<Token> _tokens;
        private int _pos;
        private string _sql;

        public GCSqlParser()
        {
        }

        public GCSqlParser(object options)
        {
        }

        public ISQLStatement Parse(string sql)
        {
            try
            {
                // Null reads as empty text, which then fails with "'SELECT' expected".
                _sql = sql ?? string.Empty;
                _tokens = Tokenize(_sql);
                _pos = 0;
                var statement = ParseSelect();
                // Anything left after a full statement, such as a stray ')', is an error rather
                // than being ignored.
                if (Peek.Kind != TokenKind.End)
                {
                    throw Error("Unexpected text");
                }
                return statement;
            }
            catch (SQLParseException ex)
            {
                // Callers see only GcException; the parser message, with its position, goes under
                // Detail.
                throw new GcException(GcErrorCode.SqlSyntaxError, ex).AddInfo("Detail", ex.Message);
            }
        }

        #region tokens

        private enum TokenKind { Word, QuotedName, Number, String, Param, Symbol, End }

        /// <summary>
        /// Position is the offset of the token's first character. It is used in error messages and
        /// to cut expression text out of the SQL.
        /// </summary>
        private class Token
        {
            public TokenKind Kind;
            public string Text;
            public int Position;
        }

        private static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                // A "--" comment runs to the line end; the newline is then skipped as whitespace.
                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    continue;
                }
                // '$' may follow the first character of a word but cannot start one.
                if (char.IsLetter(c) || c == '_')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$')) i++;
                    tokens.Add(new Token { Kind = TokenKind.Word, Text = sql.Substring(start, i - start), Position = start });
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    // Optional exponent, so 1.5e-3 is one token.
                    if (i < sql.Length && (sql[i] == 'e' || sql[i] == 'E'))
                    {
                        i++;
                        if (i < sql.Length && (sql[i] == '+' || sql[i] == '-')) i++;
                        while (i < sql.Length && char.IsDigit(sql[i])) i++;
                    }
                    tokens.Add(new Token { Kind = TokenKind.Number, Text = sql.Substring(start, i - start), Position = start });
                }
                else if (c == '\'')
                {
                    // Text holds the content with the quotes removed and doubled quotes undone.
                    tokens.Add(new Token { Kind = TokenKind.String, Text = ReadQuoted(sql, ref i, '\''), Position = start });
                }
                else if (c == '"' || c == '`' || c == '[')
                {
                    // Double quotes, backquotes and brackets all quote names; '[' closes with ']'.
                    tokens.Add(new Token { Kind = TokenKind.QuotedName, Text = ReadQuoted(sql, ref i, c == '[' ? ']' : c), Position = start });
                }
                else if (c == '@')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_')) i++;
                    // A lone '@' with no name characters after it is an error.
                    if (i == start + 1)
                    {
                        throw new SQLParseException($"Parameter name expected at position {start}.");
                    }
                    // The parameter name keeps its '@', e.g. "@id".
                    tokens.Add(new Token { Kind = TokenKind.Param, Text = sql.Substring(start, i - start), Position = start });
                }
                else
                {
                    // Two-character operators are tried first, so "<=" is not split into "<" and
                    // "=".
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : null;
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "==" || two == "||")
                    {
                        i += 2;
                    }
                    else if ("=<>+-*/%(),.".IndexOf(c) >= 0)
                    {
                        i++;
                    }
                    else
                    {
                        throw new SQLParseException($"Unexpected character '{c}' at position {start}.");
                    }
                    tokens.Add(new Token { Kind = TokenKind.Symbol, Text = sql.Substring(start, i - start), Position = start });
                }
            }
            // The End token lets Peek read at the end without a bounds check; PeekAt clamps to it.
            tokens.Add(new Token { Kind = TokenKind.End, Text = string.Empty, Position = sql.Length });
            return tokens;
        }

        /// <summary>
        /// Reads a quoted string or name; a doubled closing quote stands for itself.
        /// </summary>
        private static string ReadQuoted(string sql, ref int i, char close)
        {
            // i starts on the opening quote and ends just past the closing one.
            int start = i++;
            var text = new System.Text.StringBuilder();
            while (true)
            {
                if (i >= sql.Length)
                {
                    throw new SQLParseException($"Unclosed quote at position {start}.");
                }
                if (sql[i] == close)
                {
                    // A doubled closing quote is one literal quote: 'it''s' gives it's, and [a]]b]
                    // gives a]b.
                    if (i + 1 < sql.Length && sql[i + 1] == close)
                    {
                        text.Append(close);
                        i += 2;
                        continue;
                    }
                    i++;
                    return text.ToString();
                }
                text.Append(sql[i++]);
            }
        }

        private Token Peek => _tokens[_pos];

        private Token PeekAt(int offset) => _tokens[Math.Min(_pos + offset, _tokens.Count - 1)];

        private bool IsKeyword(string keyword, int offset = 0)
        {
            var t = PeekAt(offset);
            return t.Kind == TokenKind.Word && string.Equals(t.Text, keyword, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsSymbol(string symbol) => Peek.Kind == TokenKind.Symbol && Peek.Text == symbol;

        private bool AcceptKeyword(string keyword)
        {
            if (!IsKeyword(keyword)) return false;
            _pos++;
            return true;
        }

        private bool AcceptSymbol(string symbol)
        {
            if (!IsSymbol(symbol)) return false;
            _pos++;
            return true;
        }

        private void ExpectKeyword(string keyword)
        {
            if (!AcceptKeyword(keyword)) throw Error($"'{keyword}' expected");
        }

        private void ExpectSymbol(string symbol)
        {
            if (!AcceptSymbol(symbol)) throw Error($"'{symbol}' expected");
        }

        private SQLParseException Error(string message)
        {
            // Reads like "Name expected at position 7 ('FROM')."
            return new SQLParseException($"{message} at position {Peek.Position} ('{(Peek.Kind == TokenKind.End ? "end of text" : Peek.Text)}').");
        }

        /// <summary>
        /// A quoted name is always a name, even when it spells a reserved word.
        /// </summary>
        private bool IsName(Token t) => t.Kind == TokenKind.QuotedName || (t.Kind == TokenKind.Word && !Reserved.Contains(t.Text));

        private string ExpectName()
        {
            if (!IsName(Peek)) throw Error("Name expected");
            return _tokens[_pos++].Text;
        }

        private int ExpectInteger()
        {
            // NumberStyles.None takes digits only: no sign, decimal point or exponent. Values
            // above int.MaxValue also fail.
            if (Peek.Kind != TokenKind.Number || !int.TryParse(Peek.Text, NumberStyles.None, CultureInfo.InvariantCulture, out int value))
                throw Error("Integer expected");
            _pos++;
            return value;
        }

        #endregion

        #region statements

        /// <summary>
        /// ORDER BY and LIMIT after the last part of a UNION belong to the whole, and are kept on
        /// the first statement.
        /// </summary>
        private SelectStatement ParseSelect()
        {
            var first = ParseSelectCore();
            while (AcceptKeyword("UNION"))
            {
                var compoundType = AcceptKeyword("ALL") ? CompoundType.UnionAll : CompoundType.Union;
                // Every UNION part is added to the first statement, not nested inside the previous
                // part.
                first.CompoundStatements.Add(new CompoundSelectStatement { Statement = ParseSelectCore(), CompoundType = compoundType });
            }
            if (AcceptKeyword("ORDER"))
            {
                ExpectKeyword("BY");
                do
                {
                    // ORDER BY items get the same expression-column wrapping as select items.
                    var column = ParseSelectItemExpression();
                    string order = AcceptKeyword("DESC") ? "DESC" : AcceptKeyword("ASC") ? "ASC" : null;
                    first.Orderby.Add(new OrderbyColumn { Column = column, Order = order });
                } while (AcceptSymbol(","));
            }
            if (AcceptKeyword("LIMIT"))
            {
                // "LIMIT 10, 20" reads as offset 10 and limit 20. A later OFFSET replaces the
                // offset.
                int value = ExpectInteger();
                if (AcceptSymbol(","))
                {
                    first.Offset = value;
                    first.Limit = ExpectInteger();
                }
                else
                {
                    first.Limit = value;
                }
            }
            if (AcceptKeyword("OFFSET"))
            {
                first.Offset = ExpectInteger();
            }
            return first;
        }

        private SelectStatement ParseSelectCore()
        {
            ExpectKeyword("SELECT");
            var select = new SelectStatement();
            if (AcceptKeyword("DISTINCT"))
            {
                select.IsDistinct = true;
            }
            else
            {
                // ALL is the default and is only skipped.
                AcceptKeyword("ALL");
            }
            do
            {
                select.Columns.Add(ParseSelectItem());
            } while (AcceptSymbol(","));

            ExpectKeyword("FROM");
            select.TableOrSubquery = ParseTableOrSubquery();
            while (true)
            {
                JoinType joinType;
                // A comma in FROM is a cross join with no ON.
                if (AcceptSymbol(","))
                {
                    select.JoinTables.Add(new JoinTable { Table = ParseTableOrSubquery(), JoinType = JoinType.Cross });
                    continue;
                }
                // INNER must be followed by JOIN. Expect throws otherwise; it returns true only so
                // it can sit in this condition.
                if (AcceptKeyword("JOIN") || (AcceptKeyword("INNER") && Expect("JOIN")))
                    joinType = JoinType.Inner;
                else if (AcceptKeyword("LEFT"))
                    joinType = JoinType.Left;
                else if (AcceptKeyword("RIGHT"))
                    joinType = JoinType.Right;
                else if (AcceptKeyword("FULL"))
                    joinType = JoinType.Full;
                else if (AcceptKeyword("CROSS"))
                    joinType = JoinType.Cross;
                else
                    break;
                if (joinType != JoinType.Inner)
                {
                    // OUTER is optional after LEFT, RIGHT and FULL; CROSS takes no OUTER.
                    if (joinType != JoinType.Cross) AcceptKeyword("OUTER");
                    ExpectKeyword("JOIN");
                }
                var joinTable = new JoinTable { Table = ParseTableOrSubquery(), JoinType = joinType };
                // ON is optional for every join type; without it JoinContraints stays unset.
                if (AcceptKeyword("ON"))
                {
                    joinTable.JoinContraints = ParseExpression();
                }
                select.JoinTables.Add(joinTable);
            }

            if (AcceptKeyword("WHERE"))
            {
                select.Where = ParseExpression();
            }
            if (AcceptKeyword("GROUP"))
            {
                ExpectKeyword("BY");
                // Groupby is set only when GROUP BY appears, and HAVING is read only after it.
                select.Groupby = new GroupbyClause { Columns = new List<ColumnExpression>() };
                do
                {
                    select.Groupby.Columns.Add(ParseSelectItemExpression());
                } while (AcceptSymbol(","));
                if (AcceptKeyword("HAVING"))
                {
                    select.Groupby.Having = ParseExpression();
                }
            }
            return select;
        }

        private bool Expect(string keyword)
        {
            ExpectKeyword(keyword);
            return true;
        }

        private TableOrSubquery ParseTableOrSubquery()
        {
            var table = new TableOrSubquery();
            if (AcceptSymbol("("))
            {
                table.SubQueryStatement = ParseSelect();
                ExpectSymbol(")");
            }
            else
            {
                table.Name = ExpectName();
                // At most two parts: database.table.
                if (AcceptSymbol("."))
                {
                    table.Database = table.Name;
                    table.Name = ExpectName();
                }
            }
            table.Alias = ParseAlias();
            return table;
        }

        private string ParseAlias()
        {
            if (AcceptKeyword("AS"))
            {
                // After AS, a string literal also works as an alias: AS 'Total'.
                return Peek.Kind == TokenKind.String ? _tokens[_pos++].Text : ExpectName();
            }
            // Without AS, only a non-reserved word or a quoted name is taken, so a following WHERE
            // or JOIN is not read as an alias.
            return IsName(Peek) ? _tokens[_pos++].Text : null;
        }

        private ColumnExpression ParseSelectItem()
        {
            if (AcceptSymbol("*"))
            {
                return new ColumnExpression { ColumnName = "*" };
            }
            // t.* needs this three-token lookahead, because the column reference parser stops
            // before ".*" and leaves the "." unread.
            if (IsName(Peek) && PeekAt(1).Kind == TokenKind.Symbol && PeekAt(1).Text == "."
                && PeekAt(2).Kind == TokenKind.Symbol && PeekAt(2).Text == "*")
            {
                var owner = ExpectName();
                _pos += 2;
                return new ColumnExpression { ColumnName = "*", TableName = owner };
            }
            var column = ParseSelectItemExpression();
            column.Alias = ParseAlias();
            return column;
        }

        /// <summary>
        /// A bare column reference stays a column; anything else becomes an expression column named
        /// after its text.
        /// </summary>
        private ColumnExpression ParseSelectItemExpression()
        {
            int start = Peek.Position;
            var expression = ParseExpression();
            if (expression is ColumnExpression column)
            {
                return column;
            }
            // The name is the source text from the first token up to the next unread one, trimmed:
            // "price * 2 AS p" gives "price * 2".
            return new ColumnExpression
            {
                IsExpression = true,
                ColumnName = _sql.Substring(start, Peek.Position - start).Trim(),
                SubExpressions = new List<IExpression> { expression }
            };
        }

        #endregion

        #region expressions

        private IExpression ParseExpression() => ParseOr();

        private static OperationExpression Operation(string op, OperationType type, params IExpression[] operands)
        {
            return new OperationExpression { Operator = op, OperationType = type, SubExpressions = operands.ToList() };
        }

        /// <summary>
        /// Precedence, lowest first: OR, AND, NOT, comparison, + - ||, * / %, unary sign. Each loop
        /// builds a left-nested tree, so a - b - c is (a - b) - c.
        /// </summary>
        private IExpression ParseOr()
        {
            var left = ParseAnd();
            while (AcceptKeyword("OR"))
            {
                left = Operation("OR", OperationType.Logical, left, ParseAnd());
            }
            return left;
        }

        private IExpression ParseAnd()
        {
            var left = ParseNot();
            while (AcceptKeyword("AND"))
            {
                left = Operation("AND", OperationType.Logical, left, ParseNot());
            }
            return left;
        }

        private IExpression ParseNot()
        {
            if (AcceptKeyword("NOT"))
            {
                // The recursion lets NOT NOT x parse.
                return Operation("NOT", OperationType.Logical, ParseNot());
            }
            return ParseComparison();
        }

        private IExpression ParseComparison()
        {
            var left = ParseAdditive();
            // Comparisons don't chain: a = b = c leaves "= c" unread.
            if (Peek.Kind == TokenKind.Symbol && new[] { "=", "==", "<>", "!=", "<", "<=", ">", ">=" }.Contains(Peek.Text))
            {
                string op = _tokens[_pos++].Text;
                return Operation(op, OperationType.Logical, left, ParseAdditive());
            }
            if (AcceptKeyword("IS"))
            {
                bool not = AcceptKeyword("NOT");
                ExpectKeyword("NULL");
                return Operation(not ? "IS NOT NULL" : "IS NULL", OperationType.Logical, left);
            }
            // NOT is consumed here only before LIKE, IN or BETWEEN; every other NOT is left to
            // ParseNot.
            bool negate = IsKeyword("NOT") && (IsKeyword("LIKE", 1) || IsKeyword("IN", 1) || IsKeyword("BETWEEN", 1));
            if (negate)
            {
                _pos++;
            }
            if (AcceptKeyword("LIKE"))
            {
                return Operation(negate ? "NOT LIKE" : "LIKE", OperationType.Logical, left, ParseAdditive());
            }
            if (AcceptKeyword("IN"))
            {
                IExpression right;
                // "IN @p" takes one parameter as the whole list, with no parentheses.
                if (Peek.Kind == TokenKind.Param)
                {
                    right = ParsePrimary();
                }
                else
                {
                    ExpectSymbol("(");
                    if (IsKeyword("SELECT"))
                    {
                        right = new SubQueryExpression { Statement = ParseSelect() };
                    }
                    else
                    {
                        var items = new List<IExpression>();
                        do
                        {
                            items.Add(ParseExpression());
                        } while (AcceptSymbol(","));
                        right = new ListExpression { SubExpressions = items };
                    }
                    ExpectSymbol(")");
                }
                return Operation(negate ? "NOT IN" : "IN", OperationType.Logical, left, right);
            }
            if (AcceptKeyword("BETWEEN"))
            {
                // The bounds use ParseAdditive so the AND between them is not read as a logical
                // AND.
                var low = ParseAdditive();
                ExpectKeyword("AND");
                var between = new BetweenExpression { SubExpressions = new List<IExpression> { left, low, ParseAdditive() } };
                // NOT BETWEEN becomes a NOT over the BetweenExpression, while NOT LIKE and NOT IN
                // get their own operator text.
                return negate ? Operation("NOT", OperationType.Logical, between) : (IExpression)between;
            }
            return left;
        }

        private IExpression ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (Peek.Kind == TokenKind.Symbol && (Peek.Text == "+" || Peek.Text == "-" || Peek.Text == "||"))
            {
                string op = _tokens[_pos++].Text;
                left = Operation(op, OperationType.Arithmetic, left, ParseMultiplicative());
            }
            return left;
        }

        private IExpression ParseMultiplicative()
        {
            var left = ParseUnary();
            while (Peek.Kind == TokenKind.Symbol && (Peek.Text == "*" || Peek.Text == "/" || Peek.Text == "%"))
            {
                string op = _tokens[_pos++].Text;
                left = Operation(op, OperationType.Arithmetic, left, ParseUnary());
            }
            return left;
        }

        private IExpression ParseUnary()
        {
            if (AcceptSymbol("-"))
            {
                // Unary minus is a one-operand "-" operation; unary plus leaves no trace.
                return Operation("-", OperationType.Arithmetic, ParseUnary());
            }
            AcceptSymbol("+");
            return ParsePrimary();
        }

        private IExpression ParsePrimary()
        {
            var t = Peek;
            switch (t.Kind)
            {
                case TokenKind.Number:
                    _pos++;
                    // Numbers stay as text. Any '.', 'e' or 'E' makes the literal Real, so 1e5 is
                    // Real and 15 is Integer.
                    bool real = t.Text.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0;
                    return new LiteralValueExpression { ValueType = real ? LiteralValueType.Real : LiteralValueType.Integer, Value = t.Text };
                case TokenKind.String:
                    _pos++;
                    return new LiteralValueExpression { ValueType = LiteralValueType.String, Value = t.Text };
                case TokenKind.Param:
                    _pos++;
                    return new ParamExpression { ParamName = t.Text };
                case TokenKind.Symbol when t.Text == "(":
                    {
                        _pos++;
                        // A parenthesis that opens with SELECT is a scalar subquery; otherwise it
                        // only groups.
                        IExpression inner = IsKeyword("SELECT") ? new SubQueryExpression { Statement = ParseSelect() } : ParseExpression();
                        ExpectSymbol(")");
                        return inner;
                    }
            }
            if (AcceptKeyword("NULL"))
            {
                return new LiteralValueExpression { ValueType = LiteralValueType.Null, Value = null };
            }
            if (IsKeyword("TRUE") || IsKeyword("FALSE"))
            {
                // The value is "true" or "false" in lower case, whatever case the input used.
                return new LiteralValueExpression { ValueType = LiteralValueType.Boolean, Value = _tokens[_pos++].Text.ToLowerInvariant() };
            }
            if (AcceptKeyword("CASE"))
            {
                return ParseCase();
            }
            // A function name must be an unquoted, non-reserved word directly followed by '('.
            // This check comes before the column case because both start with a name.
            if (t.Kind == TokenKind.Word && !Reserved.Contains(t.Text) && PeekAt(1).Kind == TokenKind.Symbol && PeekAt(1).Text == "(")
            {
                return ParseFunction();
            }
            if (IsName(t))
            {
                return ParseColumnReference();
            }
            throw Error("Expression expected");
        }

        private IExpression ParseCase()
        {
            var caseWhen = new CaseWhenExpression { WhenThenPairs = new List<WhenThenPair>() };
            // If WHEN does not follow CASE directly, the next expression is the simple-CASE
            // operand.
            if (!IsKeyword("WHEN"))
            {
                caseWhen.CaseExpression = ParseExpression();
            }
            while (AcceptKeyword("WHEN"))
            {
                var pair = new WhenThenPair { WhenExpression = ParseExpression() };
                ExpectKeyword("THEN");
                pair.ThenExpression = ParseExpression();
                caseWhen.WhenThenPairs.Add(pair);
            }
            // At least one WHEN is required; ELSE is optional.
            if (caseWhen.WhenThenPairs.Count == 0)
            {
                throw Error("'WHEN' expected");
            }
            if (AcceptKeyword("ELSE"))
            {
                caseWhen.ElseExpresson = ParseExpression();
            }
            ExpectKeyword("END");
            return caseWhen;
        }

        /// <summary>
        /// COUNT(*) takes the keyword "*" as its one argument.
        /// </summary>
        private IExpression ParseFunction()
        {
            var function = new FunctionExpression { FunctionName = _tokens[_pos++].Text, SubExpressions = new List<IExpression>() };
            ExpectSymbol("(");
            // An empty list, as in f(), gives zero arguments.
            if (AcceptSymbol("*"))
            {
                function.SubExpressions.Add(new KeywordExpression { Keyword = "*" });
            }
            else if (!IsSymbol(")"))
            {
                do
                {
                    function.SubExpressions.Add(ParseExpression());
                } while (AcceptSymbol(","));
            }
            ExpectSymbol(")");
            return function;
        }

        /// <summary>
        /// name, table.name or database.table.name.
        /// </summary>
        private IExpression ParseColumnReference()
        {
            var parts = new List<string> { ExpectName() };
            // A dot is joined only when a name follows it, so t.* stops after t.
            while (IsSymbol(".") && IsName(PeekAt(1)))
            {
                _pos++;
                parts.Add(ExpectName());
            }
            // Parts are read right to left: column, then table, then database. Parts before those
            // three are dropped.
            var column = new ColumnExpression { ColumnName = parts[parts.Count - 1] };
            if (parts.Count > 1)
            {
                column.TableName = parts[parts.Count - 2];
            }
            if (parts.Count > 2)
            {
                column.Database = parts[parts.Count - 3];
            }
            return column;
        }

        #endregion
    }
}
