/*
 * Applies changes to the ITreeNodeItem it receives and returns nothing.
 */
namespace MIVORIO.BIZ.Model
{
	public interface ITreeNodeDecorator
	{
		void Decorate(ITreeNodeItem nodeItem);
	}
}
