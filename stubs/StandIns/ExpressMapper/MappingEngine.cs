// Stand-in for ExpressMapper 1.9 (namespace ExpressMapper), which no registry serves.
// The registry and the reflection-based mapping behind Mapper and the Map extensions.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ExpressMapper
{
    /// <summary>
    /// Holds the registrations and maps objects with them.
    /// Dispatch: the registration for (typeof(T), typeof(TN)) first; otherwise one found from the
    /// runtime type of the source (and its base types and interfaces) and the runtime type of the
    /// destination (and its base types down to TN); otherwise the default member copy.
    /// </summary>
    internal static class MappingEngine
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<(Type, Type), MappingRegistration> _registrations = new Dictionary<(Type, Type), MappingRegistration>();
        private static readonly ConcurrentDictionary<(Type, Type), PropertyPair[]> _propertyPairs = new ConcurrentDictionary<(Type, Type), PropertyPair[]>();

        public static void Add(MappingRegistration registration)
        {
            lock (_lock)
            {
                _registrations[(registration.SourceType, registration.DestinationType)] = registration;
            }
        }

        /// <summary>
        /// Compile here only fills the reflected property-pair cache for member registrations and
        /// generates no code, unlike ExpressMapper, which compiles expression trees into mapping
        /// delegates; mapping behaves the same here whether or not Compile ran, because
        /// GetPropertyPairs otherwise builds each pair list on first use.
        /// </summary>
        public static void Compile()
        {
            List<MappingRegistration> registrations;
            lock (_lock)
            {
                registrations = _registrations.Values.ToList();
            }

            foreach (var registration in registrations)
            {
                registration.Compile();
            }
        }

        public static void Reset()
        {
            lock (_lock)
            {
                _registrations.Clear();
            }
        }

        public static TN Map<T, TN>(T source, TN destination, bool hasDestination)
        {
            if (source == null)
            {
                return default(TN);
            }

            object target = hasDestination ? (object)destination : null;
            object result = MapObject(typeof(T), typeof(TN), source, target, new MappingSession());
            return result == null ? default(TN) : (TN)result;
        }

        private static object MapObject(Type sourceType, Type destinationType, object source, object destination, MappingSession session)
        {
            var registration = FindRegistration(sourceType, destinationType, source.GetType(), destination?.GetType());
            if (registration != null)
            {
                return registration.Map(source, destination, session);
            }

            return AutoMap(source.GetType(), destinationType, source, destination, session);
        }

        /// <summary>
        /// The registration used to map a source of runtime type runtimeSource, seen as
        /// sourceType, to destinationType (onto an object of runtimeDestination, if any).
        /// </summary>
        private static MappingRegistration FindRegistration(Type sourceType, Type destinationType, Type runtimeSource, Type runtimeDestination)
        {
            lock (_lock)
            {
                if (_registrations.TryGetValue((sourceType, destinationType), out var exact))
                {
                    return exact;
                }

                if (_registrations.Count == 0)
                {
                    return null;
                }

                var sourceCandidates = TypeAndAncestors(runtimeSource);
                if (!sourceCandidates.Contains(sourceType))
                {
                    sourceCandidates.Add(sourceType);
                }

                if (runtimeDestination != null)
                {
                    var destinationCandidates = TypeAndAncestors(runtimeDestination)
                        .Where(t => destinationType.IsAssignableFrom(t))
                        .ToList();
                    foreach (var source in sourceCandidates)
                    {
                        foreach (var destination in destinationCandidates)
                        {
                            if (_registrations.TryGetValue((source, destination), out var found))
                            {
                                return found;
                            }
                        }
                    }

                    return null;
                }

                foreach (var source in sourceCandidates)
                {
                    if (_registrations.TryGetValue((source, destinationType), out var found))
                    {
                        return found;
                    }

                    // No destination object and no registration to destinationType itself: a
                    // registration to a type derived from it, preferring the source's own type.
                    var derived = _registrations
                        .Where(r => r.Key.Item1 == source && r.Key.Item2 != destinationType && destinationType.IsAssignableFrom(r.Key.Item2))
                        .Select(r => r.Value)
                        .ToList();
                    if (derived.Count == 0)
                    {
                        continue;
                    }

                    var sameType = derived.FirstOrDefault(r => r.DestinationType == runtimeSource);
                    if (sameType != null)
                    {
                        return sameType;
                    }

                    if (derived.Count == 1)
                    {
                        return derived[0];
                    }

                    throw new InvalidOperationException("Mapping " + runtimeSource + " to " + destinationType + " is ambiguous: registered for "
                        + string.Join(", ", derived.Select(r => r.DestinationType.ToString())) + "; pass a destination object.");
                }

                return null;
            }
        }

        /// <summary>
        /// The type, its base types (most derived first) and then its interfaces.
        /// </summary>
        private static List<Type> TypeAndAncestors(Type type)
        {
            var result = new List<Type>();
            for (var current = type; current != null; current = current.BaseType)
            {
                result.Add(current);
            }

            result.AddRange(type.GetInterfaces());
            return result;
        }

        /// <summary>
        /// The mapping for a pair without a registration: a value that fits or converts, or a new
        /// (or the given) destination with the same-named properties copied.
        /// </summary>
        private static object AutoMap(Type sourceType, Type destinationType, object source, object destination, MappingSession session)
        {
            if (destination == null)
            {
                var destinationCore = Nullable.GetUnderlyingType(destinationType) ?? destinationType;
                if (IsSimple(sourceType) || IsSimple(destinationCore))
                {
                    if (destinationCore.IsAssignableFrom(sourceType))
                    {
                        return source;
                    }

                    if (TryConvertScalar(sourceType, destinationCore, source, out object converted))
                    {
                        return converted;
                    }

                    throw new InvalidOperationException("No mapping registered from " + sourceType + " to " + destinationType + ".");
                }

                if (source is IEnumerable && TryMapCollection(source, destinationType, session, out object collection))
                {
                    return collection;
                }

                var creatable = destinationType;
                if ((destinationType.IsAbstract || destinationType.IsInterface) && destinationType.IsAssignableFrom(sourceType))
                {
                    creatable = sourceType;
                }

                destination = CreateInstance(creatable);
            }

            session.Remember(source, destination);
            CopyMembers(sourceType, destination.GetType(), source, destination, null, session);
            return destination;
        }

        /// <summary>
        /// Copies every public readable property of sourceType onto the public writable property
        /// of destinationType with the same name, when its value fits or converts; names in skip
        /// are left alone.
        /// </summary>
        public static void CopyMembers(Type sourceType, Type destinationType, object source, object destination, ICollection<string> skip, MappingSession session)
        {
            foreach (var pair in GetPropertyPairs(sourceType, destinationType))
            {
                if (skip != null && skip.Contains(pair.Destination.Name))
                {
                    continue;
                }

                object value = pair.Source.GetValue(source);
                var destinationProperty = pair.Destination;
                Func<object> readExisting = null;
                if (destinationProperty.GetGetMethod() != null)
                {
                    readExisting = () => destinationProperty.GetValue(destination);
                }

                if (TryMapMember(pair.Source.PropertyType, destinationProperty.PropertyType, value, readExisting, session, out object mapped))
                {
                    destinationProperty.SetValue(destination, mapped);
                }
            }
        }

        /// <summary>
        /// Maps one member value of declared type sourceType to destinationType. Values, strings
        /// and enums are copied or converted; a registered pair is mapped with its registration
        /// (onto the destination's current object when it has one); plain model classes, arrays
        /// and collections are copied deeply, so the result shares no model object with the
        /// source. Returns false when the value cannot go into the destination.
        /// </summary>
        public static bool TryMapMember(Type sourceType, Type destinationType, object value, Func<object> readExisting, MappingSession session, out object result)
        {
            result = null;
            if (value == null)
            {
                return !destinationType.IsValueType || Nullable.GetUnderlyingType(destinationType) != null;
            }

            var valueType = value.GetType();
            var destinationCore = Nullable.GetUnderlyingType(destinationType) ?? destinationType;

            if (IsSimple(valueType) && IsSimple(destinationCore))
            {
                if (destinationCore.IsAssignableFrom(valueType))
                {
                    result = value;
                    return true;
                }

                return TryConvertScalar(valueType, destinationCore, value, out result);
            }

            if (session.TryGetMapped(value, destinationType, out result))
            {
                return true;
            }

            object existing = null;
            if (readExisting != null && !destinationCore.IsValueType)
            {
                existing = readExisting();
                if (ReferenceEquals(existing, value))
                {
                    existing = null;
                }
            }

            var registration = FindRegistration(sourceType, destinationType, valueType, existing?.GetType());
            if (registration != null)
            {
                result = registration.Map(value, existing, session);
                return result == null || destinationType.IsInstanceOfType(result);
            }

            if (value is IEnumerable && !(value is string))
            {
                return TryMapCollection(value, destinationType, session, out result);
            }

            if (destinationType.IsAssignableFrom(valueType))
            {
                if (IsPlainModel(valueType))
                {
                    var target = existing != null && existing.GetType() == valueType ? existing : CreateInstance(valueType);
                    session.Remember(value, target);
                    CopyMembers(valueType, valueType, value, target, null, session);
                    result = target;
                    return true;
                }

                result = value;
                return true;
            }

            if (IsPlainModel(destinationCore) && !IsSimple(valueType))
            {
                var target = existing != null && destinationCore.IsInstanceOfType(existing) ? existing : CreateInstance(destinationCore);
                session.Remember(value, target);
                CopyMembers(valueType, target.GetType(), value, target, null, session);
                result = target;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A new array, list or collection of destinationType holding the mapped items of source.
        /// </summary>
        private static bool TryMapCollection(object source, Type destinationType, MappingSession session, out object result)
        {
            result = null;
            var destinationItemType = GetItemType(destinationType);
            if (destinationItemType == null)
            {
                return false;
            }

            var sourceItemType = GetItemType(source.GetType()) ?? typeof(object);
            var items = new List<object>();
            foreach (var item in (IEnumerable)source)
            {
                if (!TryMapMember(sourceItemType, destinationItemType, item, null, session, out object mappedItem))
                {
                    return false;
                }

                items.Add(mappedItem);
            }

            if (destinationType.IsArray)
            {
                var array = Array.CreateInstance(destinationItemType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }

                result = array;
                return true;
            }

            Type collectionType;
            if (destinationType.IsInterface || destinationType.IsAbstract)
            {
                collectionType = typeof(List<>).MakeGenericType(destinationItemType);
                if (!destinationType.IsAssignableFrom(collectionType))
                {
                    return false;
                }
            }
            else
            {
                collectionType = destinationType;
            }

            var collection = CreateInstance(collectionType);
            var addMethod = collectionType.GetMethod("Add", new[] { destinationItemType });
            if (addMethod == null)
            {
                return false;
            }

            foreach (var item in items)
            {
                addMethod.Invoke(collection, new[] { item });
            }

            result = collection;
            return true;
        }

        private static Type GetItemType(Type collectionType)
        {
            if (collectionType == typeof(string))
            {
                return null;
            }

            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }

            if (collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                return collectionType.GetGenericArguments()[0];
            }

            var enumerable = collectionType.GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        /// <summary>
        /// Enum and numeric values converted to an enum or numeric type.
        /// </summary>
        private static bool TryConvertScalar(Type sourceType, Type destinationCore, object value, out object result)
        {
            result = null;
            bool sourceIsNumber = sourceType.IsEnum || IsNumeric(sourceType);
            if (!sourceIsNumber)
            {
                return false;
            }

            if (destinationCore.IsEnum)
            {
                var underlying = Enum.GetUnderlyingType(sourceType.IsEnum ? sourceType : destinationCore);
                bool unsigned = underlying == typeof(byte) || underlying == typeof(ushort) || underlying == typeof(uint) || underlying == typeof(ulong);
                if (sourceType.IsEnum)
                {
                    result = unsigned
                        ? Enum.ToObject(destinationCore, Convert.ToUInt64(value, CultureInfo.InvariantCulture))
                        : Enum.ToObject(destinationCore, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    result = Enum.ToObject(destinationCore, Convert.ChangeType(value, Enum.GetUnderlyingType(destinationCore), CultureInfo.InvariantCulture));
                }

                return true;
            }

            if (IsNumeric(destinationCore))
            {
                result = Convert.ChangeType(value, destinationCore, CultureInfo.InvariantCulture);
                return true;
            }

            return false;
        }

        private static bool IsNumeric(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return !type.IsEnum;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Values copied as they are: value types and strings.
        /// </summary>
        private static bool IsSimple(Type type)
        {
            return type.IsValueType || type == typeof(string);
        }

        /// <summary>
        /// A class of the app's own (not the framework's) that can be created and copied
        /// property by property.
        /// </summary>
        private static bool IsPlainModel(Type type)
        {
            if (!type.IsClass || type.IsAbstract || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type))
            {
                return false;
            }

            if (type.Assembly == typeof(object).Assembly)
            {
                return false;
            }

            var ns = type.Namespace ?? string.Empty;
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) || ns.StartsWith("Microsoft.", StringComparison.Ordinal))
            {
                return false;
            }

            return type.GetConstructor(Type.EmptyTypes) != null;
        }

        public static object CreateInstance(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InvalidOperationException("Cannot create an instance of " + type + " to map to; register a mapping or pass a destination.");
            }

            if (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null)
            {
                throw new InvalidOperationException(type + " has no public parameterless constructor to map to; register a custom mapping or pass a destination.");
            }

            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Matching public properties of the pair: readable on the source, writable on the
        /// destination, same name (the most derived one when a property is hidden).
        /// </summary>
        public static PropertyPair[] GetPropertyPairs(Type sourceType, Type destinationType)
        {
            return _propertyPairs.GetOrAdd((sourceType, destinationType), key =>
            {
                var sourceProperties = PublicProperties(key.Item1, p => p.GetGetMethod() != null);
                return PublicProperties(key.Item2, p => p.GetSetMethod() != null)
                    .Where(d => sourceProperties.ContainsKey(d.Key))
                    .Select(d => new PropertyPair(sourceProperties[d.Key], d.Value))
                    .ToArray();
            });
        }

        private static Dictionary<string, PropertyInfo> PublicProperties(Type type, Func<PropertyInfo, bool> accessible)
        {
            var result = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
            var properties = type.IsInterface
                ? new[] { type }.Concat(type.GetInterfaces()).SelectMany(i => i.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                : type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var property in properties)
            {
                if (property.GetIndexParameters().Length > 0 || !accessible(property))
                {
                    continue;
                }

                if (!result.TryGetValue(property.Name, out var known) || Depth(property.DeclaringType) > Depth(known.DeclaringType))
                {
                    result[property.Name] = property;
                }
            }

            return result;
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (var current = type; current != null; current = current.BaseType)
            {
                depth++;
            }

            return depth;
        }
    }

    /// <summary>
    /// A source property and the destination property it is copied to.
    /// </summary>
    internal sealed class PropertyPair
    {
        public PropertyPair(PropertyInfo source, PropertyInfo destination)
        {
            Source = source;
            Destination = destination;
        }

        public PropertyInfo Source { get; private set; }

        public PropertyInfo Destination { get; private set; }
    }

    /// <summary>
    /// The objects already mapped during one top-level Map call, so shared and circular
    /// references are mapped once.
    /// </summary>
    internal sealed class MappingSession
    {
        private readonly Dictionary<object, List<object>> _mapped = new Dictionary<object, List<object>>(ReferenceEqualityComparer.Instance);

        public void Remember(object source, object destination)
        {
            if (source == null || destination == null || source.GetType().IsValueType)
            {
                return;
            }

            if (!_mapped.TryGetValue(source, out var targets))
            {
                targets = new List<object>();
                _mapped[source] = targets;
            }

            targets.Add(destination);
        }

        public bool TryGetMapped(object source, Type destinationType, out object destination)
        {
            destination = null;
            if (!_mapped.TryGetValue(source, out var targets))
            {
                return false;
            }

            destination = targets.FirstOrDefault(t => destinationType.IsInstanceOfType(t));
            return destination != null;
        }
    }
}
