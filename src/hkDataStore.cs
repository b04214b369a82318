/*
 * The store of nodes: the bag holds the live ones and the old bag the deleted ones. It also holds
 * the selection, and filters the node names that are dragged onto drop targets.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace LanroRen
{
	public static class hkDataStore
	{
		public static readonly BindingList<hkBaseNode> Bag = new BindingList<hkBaseNode>();
		public static readonly BindingList<hkBaseNode> OldBag = new BindingList<hkBaseNode>();
		public static readonly hkSelection Selection = new hkSelection();

		public static void SelectSingleObject( Control source, hkBaseNode node ) { Selection.Select( source, node ); }

		internal static void Delete( hkBaseNode node )
		{
			int index = Bag.IndexOf( node );
			if ( index < 0 ) return;
			Bag.RemoveAt( index );
			OldBag.Add( node );
			hkUndoSystem.Record( () => { OldBag.Remove( node ); Bag.Insert( index, node ); } );
		}

		// is node a parent of child, directly or through other nodes
		public static bool IsAncestor( hkBaseNode node, hkBaseNode child )
		{
			return child.ParentNodes.Any( parent => parent != null && ( parent == node || IsAncestor( node, parent ) ) );
		}

		// the dragged node, when it implements iface and can become a child of target without a cycle
		public static hkBaseNode GetFilteredDraggedObject( DragEventArgs e, Type iface, hkBaseNode target, bool searchOldBag, bool printMessages )
		{
			string name = e.Data.GetData( typeof( string ) ) as string;
			hkBaseNode node = Bag.FirstOrDefault( n => n.Name == name ) ?? ( searchOldBag ? OldBag.FirstOrDefault( n => n.Name == name ) : null );
			string error = node == null ? "there is no node named '" + name + "'"
				: !iface.IsInstanceOfType( node ) ? name + " is not a " + iface.Name
				: node == target ? name + " can't be its own child"
				: IsAncestor( node, target ) ? name + " is an ancestor of " + target.Name + ", that would make a cycle"
				: null;
			if ( error != null && printMessages ) Console.WriteLine( "Drop refused: " + error );
			return error == null ? node : null;
		}
	}

	public class hkSelection
	{
		public hkBaseNode Selected { get; private set; }

		// tells the listeners the source that made the change and the node now selected
		public event Action<Control, hkBaseNode> Changed;

		public void SelectChild( hkBaseNode node ) { Select( null, node ); }

		internal void Select( Control source, hkBaseNode node )
		{
			hkBaseNode old = Selected;
			hkUndoSystem.Record( () => Select( null, old ) );
			Selected = node;
			Changed?.Invoke( source, node );
		}
	}
}
