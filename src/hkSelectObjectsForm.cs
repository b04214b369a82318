/*
 * A modal picker of the data store's nodes that may fill one slot of a parent node.
 */
using System;
using System.Windows.Forms;

namespace LanroRen
{
	public class hkSelectObjectsForm : Form
	{
		readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill };

		hkSelectObjectsForm( string title )
		{
			Text = title;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.AddRange( new Control[] { m_list, ok, cancel } );
			AcceptButton = ok;
			CancelButton = cancel;
		}

		// lists the nodes of that category and type that are neither parent nor its ancestors; the
		// one chosen replaces the slot's target in one undo group, and true is returned
		public static bool PickAndAssignSingleChild( string parentName, hkBaseNode parent, string slotName, hkIRefBase slot, hkClassEnum category, Type type, bool allowInherited )
		{
			string title = "Select " + slotName + " for " + parentName + " " + parent.Name;
			hkBaseNode node;
			using ( hkSelectObjectsForm form = new hkSelectObjectsForm( title ) )
			{
				foreach ( hkBaseNode n in hkDataStore.Bag )
				{
					if ( n.Category == category && ( allowInherited ? type.IsInstanceOfType( n ) : n.GetType() == type ) && n != parent && !hkDataStore.IsAncestor( n, parent ) )
						form.m_list.Items.Add( n );
				}
				if ( form.ShowDialog() != DialogResult.OK || form.m_list.SelectedItem == null ) return false;
				node = ( hkBaseNode )form.m_list.SelectedItem;
			}
			if ( slot.ContainsRef( node.ParentNodes ) ) return true;
			hkUndoSystem.BeginGroup( title );
			slot.AddRef( node.ParentNodes );
			hkRefUtils.BeginAutoDeleting();
			while ( slot.RefCount > 1 ) slot.RemoveRefAt( 0 );
			hkRefUtils.EndAutoDeleting();
			hkUndoSystem.EndGroup( title );
			return true;
		}
	}
}
