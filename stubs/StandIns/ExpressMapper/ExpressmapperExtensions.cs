// Stand-in for ExpressMapper 1.9 (namespace ExpressMapper.Extensions), which no registry serves.
namespace ExpressMapper.Extensions
{
    /// <summary>
    /// Extension-method entry points to the mapper.
    /// </summary>
    public static class ExpressmapperExtensions
    {
        /// <summary>
        /// Maps source to a new TN (or to what a custom mapper or function returns).
        /// </summary>
        public static TN Map<T, TN>(this T source)
        {
            return MappingEngine.Map(source, default(TN), false);
        }

        /// <summary>
        /// Maps source onto destination and returns the result (normally destination itself).
        /// A null destination behaves like mapping to a new object.
        /// </summary>
        public static TN Map<T, TN>(this T source, TN destination)
        {
            return MappingEngine.Map(source, destination, true);
        }
    }
}
