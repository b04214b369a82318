/*
 * The nodes of the graph. A node's ParentNodes lists the owner of every reference that points at
 * it (null for a reference that no node owns, such as a panel's).
 */
using System.Collections.Generic;

namespace LanroRen
{
	public enum hkClassEnum { Modifier, Generator }

	public interface hkIModifierCLI { }

	public interface hkIGeneratorCLI { }

	public class hkParentNodes : List<hkBaseNode>
	{
		public readonly hkBaseNode Node;
		public hkParentNodes( hkBaseNode node ) { Node = node; }
	}

	public class hkBaseNode
	{
		public string Name;
		public readonly hkParentNodes ParentNodes;

		public hkBaseNode( string name ) { Name = name; ParentNodes = new hkParentNodes( this ); }

		public hkClassEnum Category { get { return this is hkIModifierCLI ? hkClassEnum.Modifier : hkClassEnum.Generator; } }

		public override string ToString() { return Name; }
	}

	public class hkCustomModifier : hkBaseNode, hkIModifierCLI
	{
		public hkCustomModifier( string name ) : base( name ) { }
	}

	public class hkClip : hkBaseNode, hkIGeneratorCLI
	{
		public hkClip( string name ) : base( name ) { }
	}

	public class hkModifierGenerator : hkBaseNode, hkIGeneratorCLI
	{
		public readonly hkIRefBase ChildModifier, ChildNode;

		public hkModifierGenerator( string name ) : base( name )
		{
			ChildModifier = new hkRef( this );
			ChildNode = new hkRef( this );
		}
	}
}
