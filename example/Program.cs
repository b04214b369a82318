/*
 * The start: hosts the editor beside a list of the data store's nodes. Clicking a node selects
 * it, dragging one drops its name on the editor's labels, the Messages menu sends the editor's
 * two message strings through the pump, and Ctrl+Z undoes the last undo group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanroRen
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			hkModifierGenerator outer = new hkModifierGenerator( "Outer ModGen" ), inner = new hkModifierGenerator( "Inner ModGen" );
			hkCustomModifier twist = new hkCustomModifier( "Twist Modifier" );
			foreach ( hkBaseNode n in new hkBaseNode[] { outer, inner, twist, new hkCustomModifier( "Lean Modifier" ), new hkCustomModifier( "Sway Modifier" ), new hkClip( "Idle Clip" ), new hkClip( "Walk Clip" ), new hkClip( "Run Clip" ) } )
				hkDataStore.Bag.Add( n );
			outer.ChildModifier.AddRef( twist.ParentNodes );
			outer.ChildNode.AddRef( inner.ParentNodes );

			Form form = new Form { Text = "Modifier Generator Editor", ClientSize = new Size( 930, 200 ) };
			ListBox list = new ListBox { Dock = DockStyle.Left, Width = 200, DataSource = hkDataStore.Bag };
			list.Click += ( s, e ) => hkDataStore.SelectSingleObject( list, ( hkBaseNode )list.SelectedItem );
			list.MouseMove += ( s, e ) => { if ( e.Button == MouseButtons.Left && list.SelectedItem != null ) list.DoDragDrop( ( ( hkBaseNode )list.SelectedItem ).Name, DragDropEffects.Link ); };
			hkDataStore.Selection.Changed += ( source, node ) => { if ( source != list ) list.SelectedItem = node; };

			ToolStripMenuItem messages = new ToolStripMenuItem( "Messages" );
			foreach ( string message in new[] { "ModifierGeneratorEditor:NewModifier", "ModifierGeneratorEditor:NewChildNode" } )
				messages.DropDownItems.Add( message, null, ( s, e ) => hkMessagePump.Send( form, message ) );
			MenuStrip menu = new MenuStrip();
			menu.Items.Add( messages );

			form.Controls.AddRange( new Control[] { new hkModifierGeneratorEditor { Dock = DockStyle.Fill }, list, menu } );
			form.MainMenuStrip = menu;
			form.KeyPreview = true;
			form.KeyDown += ( s, e ) => { if ( e.KeyData == ( Keys.Control | Keys.Z ) ) Console.WriteLine( "Undo: " + hkUndoSystem.Undo() ); };
			hkDataStore.SelectSingleObject( null, outer );
			Application.Run( form );
		}
	}
}
