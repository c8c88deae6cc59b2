using System.Windows.Forms;

namespace Ixvetra
{
	/// <summary>
	/// Tree node showing a complex; its children are loaded on first expand.
	/// </summary>
	public class ComplexTreeNode: TreeNode
	{
		/// <summary>
		/// The complex shown, null while a new node waits for its label edit.
		/// </summary>
		public OrgComplex Complex { get; private set; }

		/// <summary>
		/// Whether the children are loaded.
		/// </summary>
		public bool ChildrenLoaded { get; private set; }

		public ComplexTreeNode()
		{
		}

		public ComplexTreeNode(OrgComplex complex, OrgArrow arrow)
		{
			SetComplex(complex, arrow);
		}

		/// <summary>
		/// Binds the node to the complex; a placeholder child lets it expand if the arrow reaches
		/// anything from it.
		/// </summary>
		public void SetComplex(OrgComplex complex, OrgArrow arrow)
		{
			Complex= complex;
			Text= complex.Name;
			if( Mediator.Model.FindComplexes(new OrgStub(complex, arrow), null, 1).Count > 0 )
				Nodes.Add(new ChildrenTreeNode());
		}

		/// <summary>
		/// Drops the placeholder and adds a node for each complex the arrow reaches that has none
		/// yet; nodes already there stay.
		/// </summary>
		public void UpdateChildren(OrgArrow arrow)
		{
			if( Nodes.Count > 0 && Nodes[0] is ChildrenTreeNode )
				Nodes.RemoveAt(0);
			foreach( OrgComplex complex in Mediator.Model.FindComplexes(new OrgStub(Complex, arrow), null, OrgFields.All) )
				if( !Find(complex) )
					Nodes.Add(new ComplexTreeNode(complex, arrow));
			ChildrenLoaded= true;
		}

		bool Find(OrgComplex complex)
		{
			foreach( TreeNode node in Nodes )
				if( node is ComplexTreeNode && ((ComplexTreeNode)node).Complex == complex )
					return true;
			return false;
		}

		/// <summary>
		/// Moves the node among its siblings by offset and keeps it selected.
		/// </summary>
		public void Move(int offset)
		{
			TreeView view= TreeView;
			TreeNodeCollection nodes= Parent != null ? Parent.Nodes : view.Nodes;
			int index= Index + offset;
			Remove();
			nodes.Insert(index, this);
			view.SelectedNode= this;
		}
	}
}
