// Stand-in for SQLite.Net-PCL (not served by any registry), built on Microsoft.Data.Sqlite.
// Where predicates made of comparisons (==, !=, <, <=, >, >=), &&, || and ! over the row's columns
// and captured values become SQL; any other predicate is applied in memory after the read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SQLite.Net
{
    /// <summary>
    /// The rows of one table that satisfy all Where predicates.
    /// </summary>
    public class TableQuery<T> where T : class
    {
        private readonly SQLiteConnection _connection;
        private readonly List<Expression<Func<T, bool>>> _predicates;

        internal TableQuery(SQLiteConnection connection, IEnumerable<Expression<Func<T, bool>>> predicates)
        {
            _connection = connection;
            _predicates = predicates == null ? new List<Expression<Func<T, bool>>>() : predicates.ToList();
        }

        public TableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new TableQuery<T>(_connection, _predicates.Concat(new[] { predicate }));
        }

        /// <summary>
        /// Only Where and ToList exist in this stub; the library's TableQuery is itself enumerable
        /// and also offers ordering, paging and counting.
        /// </summary>
        public List<T> ToList()
        {
            var map = TableMapping.Get(typeof(T));
            var conditions = new List<string>();
            var args = new List<object>();
            var inMemory = new List<Func<T, bool>>();
            foreach (var predicate in _predicates)
            {
                var predicateArgs = new List<object>();
                try
                {
                    conditions.Add(PredicateTranslator.Condition(predicate.Body, predicate.Parameters[0], map, predicateArgs));
                    args.AddRange(predicateArgs);
                }
                catch (NotSupportedException)
                {
                    // A predicate that cannot become SQL is compiled and applied to the rows after
                    // the read. The library instead throws NotSupportedException for an expression
                    // it cannot translate, and it translates some method calls, such as string
                    // Contains, that this stub leaves to memory.
                    inMemory.Add(predicate.Compile());
                }
            }
            string sql = "SELECT * FROM \"" + map.TableName + "\"" + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : "");
            return _connection.Query<T>(sql, args.ToArray()).Where(item => inMemory.All(p => p(item))).ToList();
        }
    }

    /// <summary>
    /// Turns a predicate into a SQL condition with "?" parameters, or throws NotSupportedException.
    /// </summary>
    internal static class PredicateTranslator
    {
        public static string Condition(Expression expression, ParameterExpression row, TableMapping map, List<object> args)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.OrElse:
                    var logical = (BinaryExpression)expression;
                    return "(" + Condition(logical.Left, row, map, args) + (expression.NodeType == ExpressionType.AndAlso ? " AND " : " OR ")
                           + Condition(logical.Right, row, map, args) + ")";
                case ExpressionType.Not:
                    return "(NOT " + Condition(((UnaryExpression)expression).Operand, row, map, args) + ")";
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    var comparison = (BinaryExpression)expression;
                    // IS and IS NOT compare NULL the way C# == and != do.
                    return "(" + Operand(comparison.Left, row, map, args) + " " + Operator(expression.NodeType) + " "
                           + Operand(comparison.Right, row, map, args) + ")";
                default:
                    if (expression.Type != typeof(bool))
                    {
                        throw new NotSupportedException();
                    }
                    return "(" + Operand(expression, row, map, args) + " = 1)";
            }
        }

        private static string Operator(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Equal: return "IS";
                case ExpressionType.NotEqual: return "IS NOT";
                case ExpressionType.LessThan: return "<";
                case ExpressionType.LessThanOrEqual: return "<=";
                case ExpressionType.GreaterThan: return ">";
                default: return ">=";
            }
        }

        private static string Operand(Expression expression, ParameterExpression row, TableMapping map, List<object> args)
        {
            if (!UsesRow(expression))
            {
                args.Add(Evaluate(expression));
                return "?";
            }
            while (expression is UnaryExpression convert && expression.NodeType == ExpressionType.Convert
                   && IsWidening(convert.Operand.Type, convert.Type))
            {
                expression = convert.Operand;
            }
            if (expression is MemberExpression member && member.Expression == row
                && map.ColumnsByName.TryGetValue(member.Member.Name, out var column) && column.Name == member.Member.Name)
            {
                return "\"" + column.Name + "\"";
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Conversions that keep the column's value (enum to its number, int to long, …), so the
        /// comparison can use the column itself.
        /// </summary>
        private static bool IsWidening(Type from, Type to)
        {
            from = Nullable.GetUnderlyingType(from) ?? from;
            to = Nullable.GetUnderlyingType(to) ?? to;
            bool small = from == typeof(byte) || from == typeof(short);
            bool integral = small || from == typeof(int);
            return from == to || from.IsEnum || to.IsEnum
                   || (to == typeof(int) && small)
                   || (to == typeof(long) && integral)
                   || (to == typeof(double) && (integral || from == typeof(long) || from == typeof(float)));
        }

        private static object Evaluate(Expression expression)
        {
            if (expression is ConstantExpression constant)
            {
                return constant.Value;
            }
            if (expression is MemberExpression member
                && (member.Expression == null || member.Expression is ConstantExpression || member.Expression is MemberExpression))
            {
                object owner = member.Expression == null ? null : Evaluate(member.Expression);
                if (member.Member is FieldInfo field)
                {
                    return field.GetValue(owner);
                }
                if (member.Member is PropertyInfo property)
                {
                    return property.GetValue(owner);
                }
            }
            return Expression.Lambda(expression).Compile().DynamicInvoke();
        }

        private static bool UsesRow(Expression expression)
        {
            var finder = new ParameterFinder();
            finder.Visit(expression);
            return finder.Found;
        }

        private sealed class ParameterFinder : ExpressionVisitor
        {
            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                Found = true;
                return node;
            }
        }
    }
}
