// Stand-in for Prism.Ioc's container abstractions (IContainerProvider, IContainerRegistry), written from the program's calls.
using System;

namespace Prism.Ioc
{
    /// <summary>
    /// Hands out instances of registered (or concrete) types.
    /// </summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    /// <summary>
    /// Records which type or instance answers for a type.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>
        /// TFrom is answered by one TTo, made on first use.
        /// </summary>
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// T is answered by one T, made on first use.
        /// </summary>
        IContainerRegistry RegisterSingleton<T>();

        /// <summary>
        /// T is answered by the given instance.
        /// </summary>
        IContainerRegistry RegisterInstance<T>(T instance);

        /// <summary>
        /// TFrom is answered by a new TTo each time.
        /// </summary>
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;
    }

    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }
    }
}
