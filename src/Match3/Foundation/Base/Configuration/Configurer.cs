/*
 * Lets a class set up entities of one type through ConfigurationManager.
 */
namespace Match3.Foundation.Base.Configuration
{
    public interface Configurer<T>
    {
        void Configure(T entity);
    }
}
