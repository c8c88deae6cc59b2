/*
 * A tree of named nodes for a parse result: each AstTerminal holds a string value and each
 * AstNonTerminal holds an ordered child list that AddTerminal and AddNonTerminal append to.
 * Lookups by name scan only the direct children. Print walks the tree depth first and writes one
 * line per node, indented two spaces per level. For example, "expr" holding terminal "num" with
 * value "5" prints "expr" and then "  num: <5>".
 */
using System.Collections.Generic;
using System.IO;

namespace Ixvetra
{
	public abstract class AstNode
	{
		public string Name
		{
			get;
			set;
		}
		
		public AstNode(string name)
		{
			Name= name;
		}
		
		/// <summary>
		/// Starts at level 0, so the root line has no indentation and each child line gets one more
		/// "  " than its parent.
		/// </summary>
		public string Print()
		{
			StringWriter wr= new StringWriter();
			Print(wr, 0);
			return wr.ToString();
		}
		
		/// <summary>
		/// Writes this node's ToString on a line after the level's indentation; non-terminals
		/// override this to go on into their children.
		/// </summary>
		public virtual void Print(StringWriter wr, int level)
		{
			for( int i= 0; i < level; i++ )
				wr.Write("  ");
			wr.WriteLine(ToString());
		}
	}
	
	public class AstTerminal: AstNode
	{
		public string Value
		{
			get
			{
				return value;
			}
		}
		
		string value;
		
		public AstTerminal(string name, string value): base(name)
		{
			this.value= value;
		}
		
		public override string ToString()
		{
			return Name+": "+"<"+value+">";
		}
	}
	
	public class AstNonTerminal: AstNode
	{
		public List<AstNode> Nodes
		{
			get
			{
				return nodes;
			}
		}
		
		List<AstNode> nodes= new List<AstNode>();
		
		public AstNonTerminal(string name): base(name)
		{
		}
		
		public AstTerminal AddTerminal(string name, string value)
		{
			AstTerminal node= new AstTerminal(name, value);
			Nodes.Add(node);
			return node;
		}
		
		public AstNonTerminal AddNonTerminal(string name)
		{
			AstNonTerminal node= new AstNonTerminal(name);
			Nodes.Add(node);
			return node;
		}
		
		public string FindValue(string name)
		{
			// Only terminals with exactly this name match, and with duplicate names the first
			// added wins; null comes back when nothing matches.
			AstTerminal node= (AstTerminal)nodes.Find(delegate(AstNode i) { return i is AstTerminal && i.Name == name; });
			return node == null ? null : node.Value;
		}
		
		public AstNonTerminal FindNonTerminal(string name)
		{
			return (AstNonTerminal)nodes.Find(delegate(AstNode i) { return i is AstNonTerminal && i.Name == name; });
		}
		
		public override string ToString()
		{
			return Name;
		}
		
		/// <summary>
		/// Children print in the order they were added, each one level deeper than this node.
		/// </summary>
		public override void Print(StringWriter wr, int level)
		{
			base.Print(wr, level);
			foreach( AstNode i in nodes )
				i.Print(wr, level + 1);
		}
	}
}
