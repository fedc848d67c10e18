// Stand-in for C1.Web.Mvc.Fluent's BaseBuilder: the base of the fluent builders, holding the object they configure.
namespace C1.Web.Mvc.Fluent
{
    /// <summary>
    /// The base of the fluent builders: it configures one object.
    /// </summary>
    /// <typeparam name="TObject">The type of the object.</typeparam>
    /// <typeparam name="TBuilder">The type of the builder.</typeparam>
    public abstract class BaseBuilder<TObject, TBuilder> where TBuilder : BaseBuilder<TObject, TBuilder>
    {
        /// <summary>
        /// Creates the builder of the object.
        /// </summary>
        protected BaseBuilder(TObject obj)
        {
            Object = obj;
        }

        /// <summary>
        /// Gets the object that the builder configures.
        /// </summary>
        public TObject Object { get; private set; }
    }
}
