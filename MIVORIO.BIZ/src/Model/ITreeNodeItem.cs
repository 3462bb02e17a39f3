/*
 * Mutable tree node with a value, a nullable parent link, a label and two nullable image indices.
 * Decorator takes an ITreeNodeDecorator and returns an ITreeNodeItem, so calls can be chained.
 */
namespace MIVORIO.BIZ.Model {
	public interface ITreeNodeItem {
		int? Id { get; set; }
		object Value { get; set; }

		int? ParentId { get; set; }

		string Label { get; set; }
		int? ImageIndex { get; set; }
		int? StateImageIndex { get; set; }
		ITreeNodeItem Decorator(ITreeNodeDecorator decorator);
	}
}
