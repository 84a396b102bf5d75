// Stand-in for SQLiteNetExtensions (not served by any registry), built on the SQLite.Net-PCL
// stand-in over Microsoft.Data.Sqlite. Only the async operations the app's repository calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Async;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Reads that also fill the relationship properties of what they load.
    /// </summary>
    public static class ReadOperations
    {
        /// <summary>
        /// The row with this key and its related objects; throws InvalidOperationException if there
        /// is no such row. With recursive, relationships marked CascadeRead are followed further.
        /// </summary>
        public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection connection, object primaryKey, bool recursive = false)
            where T : class
        {
            return connection.RunAsync(c =>
            {
                var item = c.Find<T>(primaryKey);
                if (item == null)
                {
                    throw new InvalidOperationException("No " + typeof(T).Name + " with key " + primaryKey + ".");
                }
                Relationships.Load(c, item, recursive, new HashSet<string>());
                return item;
            });
        }

        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection connection,
            Expression<Func<T, bool>> filter = null, bool recursive = false) where T : class
        {
            return connection.RunAsync(c =>
            {
                var query = c.Table<T>();
                var items = (filter == null ? query : query.Where(filter)).ToList();
                var visited = new HashSet<string>();
                foreach (var item in items)
                {
                    Relationships.Load(c, item, recursive, visited);
                }
                return items;
            });
        }
    }

    /// <summary>
    /// Writes that also write the foreign keys and intermediate rows of the relationship properties.
    /// </summary>
    public static class WriteOperations
    {
        /// <summary>
        /// Inserts the object (first its CascadeInsert to-one children), then its relationships.
        /// </summary>
        public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection connection, object element)
        {
            // The library's version also takes a recursive flag. This one has none, and
            // CascadeInsert children are saved one level deep only, because Save and the
            // one-to-many Insert do not follow the child's own relationships.
            return connection.RunAsync(c => Relationships.Write(c, element, true, false));
        }

        /// <summary>
        /// INSERT OR REPLACE of the object, then its relationships as in InsertWithChildrenAsync.
        /// </summary>
        public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection connection, object element)
        {
            return connection.RunAsync(c => Relationships.Write(c, element, true, true));
        }

        /// <summary>
        /// Takes the foreign keys from the loaded to-one objects, updates the row, and rewrites the
        /// intermediate rows of each loaded (non-null) many-to-many list.
        /// </summary>
        public static Task UpdateWithChildrenAsync(this SQLiteAsyncConnection connection, object element)
        {
            return connection.RunAsync(c => Relationships.Write(c, element, false, false));
        }
    }

    /// <summary>
    /// The relationship work, run on a connection already held.
    /// </summary>
    internal static class Relationships
    {
        public static void Load(SQLiteConnection connection, object item, bool recursive, HashSet<string> visited)
        {
            var type = item.GetType();
            var key = KeyOf(item);
            visited.Add(type.FullName + ":" + key);
            foreach (var relation in RelationsOf(type))
            {
                var property = relation.Key;
                var target = ElementType(property.PropertyType);
                var targetMap = TableMapping.Get(target);
                List<object> related;
                if (relation.Value is ManyToManyAttribute manyToMany)
                {
                    var intermediate = TableMapping.Get(manyToMany.IntermediateType).TableName;
                    var thisKey = RequireForeignKey(manyToMany.IntermediateType, type).Name;
                    var otherKey = RequireForeignKey(manyToMany.IntermediateType, target).Name;
                    related = connection.Query(targetMap, "SELECT * FROM \"" + targetMap.TableName + "\" WHERE \"" + targetMap.RequirePrimaryKey().Name
                                               + "\" IN (SELECT \"" + otherKey + "\" FROM \"" + intermediate + "\" WHERE \"" + thisKey + "\" = ?)",
                                               new[] { key });
                }
                else if (relation.Value is OneToManyAttribute || ForeignKey(type, target) == null)
                {
                    related = connection.Query(targetMap, "SELECT * FROM \"" + targetMap.TableName + "\" WHERE \""
                                               + RequireForeignKey(target, type).Name + "\" = ?", new[] { key });
                }
                else
                {
                    var one = connection.Find(target, ForeignKey(type, target).GetValue(item));
                    related = one == null ? new List<object>() : new List<object> { one };
                }
                property.SetValue(item, relation.Value is ManyToManyAttribute || relation.Value is OneToManyAttribute
                    ? ToList(target, related)
                    : related.FirstOrDefault());
                if (recursive && relation.Value.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                {
                    foreach (var child in related.Where(r => !visited.Contains(target.FullName + ":" + KeyOf(r))))
                    {
                        Load(connection, child, true, visited);
                    }
                }
            }
        }

        public static int Write(SQLiteConnection connection, object item, bool insert, bool replace)
        {
            connection.RunInTransaction(() =>
            {
                var type = item.GetType();
                var relations = RelationsOf(type).ToList();
                foreach (var relation in relations.Where(r => r.Value is ManyToOneAttribute || r.Value is OneToOneAttribute))
                {
                    var foreignKey = ForeignKey(type, relation.Key.PropertyType);
                    var child = relation.Key.GetValue(item);
                    if (foreignKey == null || child == null)
                    {
                        continue;
                    }
                    if (insert && relation.Value.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert))
                    {
                        Save(connection, child);
                    }
                    foreignKey.SetValue(item, ConvertKey(KeyOf(child), foreignKey.PropertyType));
                }
                if (!insert)
                {
                    connection.Update(item);
                }
                else if (replace)
                {
                    connection.InsertOrReplace(item);
                }
                else
                {
                    connection.Insert(item);
                }
                var key = KeyOf(item);
                foreach (var relation in relations.Where(r => r.Value is ManyToManyAttribute || r.Value is OneToManyAttribute))
                {
                    var children = relation.Key.GetValue(item) as IEnumerable;
                    if (children == null)
                    {
                        continue;
                    }
                    var target = ElementType(relation.Key.PropertyType);
                    if (relation.Value is ManyToManyAttribute manyToMany)
                    {
                        var intermediate = TableMapping.Get(manyToMany.IntermediateType).TableName;
                        var thisKey = RequireForeignKey(manyToMany.IntermediateType, type).Name;
                        var otherKey = RequireForeignKey(manyToMany.IntermediateType, target).Name;
                        connection.Execute("DELETE FROM \"" + intermediate + "\" WHERE \"" + thisKey + "\" = ?", key);
                        foreach (var child in children)
                        {
                            if (IsDefault(KeyOf(child)))
                            {
                                connection.Insert(child);
                            }
                            connection.Execute("INSERT INTO \"" + intermediate + "\" (\"" + thisKey + "\", \"" + otherKey + "\") VALUES (?, ?)",
                                               key, KeyOf(child));
                        }
                    }
                    else
                    {
                        // Only the rows of children now in the list get this key. The library also
                        // sets the foreign key to NULL on rows that still point here but are no
                        // longer in the list; this stub never does that.
                        var inverse = RequireForeignKey(target, type);
                        var targetMap = TableMapping.Get(target);
                        foreach (var child in children)
                        {
                            inverse.SetValue(child, ConvertKey(key, inverse.PropertyType));
                            if (!IsDefault(KeyOf(child)))
                            {
                                connection.Execute("UPDATE \"" + targetMap.TableName + "\" SET \"" + inverse.Name + "\" = ? WHERE \""
                                                   + targetMap.RequirePrimaryKey().Name + "\" = ?", key, KeyOf(child));
                            }
                            else if (insert && relation.Value.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert))
                            {
                                connection.Insert(child);
                            }
                        }
                    }
                }
            });
            return 0;
        }

        private static void Save(SQLiteConnection connection, object child)
        {
            if (IsDefault(KeyOf(child)))
            {
                connection.Insert(child);
            }
            else
            {
                connection.InsertOrReplace(child);
            }
        }

        private static IEnumerable<KeyValuePair<PropertyInfo, RelationshipAttribute>> RelationsOf(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new KeyValuePair<PropertyInfo, RelationshipAttribute>(p, p.GetCustomAttribute<RelationshipAttribute>(true)))
                .Where(r => r.Value != null);
        }

        /// <summary>
        /// The [ForeignKey(typeof(target))] property of owner, or null.
        /// </summary>
        private static PropertyInfo ForeignKey(Type owner, Type target)
        {
            return owner.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType == target);
        }

        private static PropertyInfo RequireForeignKey(Type owner, Type target)
        {
            var foreignKey = ForeignKey(owner, target);
            if (foreignKey == null)
            {
                throw new NotSupportedException(owner.Name + " has no [ForeignKey(typeof(" + target.Name + "))] property.");
            }
            return foreignKey;
        }

        private static Type ElementType(Type type)
        {
            return type.IsGenericType ? type.GetGenericArguments()[0] : type;
        }

        private static IList ToList(Type elementType, List<object> items)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }

        private static object KeyOf(object item)
        {
            return TableMapping.Get(item.GetType()).RequirePrimaryKey().GetValue(item);
        }

        private static object ConvertKey(object key, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (key == null)
            {
                return null;
            }
            return underlying.IsEnum
                ? Enum.ToObject(underlying, Convert.ToInt64(key, CultureInfo.InvariantCulture))
                : Convert.ChangeType(key, underlying, CultureInfo.InvariantCulture);
        }

        private static bool IsDefault(object value)
        {
            return value == null || value.Equals(Activator.CreateInstance(value.GetType()));
        }
    }
}
