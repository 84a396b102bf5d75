// Stand-in for SQLite.Net-PCL (not served by any registry), built on Microsoft.Data.Sqlite.
// How a class maps onto a table: the table is named after the class, the columns are the public
// read/write properties of storable types (base class properties first, in declaration order).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite.Net.Attributes;

namespace SQLite.Net
{
    /// <summary>
    /// One column: the property it comes from and its constraints.
    /// </summary>
    internal sealed class TableColumn
    {
        public string Name { get; set; }
        public PropertyInfo Property { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsAutoIncrement { get; set; }
        public bool IsNotNull { get; set; }

        public object GetValue(object item) => Property.GetValue(item);
    }

    /// <summary>
    /// One index: its name, whether it is unique, and its columns in order.
    /// </summary>
    internal sealed class TableIndex
    {
        public string Name { get; set; }
        public bool Unique { get; set; }
        public List<string> Columns { get; set; }
    }

    /// <summary>
    /// The table of a class, built once per class.
    /// </summary>
    internal sealed class TableMapping
    {
        private static readonly ConcurrentDictionary<Type, TableMapping> _mappings = new ConcurrentDictionary<Type, TableMapping>();

        private static readonly HashSet<Type> _storableTypes = new HashSet<Type>
        {
            typeof(int), typeof(long), typeof(short), typeof(byte), typeof(sbyte), typeof(uint), typeof(ushort),
            typeof(ulong), typeof(bool), typeof(double), typeof(float), typeof(decimal), typeof(string),
            typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(byte[])
        };

        private TableMapping(Type type)
        {
            Type = type;
            TableName = type.Name;
            Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .Where(p => IsStorable(p.PropertyType) && !Attribute.IsDefined(p, typeof(IgnoreAttribute), true))
                .OrderBy(p => Depth(p.DeclaringType))
                .ThenBy(p => p.MetadataToken)
                .Select(p => new TableColumn
                {
                    Name = p.Name,
                    Property = p,
                    IsPrimaryKey = Attribute.IsDefined(p, typeof(PrimaryKeyAttribute), true),
                    IsAutoIncrement = Attribute.IsDefined(p, typeof(AutoIncrementAttribute), true),
                    IsNotNull = Attribute.IsDefined(p, typeof(NotNullAttribute), true)
                })
                .ToList();
            PrimaryKey = Columns.FirstOrDefault(c => c.IsPrimaryKey);
            ColumnsByName = new Dictionary<string, TableColumn>(StringComparer.OrdinalIgnoreCase);
            foreach (var column in Columns)
            {
                ColumnsByName[column.Name] = column;
            }
            Indexes = Columns
                .SelectMany(c => c.Property.GetCustomAttributes<IndexedAttribute>(true)
                    .Select(a => new { Name = a.Name ?? TableName + "_" + c.Name, a.Order, a.Unique, Column = c.Name }))
                .GroupBy(x => x.Name)
                .Select(g => new TableIndex
                {
                    Name = g.Key,
                    Unique = g.Any(x => x.Unique),
                    Columns = g.OrderBy(x => x.Order).Select(x => x.Column).Distinct().ToList()
                })
                .ToList();
        }

        public Type Type { get; }
        public string TableName { get; }
        public List<TableColumn> Columns { get; }
        public Dictionary<string, TableColumn> ColumnsByName { get; }
        public TableColumn PrimaryKey { get; }
        public List<TableIndex> Indexes { get; }

        public static TableMapping Get(Type type) => _mappings.GetOrAdd(type, t => new TableMapping(t));

        /// <summary>
        /// The primary key column, or an exception naming the table when it has none.
        /// </summary>
        public TableColumn RequirePrimaryKey()
        {
            if (PrimaryKey == null)
            {
                throw new NotSupportedException("Table " + TableName + " has no [PrimaryKey] column.");
            }
            return PrimaryKey;
        }

        public static bool IsStorable(Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsEnum || _storableTypes.Contains(underlying);
        }

        /// <summary>
        /// The SQL type of a column: integers, booleans, enums and TimeSpan (ticks) are "integer";
        /// DateTime is "integer" (ticks) or "datetime" (text).
        /// </summary>
        public static string SqlType(Type type, bool storeDateTimeAsTicks)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(double) || underlying == typeof(float) || underlying == typeof(decimal))
            {
                return "float";
            }
            if (underlying == typeof(string) || underlying == typeof(Guid))
            {
                return "varchar";
            }
            if (underlying == typeof(byte[]))
            {
                return "blob";
            }
            if (underlying == typeof(DateTime) && !storeDateTimeAsTicks)
            {
                return "datetime";
            }
            return "integer";
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                depth++;
            }
            return depth;
        }
    }
}
