// Stand-in for SQLiteNetExtensions (not served by any registry), built on the SQLite.Net-PCL
// stand-in over Microsoft.Data.Sqlite.
using System;
using SQLite.Net.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Which operations on an entity also act on the related entities.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// Marks a property filled from related rows; it is never a column (it is an Ignore attribute).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// A column holding the primary key of a row of ForeignType; it is also indexed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    /// <summary>
    /// One related object, found by a [ForeignKey] column of this class.
    /// </summary>
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// One related object, found by a [ForeignKey] column of this class, or else by a [ForeignKey]
    /// column of the related class pointing back.
    /// </summary>
    public class OneToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// A list of the related rows whose [ForeignKey] column points at this object.
    /// </summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// A list of related objects linked through rows of an intermediate table that has a
    /// [ForeignKey] column to each side.
    /// </summary>
    public class ManyToManyAttribute : RelationshipAttribute
    {
        public ManyToManyAttribute(Type intermediateType)
        {
            IntermediateType = intermediateType;
        }

        public Type IntermediateType { get; }
    }
}
