/*
 * A reference slot: an ordered list of target nodes owned by one node. Every change is recorded
 * for undo, and while auto-deleting is on, a target that loses its last reference is deleted from
 * the data store.
 */
using System.Collections.Generic;

namespace LanroRen
{
	public interface hkIRefBase
	{
		int RefCount { get; }
		hkBaseNode QuickDeref( int index );
		bool ContainsRef( hkParentNodes parents );
		void AddRef( hkParentNodes parents );
		void RemoveRefAt( int index );
	}

	public class hkRef : hkIRefBase
	{
		readonly hkBaseNode m_owner;
		readonly List<hkBaseNode> m_targets = new List<hkBaseNode>();

		public hkRef( hkBaseNode owner ) { m_owner = owner; }

		public int RefCount { get { return m_targets.Count; } }

		// null when there is no target at that index
		public hkBaseNode QuickDeref( int index ) { return index < m_targets.Count ? m_targets[index] : null; }

		public bool ContainsRef( hkParentNodes parents ) { return m_targets.Contains( parents.Node ); }

		public void AddRef( hkParentNodes parents ) { Insert( m_targets.Count, parents.Node ); }

		void Insert( int index, hkBaseNode node )
		{
			m_targets.Insert( index, node );
			node.ParentNodes.Add( m_owner );
			hkUndoSystem.Record( () => RemoveRefAt( index ) );
		}

		public void RemoveRefAt( int index )
		{
			hkBaseNode node = m_targets[index];
			m_targets.RemoveAt( index );
			node.ParentNodes.Remove( m_owner );
			hkUndoSystem.Record( () => Insert( index, node ) );
			if ( hkRefUtils.s_autoDeleting && node.ParentNodes.Count == 0 ) hkDataStore.Delete( node );
		}
	}

	public static class hkRefUtils
	{
		internal static bool s_autoDeleting;
		public static void BeginAutoDeleting() { s_autoDeleting = true; }
		public static void EndAutoDeleting() { s_autoDeleting = false; }
	}
}
