using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Obnevio.RepositoryAccess.Data;

namespace Obnevio.RepositoryAccess.Linq
{
    /// <summary>
    /// A table of a <see cref="RepositoryContext"/> as an <see cref="IQueryable{T}"/>.
    /// </summary>
    internal sealed class QueryableData<T> : IOrderedQueryable<T>
    {
        private readonly QueryProvider provider;
        private readonly Expression expression;

        public QueryableData(QueryProvider provider)
        {
            this.provider = provider;
            // The table itself is the root constant of every query built on it. Translate
            // recognizes the source by this constant.
            expression = Expression.Constant(this);
        }

        public QueryableData(QueryProvider provider, Expression expression)
        {
            this.provider = provider;
            this.expression = expression;
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression
        {
            get { return expression; }
        }

        public IQueryProvider Provider
        {
            get { return provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Every enumeration runs the query against the server again.
            return ((IEnumerable<T>)provider.Execute(expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Runs LINQ queries on the repository's tables: the query is turned into LFQL
    /// ("SELECT columns FROM table WHERE ... ORDER BY ...", values as bind variables :p0, :p1, ...)
    /// and run through an <see cref="LfCommand"/>; rows become objects by the
    /// <see cref="ColumnAttribute"/>s of the row class. Where, OrderBy(Descending), ThenBy(Descending),
    /// Take, Skip, Count, Any, First(OrDefault), Single(OrDefault) and Select are supported; the
    /// selection of a Select and anything after Take/Skip runs on the client.
    /// </summary>
    internal sealed class QueryProvider : IQueryProvider
    {
        private readonly RepositoryContext context;
        private readonly LfConnection connection;

        public QueryProvider(RepositoryContext context, LfConnection connection)
        {
            this.context = context;
            this.connection = connection;
        }

        public IQueryable CreateQuery(Expression expression)
        {
            Type elementType = TypeSystem.GetElementType(expression.Type);
            return (IQueryable)Activator.CreateInstance(typeof(QueryableData<>).MakeGenericType(elementType), this, expression);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new QueryableData<TElement>(this, expression);
        }

        public object Execute(Expression expression)
        {
            return Execute<object>(expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            QueryTranslator translator = new QueryTranslator();
            translator.Translate(expression);
            IList rows = Run(translator);
            // For a sequence query Finish returns the rows or the Select results. For Count, First
            // and the like it returns the single value.
            object result = translator.Finish(rows);
            return (TResult)result;
        }

        private IList Run(QueryTranslator translator)
        {
            Type rowType = translator.RowType;
            // A list typed by the row type, so the client-side Enumerable calls get a typed
            // sequence.
            IList rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(rowType));
            Dictionary<string, PropertyInfo> columns = QueryTranslator.GetColumns(rowType);
            using (LfCommand command = new LfCommand(translator.BuildSql(), connection))
            {
                // The command finds the bind variables in the text; they are parsed on the server,
                // given their values, and then the query runs.
                if (translator.Parameters.Count > 0)
                {
                    command.Prepare();
                    // Index i fills :pi, since Parameter numbers the bind variables in the order
                    // it adds their values.
                    for (int i = 0; i < translator.Parameters.Count; i++)
                        command.Parameters[i].Value = translator.Parameters[i];
                    command.FinishParameters();
                }
                using (LfDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object row = Activator.CreateInstance(rowType);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PropertyInfo property;
                            // Columns with no mapped property and NULL values are skipped, so the
                            // property keeps its default.
                            if (!columns.TryGetValue(reader.GetName(i), out property) || reader.IsDBNull(i))
                                continue;
                            // Convert.ChangeType cannot target Nullable<T>, so an int? property is
                            // given an int.
                            Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                            property.SetValue(row, Convert.ChangeType(reader.GetValue(i), target, CultureInfo.InvariantCulture));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }

    /// <summary>Turns a LINQ expression over one row type into LFQL.</summary>
    internal sealed class QueryTranslator
    {
        private readonly StringBuilder where = new StringBuilder();
        private readonly List<string> orderBy = new List<string>();
        private readonly List<MethodCallExpression> clientSide = new List<MethodCallExpression>();
        private string table;

        public Type RowType { get; private set; }

        public List<object> Parameters { get; } = new List<object>();

        public int? Take { get; private set; }

        public int? Skip { get; private set; }

        internal static Dictionary<string, PropertyInfo> GetColumns(Type rowType)
        {
            // Names ignore case here, since the reader's column names are looked up in this map.
            Dictionary<string, PropertyInfo> columns = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in rowType.GetProperties())
            {
                ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ColumnAttribute));
                if (column != null)
                    columns[column.Name ?? property.Name] = property;
            }
            return columns;
        }

        private static string ColumnOf(MemberInfo member)
        {
            ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(member, typeof(ColumnAttribute));
            if (column == null)
                throw new NotSupportedException("The member " + member.Name + " is not a column.");
            return column.Name ?? member.Name;
        }

        /// <summary>Walks the query from its innermost call (the table) outwards.</summary>
        public void Translate(Expression expression)
        {
            MethodCallExpression call = expression as MethodCallExpression;
            if (call == null)
            {
                ConstantExpression constant = expression as ConstantExpression;
                if (constant == null || !(constant.Value is IQueryable))
                    throw new NotSupportedException("The query source is not a repository table.");
                RowType = ((IQueryable)constant.Value).ElementType;
                TableAttribute tableAttribute = (TableAttribute)Attribute.GetCustomAttribute(RowType, typeof(TableAttribute));
                if (tableAttribute == null)
                    throw new NotSupportedException("The row type " + RowType.Name + " names no table.");
                table = tableAttribute.Name;
                return;
            }
            // Recursing first handles the inner calls before this one, so the state checked below
            // reflects every call to its left in the query.
            Translate(call.Arguments[0]);
            // After a client-side call or a Take/Skip, a later Where or sort must see only the
            // rows left by those, so it runs on the client too. In Take(10).Where(p) the filter
            // sees just the 10 rows.
            bool serverSide = clientSide.Count == 0 && !Take.HasValue && !Skip.HasValue;
            switch (call.Method.Name)
            {
                case "Where" when serverSide:
                    // Several Where calls are joined with AND.
                    if (where.Length > 0)
                        where.Append(" AND ");
                    where.Append('(').Append(Condition(StripQuotes(call.Arguments[1]).Body)).Append(')');
                    break;
                case "OrderBy" when serverSide:
                case "OrderByDescending" when serverSide:
                case "ThenBy" when serverSide:
                case "ThenByDescending" when serverSide:
                    // A new OrderBy starts the sort list over; ThenBy appends to it.
                    if (call.Method.Name.StartsWith("OrderBy", StringComparison.Ordinal))
                        orderBy.Clear();
                    MemberExpression key = StripQuotes(call.Arguments[1]).Body as MemberExpression;
                    if (key == null)
                        throw new NotSupportedException("Only a column can be sorted on.");
                    orderBy.Add(ColumnOf(key.Member) + (call.Method.Name.EndsWith("Descending", StringComparison.Ordinal) ? " DESC" : " ASC"));
                    break;
                case "Skip" when clientSide.Count == 0 && !Take.HasValue:
                    // Skips add up: Skip(2).Skip(3) skips 5. A Skip after Take falls to the
                    // client, as it must count within the taken rows.
                    Skip = (Skip ?? 0) + (int)((ConstantExpression)call.Arguments[1]).Value;
                    break;
                case "Take" when clientSide.Count == 0:
                    int take = (int)((ConstantExpression)call.Arguments[1]).Value;
                    // Take after Take keeps the smaller count: Take(10).Take(4) takes 4. Take
                    // after Skip is kept here and applied after the skip in Finish.
                    Take = Take.HasValue ? Math.Min(Take.Value, take) : take;
                    break;
                default:
                    // Everything else, such as Count, First or Select, runs on the client in the
                    // order met.
                    clientSide.Add(call);
                    break;
            }
        }

        private static LambdaExpression StripQuotes(Expression e)
        {
            while (e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return (LambdaExpression)e;
        }

        private string Parameter(object value)
        {
            Parameters.Add(value);
            // The name carries the value's index in Parameters, so the first value is :p0.
            return ":p" + (Parameters.Count - 1).ToString(CultureInfo.InvariantCulture);
        }

        private static object Evaluate(Expression e)
        {
            // Compiles and runs the expression on the client, for example to read a captured local
            // variable.
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }

        private static bool IsRowMember(Expression e)
        {
            MemberExpression member = e as MemberExpression;
            return member != null && member.Expression is ParameterExpression;
        }

        private string Operand(Expression e)
        {
            // Comparisons on nullable or enum members wrap them in Convert. Stripping it reaches
            // the member or the value.
            while (e.NodeType == ExpressionType.Convert)
                e = ((UnaryExpression)e).Operand;
            if (IsRowMember(e))
                return ColumnOf(((MemberExpression)e).Member);
            object value = Evaluate(e);
            // null becomes the NULL literal, which Condition turns into IS NULL or IS NOT NULL.
            // Booleans become 1 and 0, and enums their int value.
            if (value == null)
                return "NULL";
            if (value is bool)
                return (bool)value ? "1" : "0";
            return Parameter(value is Enum ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : value);
        }

        /// <summary>The LFQL of a condition: comparisons, AND, OR, NOT, string Contains/StartsWith/EndsWith and bool columns.</summary>
        internal string Condition(Expression e)
        {
            switch (e.NodeType)
            {
                case ExpressionType.AndAlso:
                    return "(" + Condition(((BinaryExpression)e).Left) + " AND " + Condition(((BinaryExpression)e).Right) + ")";
                case ExpressionType.OrElse:
                    return "(" + Condition(((BinaryExpression)e).Left) + " OR " + Condition(((BinaryExpression)e).Right) + ")";
                case ExpressionType.Not:
                    return "NOT (" + Condition(((UnaryExpression)e).Operand) + ")";
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    BinaryExpression b = (BinaryExpression)e;
                    string left = Operand(b.Left), right = Operand(b.Right);
                    // x == null gives "x IS NULL", with null on either side. Ordering comparisons
                    // against null are refused.
                    if (right == "NULL" || left == "NULL")
                    {
                        string column = right == "NULL" ? left : right;
                        if (e.NodeType == ExpressionType.Equal)
                            return column + " IS NULL";
                        if (e.NodeType == ExpressionType.NotEqual)
                            return column + " IS NOT NULL";
                        throw new NotSupportedException("NULL can only be compared for equality.");
                    }
                    return left + " " + Operator(e.NodeType) + " " + right;
                case ExpressionType.MemberAccess:
                    // A bare bool column as a condition, as in Where(r => r.Done), is tested
                    // against 1. !r.Done becomes NOT (Done = 1).
                    if (IsRowMember(e) && ((MemberExpression)e).Type == typeof(bool))
                        return ColumnOf(((MemberExpression)e).Member) + " = 1";
                    break;
                case ExpressionType.Call:
                    MethodCallExpression call = (MethodCallExpression)e;
                    if (call.Method.DeclaringType == typeof(string) && IsRowMember(call.Object) && call.Arguments.Count == 1)
                    {
                        // The argument is evaluated on the client and sent inside one LIKE
                        // pattern: StartsWith("ab") sends "ab%".
                        string text = (string)Evaluate(call.Arguments[0]);
                        string pattern;
                        switch (call.Method.Name)
                        {
                            case "Contains": pattern = "%" + text + "%"; break;
                            case "StartsWith": pattern = text + "%"; break;
                            case "EndsWith": pattern = "%" + text; break;
                            default: throw new NotSupportedException("The method " + call.Method.Name + " is not supported in a query.");
                        }
                        return ColumnOf(((MemberExpression)call.Object).Member) + " LIKE " + Parameter(pattern);
                    }
                    break;
            }
            throw new NotSupportedException("The expression " + e + " is not supported in a query.");
        }

        private static string Operator(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Equal: return "=";
                case ExpressionType.NotEqual: return "<>";
                case ExpressionType.LessThan: return "<";
                case ExpressionType.LessThanOrEqual: return "<=";
                case ExpressionType.GreaterThan: return ">";
                // Only comparison types reach this method, so the default case is
                // GreaterThanOrEqual.
                default: return ">=";
            }
        }

        /// <summary>The LFQL text of the query.</summary>
        public string BuildSql()
        {
            StringBuilder sql = new StringBuilder("SELECT ");
            // TOP is used only without Skip, because the skipped rows must come back first. With
            // both, all matching rows are fetched and Finish applies Skip, then Take.
            if (Take.HasValue && !Skip.HasValue)
                sql.Append("TOP ").Append(Take.Value.ToString(CultureInfo.InvariantCulture)).Append(' ');
            // All mapped columns of the row class are selected, whether or not the query uses
            // them.
            sql.Append(string.Join(", ", GetColumns(RowType).Keys));
            sql.Append(" FROM ").Append(table);
            if (where.Length > 0)
                sql.Append(" WHERE ").Append(where);
            if (orderBy.Count > 0)
                sql.Append(" ORDER BY ").Append(string.Join(", ", orderBy));
            return sql.ToString();
        }

        /// <summary>Applies Skip/Take and the client-side calls to the rows that came back.</summary>
        public object Finish(IList rows)
        {
            IEnumerable current = rows;
            // Skip comes before Take, as Translate accepts Take after Skip but not Skip after
            // Take.
            if (Skip.HasValue)
                current = (IEnumerable)Invoke("Skip", RowType, current, Skip.Value);
            if (Take.HasValue && Skip.HasValue)
                current = (IEnumerable)Invoke("Take", RowType, current, Take.Value);
            Type elementType = RowType;
            object result = current;
            foreach (MethodCallExpression call in clientSide)
            {
                MethodInfo enumerableMethod = FindEnumerableMethod(call.Method);
                object[] args = new object[call.Arguments.Count];
                // Each client-side call takes the previous result as its source.
                args[0] = result;
                for (int i = 1; i < args.Length; i++)
                {
                    Expression arg = call.Arguments[i];
                    // Lambdas become compiled delegates, since Enumerable takes a Func where
                    // Queryable took an Expression. Other arguments are evaluated to values.
                    args[i] = arg.NodeType == ExpressionType.Quote ? StripQuotes(arg).Compile() : Evaluate(arg);
                }
                result = enumerableMethod.Invoke(null, args);
            }
            return result;
        }

        private static object Invoke(string name, Type elementType, IEnumerable source, int count)
        {
            // Only overloads whose second parameter is int are picked, so others with the same
            // name are passed over.
            MethodInfo method = typeof(Enumerable).GetMethods().First(m => m.Name == name && m.GetParameters().Length == 2 && m.GetParameters()[1].ParameterType == typeof(int));
            return method.MakeGenericMethod(elementType).Invoke(null, new object[] { source, count });
        }

        /// <summary>The Enumerable method that matches a Queryable one (same name, same shape, delegates for expressions).</summary>
        private static MethodInfo FindEnumerableMethod(MethodInfo queryableMethod)
        {
            Type[] genericArgs = queryableMethod.GetGenericArguments();
            ParameterInfo[] qParams = queryableMethod.GetGenericMethodDefinition().GetParameters();
            foreach (MethodInfo m in typeof(Enumerable).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                // Name and generic arity come first. The parameters then choose between overloads,
                // such as Where with and without an index.
                if (m.Name != queryableMethod.Name || m.GetGenericArguments().Length != genericArgs.Length)
                    continue;
                ParameterInfo[] eParams = m.GetParameters();
                if (eParams.Length != qParams.Length)
                    continue;
                bool match = true;
                // Starts at the second parameter, as the first is IQueryable on one side and
                // IEnumerable on the other.
                for (int i = 1; i < eParams.Length && match; i++)
                {
                    Type q = qParams[i].ParameterType;
                    if (q.IsGenericType && q.GetGenericTypeDefinition() == typeof(Expression<>))
                        q = q.GetGenericArguments()[0];
                    // Types are compared by name because the generic parameters of two different
                    // methods are distinct Type objects, even when both read "TSource".
                    match = q.ToString() == eParams[i].ParameterType.ToString();
                }
                if (match)
                    return m.MakeGenericMethod(genericArgs);
            }
            throw new NotSupportedException("The query method " + queryableMethod.Name + " is not supported.");
        }
    }
}
