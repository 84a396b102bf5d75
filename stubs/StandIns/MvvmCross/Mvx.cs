// Stand-in for MvvmCross 5's IoC container (MvvmCross.Platform.Mvx), which no registry serves.
// Singletons, lazy singletons and per-resolve types, with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform
{
    /// <summary>
    /// The static IoC container the app resolves its services from.
    /// </summary>
    public static class Mvx
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public static TService Resolve<TService>() where TService : class
        {
            return (TService)Resolve(typeof(TService));
        }

        public static object Resolve(Type serviceType)
        {
            Func<object> resolver;
            lock (_lock)
            {
                _resolvers.TryGetValue(serviceType, out resolver);
            }

            if (resolver != null)
            {
                return resolver();
            }

            // This stub throws InvalidOperationException for an unregistered type, whereas
            // MvvmCross throws its own MvxIoCResolveException there.
            throw new InvalidOperationException("Failed to resolve type " + serviceType.FullName);
        }

        public static void RegisterSingleton<TInterface>(TInterface service) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), service);
        }

        public static void RegisterSingleton(Type serviceType, object service)
        {
            Register(serviceType, () => service);
        }

        public static void RegisterSingleton<TInterface>(Func<TInterface> serviceConstructor) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), new Lazy<object>(serviceConstructor));
        }

        public static void RegisterSingleton(Type serviceType, Lazy<object> lazy)
        {
            Register(serviceType, () => lazy.Value);
        }

        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            Register(typeof(TInterface), () => IocConstruct(typeof(TType)));
        }

        /// <summary>
        /// Creates a type through its public constructor with the most parameters that can all be
        /// resolved.
        /// </summary>
        public static object IocConstruct(Type type)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => IsRegistered(p.ParameterType) || p.HasDefaultValue))
                {
                    var args = parameters.Select(p => IsRegistered(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                    return constructor.Invoke(args);
                }
            }

            throw new InvalidOperationException("Failed to construct type " + type.FullName + ": a constructor parameter cannot be resolved");
        }

        /// <summary>
        /// Forgets every registration (a new app start in the same process).
        /// </summary>
        public static void ClearAll()
        {
            lock (_lock)
            {
                _resolvers.Clear();
            }
        }

        private static bool IsRegistered(Type serviceType)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(serviceType);
            }
        }

        private static void Register(Type serviceType, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[serviceType] = resolver;
            }
        }
    }
}

namespace MvvmCross.Platform.IoC
{
    /// <summary>
    /// The service types a creatable class implements, paired with the class.
    /// </summary>
    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; private set; }
        public Type ImplementationType { get; private set; }
    }

    /// <summary>
    /// The convention-based registration helpers of MvvmCross.
    /// </summary>
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            return assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters)
                .Where(t => t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>
        /// One instance per class, made on first resolve and shared by all its interfaces.
        /// </summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var implementationType = pair.ImplementationType;
                var lazy = new Lazy<object>(() => Mvx.IocConstruct(implementationType));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.RegisterSingleton(serviceType, lazy);
                }
            }
        }
    }
}
