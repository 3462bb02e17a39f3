/*
 * Declares one operation applied to a control; contravariant T lets decorators for base types
 * serve derived controls.
 */
namespace CommonsUI.Decorators
{
    public interface IDecorator<in T>
    {
        void Decorate(T ctrl);
    }
}
