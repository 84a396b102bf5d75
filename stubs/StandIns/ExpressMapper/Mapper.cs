// Stand-in for ExpressMapper 1.9 (namespace ExpressMapper), which no registry serves.
// The static registration and mapping entry point, and the three kinds of registration.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace ExpressMapper
{
    /// <summary>
    /// Registers mappings between pairs of types and maps objects with them.
    /// Registering a pair again replaces the earlier registration.
    /// </summary>
    public static class Mapper
    {
        /// <summary>
        /// Registers a member-by-member mapping: same-named public properties are copied
        /// (assignable types, enum/numeric conversions, nested and collection members mapped).
        /// </summary>
        public static IMemberConfiguration<T, TN> Register<T, TN>()
        {
            var registration = new MemberMappingRegistration<T, TN>();
            MappingEngine.Add(registration);
            return registration;
        }

        /// <summary>
        /// Registers a custom mapper; one TMapper is created now with its parameterless constructor.
        /// </summary>
        public static void RegisterCustom<T, TN, TMapper>() where TMapper : ICustomTypeMapper<T, TN>
        {
            var mapper = (TMapper)Activator.CreateInstance(typeof(TMapper));
            MappingEngine.Add(new CustomMapperRegistration<T, TN>(mapper));
        }

        /// <summary>
        /// Registers a function that makes the destination from the source.
        /// </summary>
        public static void RegisterCustom<T, TN>(Func<T, TN> mapFunc)
        {
            if (mapFunc == null)
            {
                throw new ArgumentNullException(nameof(mapFunc));
            }

            MappingEngine.Add(new FunctionRegistration<T, TN>(mapFunc));
        }

        /// <summary>
        /// Prepares every registration made so far (property lookups are built once here).
        /// </summary>
        public static void Compile()
        {
            MappingEngine.Compile();
        }

        /// <summary>
        /// Forgets every registration.
        /// </summary>
        public static void Reset()
        {
            MappingEngine.Reset();
        }

        /// <summary>
        /// Maps src to a new TN; a null src gives default(TN).
        /// </summary>
        public static TN Map<T, TN>(T src)
        {
            return MappingEngine.Map(src, default(TN), false);
        }
    }

    /// <summary>
    /// One registered mapping from SourceType to DestinationType.
    /// </summary>
    internal abstract class MappingRegistration
    {
        protected MappingRegistration(Type sourceType, Type destinationType)
        {
            SourceType = sourceType;
            DestinationType = destinationType;
        }

        public Type SourceType { get; private set; }

        public Type DestinationType { get; private set; }

        /// <summary>
        /// Maps source (never null) onto destination, or to a new object when destination is null.
        /// </summary>
        public abstract object Map(object source, object destination, MappingSession session);

        public virtual void Compile()
        {
        }
    }

    /// <summary>
    /// Mapper.Register: same-named properties, then the Member rules.
    /// </summary>
    internal sealed class MemberMappingRegistration<T, TN> : MappingRegistration, IMemberConfiguration<T, TN>
    {
        private readonly object _lock = new object();
        private readonly List<Action<T, TN, MappingSession>> _memberRules = new List<Action<T, TN, MappingSession>>();
        private readonly HashSet<string> _overriddenMembers = new HashSet<string>(StringComparer.Ordinal);

        public MemberMappingRegistration()
            : base(typeof(T), typeof(TN))
        {
        }

        public IMemberConfiguration<T, TN> Member<TMember, TNMember>(Expression<Func<TN, TNMember>> dest, Expression<Func<T, TMember>> src)
        {
            if (dest == null)
            {
                throw new ArgumentNullException(nameof(dest));
            }

            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }

            var memberPath = GetMemberPath(dest);
            var getter = src.Compile();

            lock (_lock)
            {
                if (memberPath.Count == 1)
                {
                    _overriddenMembers.Add(memberPath[0].Name);
                }

                _memberRules.Add((source, destination, session) =>
                {
                    object value = getter(source);
                    SetMember(destination, memberPath, typeof(TMember), typeof(TNMember), value, session);
                });
            }

            return this;
        }

        public override object Map(object source, object destination, MappingSession session)
        {
            TN target = destination != null ? (TN)destination : (TN)MappingEngine.CreateInstance(typeof(TN));
            session.Remember(source, target);

            List<Action<T, TN, MappingSession>> rules;
            HashSet<string> overridden;
            lock (_lock)
            {
                rules = new List<Action<T, TN, MappingSession>>(_memberRules);
                overridden = new HashSet<string>(_overriddenMembers, StringComparer.Ordinal);
            }

            MappingEngine.CopyMembers(typeof(T), typeof(TN), source, target, overridden, session);

            foreach (var rule in rules)
            {
                rule((T)source, target, session);
            }

            return target;
        }

        public override void Compile()
        {
            MappingEngine.GetPropertyPairs(typeof(T), typeof(TN));
        }

        /// <summary>
        /// dest => dest.A or dest => dest.A.B: the members from the parameter outwards.
        /// </summary>
        private static List<MemberInfo> GetMemberPath<TNMember>(Expression<Func<TN, TNMember>> dest)
        {
            var path = new List<MemberInfo>();
            Expression body = dest.Body;
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            while (body is MemberExpression member)
            {
                if (!(member.Member is PropertyInfo) && !(member.Member is FieldInfo))
                {
                    break;
                }

                path.Insert(0, member.Member);
                body = member.Expression;
            }

            if (path.Count == 0 || !(body is ParameterExpression))
            {
                throw new ArgumentException("The destination of Member must be a property or field of the destination, e.g. dest => dest.Name; got " + dest, nameof(dest));
            }

            var last = path[path.Count - 1];
            if (last is PropertyInfo property && property.GetSetMethod(true) == null)
            {
                throw new ArgumentException("The destination member " + property.Name + " of " + typeof(TN) + " has no setter.", nameof(dest));
            }

            return path;
        }

        private static void SetMember(TN destination, List<MemberInfo> memberPath, Type sourceType, Type destinationType, object value, MappingSession session)
        {
            object target = destination;
            for (int i = 0; i < memberPath.Count - 1; i++)
            {
                target = GetValue(memberPath[i], target);
                if (target == null)
                {
                    throw new NullReferenceException("Member " + memberPath[i].Name + " of the destination is null.");
                }
            }

            var last = memberPath[memberPath.Count - 1];
            Func<object> readExisting = () => GetValue(last, target);
            if (!MappingEngine.TryMapMember(sourceType, destinationType, value, readExisting, session, out object mapped))
            {
                throw new InvalidOperationException("Cannot map a value of " + sourceType + " to member " + last.Name + " of " + destinationType + ".");
            }

            if (last is PropertyInfo property)
            {
                property.SetValue(target, mapped);
            }
            else
            {
                ((FieldInfo)last).SetValue(target, mapped);
            }
        }

        private static object GetValue(MemberInfo member, object target)
        {
            if (member is PropertyInfo property)
            {
                return property.GetValue(target);
            }

            return ((FieldInfo)member).GetValue(target);
        }
    }

    /// <summary>
    /// Mapper.RegisterCustom with an ICustomTypeMapper.
    /// </summary>
    internal sealed class CustomMapperRegistration<T, TN> : MappingRegistration
    {
        private readonly ICustomTypeMapper<T, TN> _mapper;

        public CustomMapperRegistration(ICustomTypeMapper<T, TN> mapper)
            : base(typeof(T), typeof(TN))
        {
            _mapper = mapper;
        }

        public override object Map(object source, object destination, MappingSession session)
        {
            TN target = destination != null ? (TN)destination : default(TN);
            var context = new MappingContext<T, TN>((T)source, target);
            return _mapper.Map(context);
        }
    }

    /// <summary>
    /// Mapper.RegisterCustom with a function; onto a given destination, the function's result
    /// is copied property by property.
    /// </summary>
    internal sealed class FunctionRegistration<T, TN> : MappingRegistration
    {
        private readonly Func<T, TN> _mapFunc;

        public FunctionRegistration(Func<T, TN> mapFunc)
            : base(typeof(T), typeof(TN))
        {
            _mapFunc = mapFunc;
        }

        public override object Map(object source, object destination, MappingSession session)
        {
            object result = _mapFunc((T)source);
            if (destination == null || result == null || ReferenceEquals(result, destination) || typeof(TN).IsValueType)
            {
                return result;
            }

            MappingEngine.CopyMembers(result.GetType(), destination.GetType(), result, destination, null, session);
            return destination;
        }
    }
}
