/*
 * The base of the node panels. Init binds the panel to one node type: whenever the data store's
 * selection becomes a node of that type, m_nodeRef is pointed at it and the main callback runs;
 * after an undo the changed callback runs, so the panel shows the restored state.
 */
using System;
using System.Windows.Forms;

namespace LanroRen
{
	public class hkScratchPadBase : UserControl
	{
		public delegate void Callback();

		protected hkIRefBase m_nodeRef = new hkRef( null );
		protected bool m_initializing;
		Type m_nodeType;
		Callback m_mainCallback, m_changedCallback;

		protected void Init( Type nodeType, hkScratchPadBar bar, Callback mainCallback, Callback changedCallback )
		{
			m_nodeType = nodeType;
			m_mainCallback = mainCallback;
			m_changedCallback = changedCallback;
			hkDataStore.Selection.Changed += OnSelectionChanged;
			hkUndoSystem.Undone += OnUndone;
		}

		void OnSelectionChanged( Control source, hkBaseNode node )
		{
			if ( source == this || !m_nodeType.IsInstanceOfType( node ) ) return;
			while ( m_nodeRef.RefCount > 0 ) m_nodeRef.RemoveRefAt( 0 );
			m_nodeRef.AddRef( node.ParentNodes );
			m_mainCallback();
		}

		void OnUndone() { if ( m_nodeRef.RefCount > 0 ) m_changedCallback(); }

		public virtual object OnMessage( object sender, string message, object parm1, object parm2, object parm3 ) { return null; }

		protected override void Dispose( bool disposing )
		{
			if ( disposing && m_nodeType != null )
			{
				hkDataStore.Selection.Changed -= OnSelectionChanged;
				hkUndoSystem.Undone -= OnUndone;
			}
			base.Dispose( disposing );
		}
	}
}
