// Stand-in for ExpressMapper 1.9 (namespace ExpressMapper), which no registry serves.
// The interfaces a mapping registration and a custom mapper are written against.
using System;
using System.Linq.Expressions;

namespace ExpressMapper
{
    /// <summary>
    /// Returned by Mapper.Register; refines how single destination members are filled.
    /// </summary>
    public interface IMemberConfiguration<T, TN>
    {
        /// <summary>
        /// Sets the destination member named by dest from the value of src, instead of the
        /// same-named source property. Returns this configuration for chaining.
        /// </summary>
        IMemberConfiguration<T, TN> Member<TMember, TNMember>(Expression<Func<TN, TNMember>> dest, Expression<Func<T, TMember>> src);
    }

    /// <summary>
    /// A hand-written mapping from T to TN, registered with Mapper.RegisterCustom.
    /// </summary>
    public interface ICustomTypeMapper<T, TN>
    {
        /// <summary>
        /// Maps context.Source; context.Destination is the object mapped onto, or default(TN)
        /// when the caller asked for a new object. Returns the mapped object.
        /// </summary>
        TN Map(IMappingContext<T, TN> context);
    }

    /// <summary>
    /// What a custom mapper works on: the source and the (settable) destination.
    /// </summary>
    public interface IMappingContext<T, TN>
    {
        T Source { get; }

        TN Destination { get; set; }
    }

    /// <summary>
    /// The context handed to a custom mapper.
    /// </summary>
    internal sealed class MappingContext<T, TN> : IMappingContext<T, TN>
    {
        public MappingContext(T source, TN destination)
        {
            Source = source;
            Destination = destination;
        }

        public T Source { get; private set; }

        public TN Destination { get; set; }
    }
}
