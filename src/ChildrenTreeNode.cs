/*
 * A tree node whose text marks its children as not loaded.
 */
using System.Windows.Forms;

namespace Ixvetra
{
	public class ChildrenTreeNode: TreeNode
	{
		public ChildrenTreeNode()
		{
			Text= "<not loaded>";
		}
	}
}
