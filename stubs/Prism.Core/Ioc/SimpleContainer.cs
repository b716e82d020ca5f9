// Stand-in for the DryIoc container behind Prism.DryIoc, written from the program's calls: singletons, transients, constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Prism.Ioc
{
    /// <summary>
    /// A small container. A registered type is answered by its registration (one instance or a new
    /// one each time); an unregistered concrete class is made anew each time. Objects are built
    /// through their public constructor with the most parameters, each parameter resolved in turn.
    /// The container answers IContainerProvider with itself.
    /// </summary>
    public class SimpleContainer : IContainerProvider, IContainerRegistry
    {
        private sealed class Registration
        {
            public Type ImplementationType;
            public bool IsSingleton;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();

        public SimpleContainer()
        {
            RegisterInstance<IContainerProvider>(this);
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            return Add(typeof(TFrom), new Registration { ImplementationType = typeof(TTo), IsSingleton = true });
        }

        public IContainerRegistry RegisterSingleton<T>()
        {
            return Add(typeof(T), new Registration { ImplementationType = typeof(T), IsSingleton = true });
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            return Add(typeof(T), new Registration { ImplementationType = instance?.GetType() ?? typeof(T), IsSingleton = true, Instance = instance });
        }

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            return Add(typeof(TFrom), new Registration { ImplementationType = typeof(TTo) });
        }

        /// <summary>
        /// Returns the instance for the type: the registered singleton (made on first use), a new
        /// instance of the registered class, or a new instance of the type itself if it is a
        /// concrete class that is not registered.
        /// </summary>
        public object Resolve(Type type)
        {
            ArgumentNullException.ThrowIfNull(type);
            if (!registrations.TryGetValue(type, out var registration))
            {
                return Create(type);
            }
            if (!registration.IsSingleton)
            {
                return Create(registration.ImplementationType);
            }
            if (registration.Instance == null)
            {
                registration.Instance = Create(registration.ImplementationType);
            }
            return registration.Instance;
        }

        private IContainerRegistry Add(Type type, Registration registration)
        {
            registrations[type] = registration;
            return this;
        }

        private object Create(Type type)
        {
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || type.IsValueType || type == typeof(string) || typeof(Delegate).IsAssignableFrom(type))
            {
                throw new InvalidOperationException($"No registration for {type.FullName}, and it cannot be constructed.");
            }
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException($"{type.FullName} has no public constructor.");
            }
            var arguments = constructor.GetParameters()
                .Select(p => Resolve(p.ParameterType))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // Let the constructor's own exception through, as a plain `new` would.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
