// Stand-in for SQLite.Net-PCL (not served by any registry), built on Microsoft.Data.Sqlite.
// The mapping reads these attributes with inherit: true, so a subclass keeps its base class's keys.
using System;

namespace SQLite.Net.Attributes
{
    /// <summary>
    /// Marks the primary key column of a table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>
    /// Lets SQLite choose the key on insert; the key is then written back to the object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    /// <summary>
    /// Declares the column NOT NULL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Keeps a property out of the table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class IgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Puts the column in an index. Without a name the index is "{Table}_{Column}"; columns that share
    /// a name form one index, ordered by Order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class IndexedAttribute : Attribute
    {
        public IndexedAttribute()
        {
        }

        public IndexedAttribute(string name, int order, bool unique = false)
        {
            Name = name;
            Order = order;
            Unique = unique;
        }

        public string Name { get; set; }
        public int Order { get; set; }
        public bool Unique { get; set; }
    }
}
