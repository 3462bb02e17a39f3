/*
 * Handles a node with arguments; both type parameters are contravariant.
 */
namespace MIVORIO.BIZ.Model
{
    public interface IActionHandler<in T, in TA>
    {
        void Handle(T node, TA args);
    }
}
