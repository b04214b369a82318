/*
 * Edits one modifier generator node, read through GetModGen from the base class node reference,
 * and shows its two child references (a modifier and a generator) in two drop-target labels.
 * Populate is the callback given to the base class, and it refreshes both the edit buttons and the
 * names. A drop is filtered by interface type and confirmed by the user, then doDragDrop swaps the
 * reference inside one undo group. The select buttons, which can also be triggered by message
 * strings, assign through a picker form and then refresh explicitly. Double-clicking a label
 * selects the assigned child.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CustomControls;

namespace LanroRen
{
	/// <summary>
	/// The base class is bound to hkModifierGenerator by the Init call in the constructor, so every
	/// handler here works on that node type.
	/// </summary>
	public class hkModifierGeneratorEditor : hkScratchPadBase
	{
		/// <summary>
		/// Holds the tooltip created in InitializeComponent so that Dispose can release it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private hkScratchPadBar scratchPadBar;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button editModifierButton;
		private System.Windows.Forms.Button editChildNodeButton;
		private System.Windows.Forms.Button newModifierButton;
		private System.Windows.Forms.Button newChildNodeButton;
		private CustomControls.hkLabel modifierTextBox;
		private CustomControls.hkLabel childNodeTextBox;
		private System.Windows.Forms.ToolTip toolTip1;

		// handy getter function for this -> no messy casts required
		// since this window only handles the modifier generator node
		protected hkModifierGenerator GetModGen( ) { return m_nodeRef.QuickDeref(0) as hkModifierGenerator; }

		public hkModifierGeneratorEditor()
		{
			// Must run before Init, because it creates the scratchPadBar instance that Init
			// receives.
			InitializeComponent();
			// the first callback is the main one
			// any time the class does a action on its own, use Populate as the callback...
			// but if this window is in charge of updating multiple class types, whenever a
			// different type is updated, StopEvents in order to avoid multiple callbacks
			Init( typeof( hkModifierGenerator ), scratchPadBar, new Callback( Populate ), new Callback( Populate ) );

			// Lets other code press the two select buttons by sending the message strings handled
			// in OnMessage.
			hkMessagePump.AddReceiver( new hkMessagePump.Callback( this.OnMessage ) );
		}

		/// <summary>
		/// Every message goes to the base first. Only the two select strings do more: they call the
		/// click handlers with null arguments, which those handlers never read. The return value is
		/// null in every case.
		/// </summary>
		public override object OnMessage(object sender, string message, object parm1, object parm2, object parm3)
		{
			base.OnMessage(sender,message,parm1,parm2,parm3);
			
			if ( message == "ModifierGeneratorEditor:NewModifier" )
			{
				newModifierButton_Click(null,null);
			}
			else if ( message == "ModifierGeneratorEditor:NewChildNode" )
			{
				newChildNodeButton_Click(null,null);
			}
			return null;
		}


		// -----------------------------------------------------------------------------------
		// populate the window with selected class data if available
		// must check for null in case there isn't anything selected
		// -----------------------------------------------------------------------------------
		protected void Populate()
		{
			if ( GetModGen() == null ) return;

			// The flag is true only while the buttons and names are refreshed, and it is cleared
			// straight after.
			m_initializing = true;

			EnableOrDisableEditButtons();
			UpdateNames();
			m_initializing = false;
		}

		// -----------------------------------------------------------------------------------
		// drag/drop methods
		// -----------------------------------------------------------------------------------

		//================================================================================
		private void modifierTextBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			hkModifierGenerator modgen = GetModGen();

			// Error printing is off here because DragOver fires over and over while the pointer
			// moves. The drop effect is granted only when the dragged object passes the
			// hkIModifierCLI filter.
			hkBaseNode draggednode = hkDataStore.GetFilteredDraggedObject( e, typeof( hkIModifierCLI ), modgen, true /* search old bag */, false /* don't print messages */ );
			if ( draggednode != null )
			{
				e.Effect = e.AllowedEffect;
			}
		}

		//================================================================================
		private void modifierTextBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Runs the same filter again, this time with messages on, so a rejected drop reports
			// why it failed.
			hkModifierGenerator modgen = GetModGen();

			// get data from event
			hkBaseNode draggednode = hkDataStore.GetFilteredDraggedObject( e, typeof( hkIModifierCLI ), modgen, true /* search old bag */, true /* print error messages if any */ );
			
			// nothing was dragged or an unauthorized drop target was used, just abort quietly and ignore the message
			if ( draggednode != null )
			{
				// attaching a new node will override the old one -> warn the user that this will delete that node
				string message = "This will remove the current node. Are you sure you want to replace it?";
				string title   = "Confirm Node Replacement"; 
				// Asks on every accepted drop, even when the modifier slot is empty. Any answer
				// other than Yes drops the node without changing anything.
				DialogResult result = MessageBox.Show( this, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if ( result == DialogResult.Yes )
				{
					doDragDrop( modgen.ChildModifier, draggednode, "Assign Modifier to Modifier Generator" );
				}
			}
		}

		//================================================================================
		private void chooseModifierButton_Click(object sender, System.EventArgs e)
		{
			
		}

		//================================================================================
		private void editModifierButton_Click(object sender, System.EventArgs e)
		{
			hkModifierGenerator modgen = GetModGen();

			// Reads entry 0 of the child reference. EnableOrDisableEditButtons keeps this button
			// disabled while RefCount is 0.
			hkDataStore.SelectSingleObject( this, modgen.ChildModifier.QuickDeref(0) );
		}

		//================================================================================
		private void newModifierButton_Click(object sender, System.EventArgs e)
		{
			// select modifier, assign it as the child
			if ( hkSelectObjectsForm.PickAndAssignSingleChild( "Modifier Generator", GetModGen(), "Modifier", GetModGen().ChildModifier, hkClassEnum.Modifier, typeof( hkCustomModifier ), true /* allow inherited */ ) == true )
			{
				// Runs only when the picker reports true, meaning a child was assigned. Populate
				// then refreshes the names a second time and also updates the edit buttons.
				UpdateNames();
				Populate();  // explicit call since we are NOT assigning a reference to our raw reference this time
			}
		}

		//================================================================================
		private void childNodeTextBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			hkModifierGenerator modgen = GetModGen();

			// Same as the modifier drop target, except the filter accepts hkIGeneratorCLI.
			hkBaseNode draggednode = hkDataStore.GetFilteredDraggedObject( e, typeof( hkIGeneratorCLI ), modgen, true /* search old bag */, false /* don't print messages */ );
			if ( draggednode != null )
			{
				e.Effect = e.AllowedEffect;
			}
		}

		//================================================================================
		private void childNodeTextBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			hkModifierGenerator modgen = GetModGen();

			// get data from event
			hkBaseNode draggednode = hkDataStore.GetFilteredDraggedObject( e, typeof( hkIGeneratorCLI ), modgen, true /* search old bag */, true /* print error messages if any */ );
			
			// nothing was dragged or an unauthorized drop target was used, just abort quietly and ignore the message
			if ( draggednode != null )
			{
				string message = "This will remove the current node. Are you sure you want to replace it?";
				string title   = "Confirm Node Replacement"; 
				// Confirms on every accepted drop. Only Yes continues to the replacement.
				DialogResult result = MessageBox.Show( this, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning );
				if ( result == DialogResult.Yes )
				{
					doDragDrop( modgen.ChildNode, draggednode, "Assign Child Node to Modifier Generator" );
				}
			}
		}

		//================================================================================
		private void chooseChildNodeButton_Click(object sender, System.EventArgs e)
		{
			
		}

		//================================================================================
		private void editChildNodeButton_Click(object sender, System.EventArgs e)
		{
			hkModifierGenerator modgen = GetModGen();

			// Selects entry 0 of the child node reference. The button is disabled while that
			// reference is empty.
			hkDataStore.SelectSingleObject( this, modgen.ChildNode.QuickDeref(0) );
		}

		//================================================================================
		private void newChildNodeButton_Click(object sender, System.EventArgs e)
		{
			// select generator, assign it as the child
			if ( hkSelectObjectsForm.PickAndAssignSingleChild( "Modifier Generator", GetModGen(), "Generator", GetModGen().ChildNode, hkClassEnum.Generator, typeof( hkClip ), true /* allow inherited */ ) == true )
			{
				// Refreshes only after a successful pick, the same as the modifier select button.
				UpdateNames();
				Populate(); // explicit call since we are NOT assigning a reference to our raw reference this time
			}
		}

		//================================================================================
		// do the actual work for updating a reference and management of undo
		private void doDragDrop( hkIRefBase refmaker, hkBaseNode draggednode, string comment )
		{
			// If the dragged node is already referenced, nothing is done and no undo group is
			// opened.
			if ( refmaker.ContainsRef( draggednode.ParentNodes ) == false )
			{
				hkUndoSystem.BeginGroup( comment );

				// After this call the reference holds the new entry as well as any old one. The
				// loop below keeps only the highest-index entry. For example, with one old child
				// the count is 2, one RemoveRefAt(0) runs, and the count becomes 1. With an empty
				// slot the count is already 1 and nothing is removed.
				refmaker.AddRef( draggednode.ParentNodes );
				
				// remove the old node if one exists and it's not the node being dragged
				hkRefUtils.BeginAutoDeleting();
				while ( refmaker.RefCount > 1 ) refmaker.RemoveRefAt(0); 
				// Closes the auto-deleting span opened just before the removal loop.
				hkRefUtils.EndAutoDeleting();

				// must call update names via direct call since we are assigning the child reference directly
				UpdateNames();

				// The slot may have gone from empty to filled, so the edit buttons are checked
				// again.
				EnableOrDisableEditButtons();

				// Uses the same comment string as BeginGroup, so the add, the removals and the
				// refresh form one undo step.
				hkUndoSystem.EndGroup( comment );
			}
		}

		//================================================================================
		private void EnableOrDisableEditButtons()
		{
			hkModifierGenerator modgen = GetModGen();

			// Edit stays enabled only when there is something at index 0 to select.
			if ( modgen.ChildModifier.RefCount == 0 )
			{ 
				this.editModifierButton.Enabled = false;
			}
			else
			{
				this.editModifierButton.Enabled = true;
			}

			if ( modgen.ChildNode.RefCount == 0 )
			{ 
				this.editChildNodeButton.Enabled = false;
			}
			else
			{
				this.editChildNodeButton.Enabled = true;
			}
		}

		//================================================================================
		private void UpdateNames()
		{
			hkModifierGenerator modgen = GetModGen();

			// Each label shows the name of the target at index 0 of its reference.
			hkNameEditHelper.ShowTargetNameInTextBox( this.modifierTextBox, modgen.ChildModifier, 0, "Modifier Node" );
			hkNameEditHelper.ShowTargetNameInTextBox( this.childNodeTextBox, modgen.ChildNode, 0, "Generator Node" );
		}

		private void modifierTextBox_DoubleClick(object sender, EventArgs e)
		{
			// The selection change is placed in its own undo group. The null check means a missing
			// node still opens and closes the group.
			hkUndoSystem.BeginGroup( "Select Child Modifier in Modifier Generator" );  // begin undo group

			hkModifierGenerator modgen = GetModGen();
			if ( modgen != null )
			{
				hkDataStore.Selection.SelectChild( modgen.ChildModifier.QuickDeref(0) );
			}

			hkUndoSystem.EndGroup( "Select Child Modifier in Modifier Generator" );  // end undo group
		}

		private void childNodeTextBox_DoubleClick(object sender, EventArgs e)
		{
			// Same as the modifier label, but it selects the child node reference.
			hkUndoSystem.BeginGroup( "Select Child Node in Modifier Generator" );  // begin undo group

			hkModifierGenerator modgen = GetModGen();
			if ( modgen != null )
			{
				hkDataStore.Selection.SelectChild( modgen.ChildNode.QuickDeref(0) );
			}

			hkUndoSystem.EndGroup( "Select Child Node in Modifier Generator" );  // end undo group
		}

		// -----------------------------------------------------------------------------------

		protected override void Dispose( bool disposing )
		{
			// components is set only inside InitializeComponent, hence the null check.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( hkModifierGeneratorEditor ) );
			this.scratchPadBar = new LanroRen.hkScratchPadBar();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.editModifierButton = new System.Windows.Forms.Button();
			this.editChildNodeButton = new System.Windows.Forms.Button();
			this.newModifierButton = new System.Windows.Forms.Button();
			this.newChildNodeButton = new System.Windows.Forms.Button();
			this.modifierTextBox = new CustomControls.hkLabel();
			this.childNodeTextBox = new CustomControls.hkLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this.SuspendLayout();
			// 
			// scratchPadBar
			// 
			this.scratchPadBar.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 225 ) ) ) ), ( ( int )( ( ( byte )( 225 ) ) ) ), ( ( int )( ( ( byte )( 225 ) ) ) ) );
			this.scratchPadBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.scratchPadBar.Location = new System.Drawing.Point( 0, 0 );
			this.scratchPadBar.Name = "scratchPadBar";
			this.scratchPadBar.Size = new System.Drawing.Size( 730, 45 );
			this.scratchPadBar.TabIndex = 0;
			this.scratchPadBar.TitleString = "Modifier Generator Editor";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 25, 61 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 47, 13 );
			this.label1.TabIndex = 2;
			this.label1.Text = "Modifier:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 10, 97 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 62, 13 );
			this.label2.TabIndex = 4;
			this.label2.Text = "Child Node:";
			// 
			// editModifierButton
			// 
			this.editModifierButton.FlatAppearance.BorderSize = 0;
			this.editModifierButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ) );
			this.editModifierButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ) );
			this.editModifierButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.editModifierButton.Image = ( ( System.Drawing.Image )( resources.GetObject( "editModifierButton.Image" ) ) );
			this.editModifierButton.Location = new System.Drawing.Point( 393, 54 );
			this.editModifierButton.Name = "editModifierButton";
			this.editModifierButton.Size = new System.Drawing.Size( 24, 24 );
			this.editModifierButton.TabIndex = 7;
			this.toolTip1.SetToolTip( this.editModifierButton, "Edit" );
			this.editModifierButton.Click += new System.EventHandler( this.editModifierButton_Click );
			// 
			// editChildNodeButton
			// 
			this.editChildNodeButton.FlatAppearance.BorderSize = 0;
			this.editChildNodeButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ) );
			this.editChildNodeButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ) );
			this.editChildNodeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.editChildNodeButton.Image = ( ( System.Drawing.Image )( resources.GetObject( "editChildNodeButton.Image" ) ) );
			this.editChildNodeButton.Location = new System.Drawing.Point( 393, 91 );
			this.editChildNodeButton.Name = "editChildNodeButton";
			this.editChildNodeButton.Size = new System.Drawing.Size( 24, 24 );
			this.editChildNodeButton.TabIndex = 8;
			this.toolTip1.SetToolTip( this.editChildNodeButton, "Edit" );
			this.editChildNodeButton.Click += new System.EventHandler( this.editChildNodeButton_Click );
			// 
			// newModifierButton
			// 
			this.newModifierButton.FlatAppearance.BorderSize = 0;
			this.newModifierButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ) );
			this.newModifierButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ) );
			this.newModifierButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.newModifierButton.Image = ( ( System.Drawing.Image )( resources.GetObject( "newModifierButton.Image" ) ) );
			this.newModifierButton.Location = new System.Drawing.Point( 367, 54 );
			this.newModifierButton.Name = "newModifierButton";
			this.newModifierButton.Size = new System.Drawing.Size( 24, 24 );
			this.newModifierButton.TabIndex = 9;
			this.toolTip1.SetToolTip( this.newModifierButton, "Select..." );
			this.newModifierButton.Click += new System.EventHandler( this.newModifierButton_Click );
			// 
			// newChildNodeButton
			// 
			this.newChildNodeButton.FlatAppearance.BorderSize = 0;
			this.newChildNodeButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ), ( ( int )( ( ( byte )( 205 ) ) ) ) );
			this.newChildNodeButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ), ( ( int )( ( ( byte )( 215 ) ) ) ) );
			this.newChildNodeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.newChildNodeButton.Image = ( ( System.Drawing.Image )( resources.GetObject( "newChildNodeButton.Image" ) ) );
			this.newChildNodeButton.Location = new System.Drawing.Point( 367, 91 );
			this.newChildNodeButton.Name = "newChildNodeButton";
			this.newChildNodeButton.Size = new System.Drawing.Size( 24, 24 );
			this.newChildNodeButton.TabIndex = 10;
			this.toolTip1.SetToolTip( this.newChildNodeButton, "Select..." );
			this.newChildNodeButton.Click += new System.EventHandler( this.newChildNodeButton_Click );
			// 
			// modifierTextBox
			// 
			this.modifierTextBox.AllowDrop = true;
			this.modifierTextBox.AutoEllipsis = true;
			this.modifierTextBox.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 212 ) ) ) ), ( ( int )( ( ( byte )( 213 ) ) ) ), ( ( int )( ( ( byte )( 217 ) ) ) ) );
			this.modifierTextBox.BorderColor = System.Drawing.Color.DarkGray;
			this.modifierTextBox.Location = new System.Drawing.Point( 75, 58 );
			this.modifierTextBox.Name = "modifierTextBox";
			this.modifierTextBox.Padding = new System.Windows.Forms.Padding( 2 );
			this.modifierTextBox.Size = new System.Drawing.Size( 286, 20 );
			this.modifierTextBox.TabIndex = 310;
			this.modifierTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.modifierTextBox.DragOver += new System.Windows.Forms.DragEventHandler( this.modifierTextBox_DragOver );
			this.modifierTextBox.DoubleClick += new System.EventHandler( this.modifierTextBox_DoubleClick );
			this.modifierTextBox.DragDrop += new System.Windows.Forms.DragEventHandler( this.modifierTextBox_DragDrop );
			// 
			// childNodeTextBox
			// 
			this.childNodeTextBox.AllowDrop = true;
			this.childNodeTextBox.AutoEllipsis = true;
			this.childNodeTextBox.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 212 ) ) ) ), ( ( int )( ( ( byte )( 213 ) ) ) ), ( ( int )( ( ( byte )( 217 ) ) ) ) );
			this.childNodeTextBox.BorderColor = System.Drawing.Color.DarkGray;
			this.childNodeTextBox.Location = new System.Drawing.Point( 75, 94 );
			this.childNodeTextBox.Name = "childNodeTextBox";
			this.childNodeTextBox.Padding = new System.Windows.Forms.Padding( 2 );
			this.childNodeTextBox.Size = new System.Drawing.Size( 286, 20 );
			this.childNodeTextBox.TabIndex = 311;
			this.childNodeTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.childNodeTextBox.DragOver += new System.Windows.Forms.DragEventHandler( this.childNodeTextBox_DragOver );
			this.childNodeTextBox.DoubleClick += new System.EventHandler( this.childNodeTextBox_DoubleClick );
			this.childNodeTextBox.DragDrop += new System.Windows.Forms.DragEventHandler( this.childNodeTextBox_DragDrop );
			// 
			// hkModifierGeneratorEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 225 ) ) ) ), ( ( int )( ( ( byte )( 225 ) ) ) ), ( ( int )( ( ( byte )( 225 ) ) ) ) );
			this.Controls.Add( this.childNodeTextBox );
			this.Controls.Add( this.modifierTextBox );
			this.Controls.Add( this.newChildNodeButton );
			this.Controls.Add( this.newModifierButton );
			this.Controls.Add( this.editChildNodeButton );
			this.Controls.Add( this.editModifierButton );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.scratchPadBar );
			this.Name = "hkModifierGeneratorEditor";
			this.Size = new System.Drawing.Size( 730, 150 );
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion
	}
}
