/*
 * Generic property change delegates whose event args carry a value typed T.
 */
namespace cyroRel.API
{
    public delegate void PropertyChangedEventHandler<T>(object sender, PropertyChangedEventArgs<T> e);
    public delegate void PropertyChangingEventHandler<T>(object sender, PropertyChangingEventArgs<T> e);
}
