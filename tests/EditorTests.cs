/*
 * Each test drives one shared editor through its child controls, found by name, and raises their
 * protected On handlers by reflection in place of real input. The constructor empties both bags
 * and rebuilds a small graph: outer holds twist as its modifier and inner as its child node, and
 * outer is selected. Modal dialogs are answered by a polling timer that finds the open modal form
 * and sets its DialogResult. Selection, undo steps and pump receivers are static, so they carry
 * over from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanroRen;
using Xunit;

public class EditorTests
{
	// one editor for all tests, as the message pump keeps every editor made
	static readonly hkModifierGeneratorEditor s_editor = new hkModifierGeneratorEditor();

	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets fresh nodes with empty
	/// ParentNodes.
	/// </summary>
	readonly hkModifierGenerator outer = new hkModifierGenerator( "Outer" ), inner = new hkModifierGenerator( "Inner" );
	readonly hkCustomModifier twist = new hkCustomModifier( "Twist" ), lean = new hkCustomModifier( "Lean" );
	readonly hkClip walk = new hkClip( "Walk" );

	public EditorTests()
	{
		// Clearing the bags keeps the Bag order fixed at outer 0, inner 1, twist 2, lean 3, walk
		// 4, which the index check after an undo relies on.
		hkDataStore.Bag.Clear();
		hkDataStore.OldBag.Clear();
		foreach ( hkBaseNode n in new hkBaseNode[] { outer, inner, twist, lean, walk } ) hkDataStore.Bag.Add( n );
		// No undo group is open here, so Record drops these changes and the setup leaves no undo
		// step.
		outer.ChildModifier.AddRef( twist.ParentNodes );
		outer.ChildNode.AddRef( inner.ParentNodes );
		hkDataStore.SelectSingleObject( null, outer );
	}

	/// <summary>
	/// Controls[name] matches the control's Name; an unknown name gives null, and Raise then fails
	/// on it.
	/// </summary>
	static Control Get( string name ) { return s_editor.Controls[name]; }

	static void Raise( string control, string ev, EventArgs args )
	{
		// OnClick, OnDoubleClick, OnDragOver and OnDragDrop are protected virtual members of
		// Control, and Invoke dispatches to overrides, so the control's event handlers run as they
		// would for real input.
		typeof( Control ).GetMethod( "On" + ev, BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( Get( control ), new object[] { args } );
	}

	static DragEventArgs Drag( string label, string ev, hkBaseNode node )
	{
		// The data holds the node's name as a string, which is what GetFilteredDraggedObject looks
		// up in the bags; Effect starts at None, so callers read it back to see whether the drop
		// was accepted.
		DragEventArgs args = new DragEventArgs( new DataObject( node.Name ), 0, 0, 0, DragDropEffects.Link, DragDropEffects.None );
		Raise( label, ev, args );
		return args;
	}

	// answers the next modal form with answer; disposing it stops waiting
	static Timer Answer( Action<Form> answer )
	{
		// A Windows Forms timer ticks on the UI thread, and the modal loop of ShowDialog keeps
		// pumping messages, so a tick can answer the dialog while the code that opened it waits.
		Timer timer = new Timer { Interval = 50 };
		timer.Tick += ( s, e ) =>
		{
			Form form = Application.OpenForms.Cast<Form>().FirstOrDefault( f => f.Modal );
			if ( form == null ) return;
			// The timer stops before answering, so it handles only one modal form.
			timer.Stop();
			answer( form );
		};
		timer.Start();
		return timer;
	}

	static Timer Pick( string choice, Action<string, string[]> seen )
	{
		return Answer( form =>
		{
			ListBox list = form.Controls.OfType<ListBox>().Single();
			seen( form.Text, list.Items.Cast<hkBaseNode>().Select( n => n.Name ).ToArray() );
			// With a null choice nothing gets selected and the dialog is cancelled, so the picker
			// returns false and leaves the slot as it was.
			list.SelectedItem = list.Items.Cast<hkBaseNode>().FirstOrDefault( n => n.Name == choice );
			form.DialogResult = choice == null ? DialogResult.Cancel : DialogResult.OK;
		} );
	}

	[Fact]
	public void SelectingAModifierGeneratorShowsItsChildren()
	{
		Assert.Equal( "Twist", Get( "modifierTextBox" ).Text );
		Assert.Equal( "Inner", Get( "childNodeTextBox" ).Text );
		Assert.True( Get( "editModifierButton" ).Enabled && Get( "editChildNodeButton" ).Enabled );

		hkDataStore.SelectSingleObject( null, walk );
		Assert.Equal( "Twist", Get( "modifierTextBox" ).Text );

		hkDataStore.SelectSingleObject( null, inner );
		// Inner's slots are empty, so QuickDeref(0) returns null and the empty-slot text is shown.
		Assert.Equal( "(no Modifier Node)", Get( "modifierTextBox" ).Text );
		Assert.Equal( "(no Generator Node)", Get( "childNodeTextBox" ).Text );
		Assert.False( Get( "editModifierButton" ).Enabled || Get( "editChildNodeButton" ).Enabled );

		// the callback may fire with no modifier generator selected
		( (hkIRefBase)typeof( hkScratchPadBase ).GetField( "m_nodeRef", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( s_editor ) ).RemoveRefAt( 0 );
		typeof( hkModifierGeneratorEditor ).GetMethod( "Populate", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( s_editor, null );
		Assert.Equal( "(no Modifier Node)", Get( "modifierTextBox" ).Text );
	}

	[Fact]
	public void EditButtonsAndDoubleClicksSelectTheChild()
	{
		Raise( "editModifierButton", "Click", EventArgs.Empty );
		Assert.Same( twist, hkDataStore.Selection.Selected );
		Raise( "editChildNodeButton", "Click", EventArgs.Empty );
		Assert.Same( inner, hkDataStore.Selection.Selected );
		Assert.Equal( "Twist", Get( "modifierTextBox" ).Text );

		hkDataStore.SelectSingleObject( null, outer );
		Raise( "modifierTextBox", "DoubleClick", EventArgs.Empty );
		Assert.Same( twist, hkDataStore.Selection.Selected );
		Raise( "childNodeTextBox", "DoubleClick", EventArgs.Empty );
		Assert.Same( inner, hkDataStore.Selection.Selected );
		Assert.Equal( "(no Modifier Node)", Get( "modifierTextBox" ).Text );

		// The last step selected inner while twist was selected, and Select recorded a return to
		// the old node, so undoing brings back twist.
		Assert.Equal( "Select Child Node in Modifier Generator", hkUndoSystem.Undo() );
		Assert.Same( twist, hkDataStore.Selection.Selected );
	}

	[Fact]
	public void DroppingAModifierReplacesTheOldOneInOneUndoStep()
	{
		Assert.Equal( DragDropEffects.Link, Drag( "modifierTextBox", "DragOver", lean ).Effect );
		using ( Answer( f => f.DialogResult = DialogResult.No ) ) Drag( "modifierTextBox", "DragDrop", lean );
		Assert.Same( twist, outer.ChildModifier.QuickDeref( 0 ) );

		// Twist's only parent was outer, so removing it while auto-deleting moves twist from Bag
		// to OldBag.
		using ( Answer( f => f.DialogResult = DialogResult.Yes ) ) Drag( "modifierTextBox", "DragDrop", lean );
		Assert.Equal( 1, outer.ChildModifier.RefCount );
		Assert.Equal( "Lean", Get( "modifierTextBox" ).Text );
		Assert.Contains( twist, hkDataStore.OldBag );

		// The step is undone newest change first: twist goes back to Bag at index 2, returns to
		// the slot, and lean is removed again.
		Assert.Equal( "Assign Modifier to Modifier Generator", hkUndoSystem.Undo() );
		Assert.Same( twist, outer.ChildModifier.QuickDeref( 0 ) );
		Assert.Equal( 1, outer.ChildModifier.RefCount );
		Assert.Equal( "Twist", Get( "modifierTextBox" ).Text );
		Assert.Equal( 2, hkDataStore.Bag.IndexOf( twist ) );
		Assert.Empty( hkDataStore.OldBag );
		Assert.Empty( lean.ParentNodes );

		// the node already there changes nothing and leaves no undo step
		using ( Answer( f => f.DialogResult = DialogResult.Yes ) ) Drag( "modifierTextBox", "DragDrop", twist );
		Assert.Same( twist, outer.ChildModifier.QuickDeref( 0 ) );
		// Undo may pop an older step or return null; the check only requires that no assign step
		// was left by this drop.
		Assert.NotEqual( "Assign Modifier to Modifier Generator", hkUndoSystem.Undo() );
	}

	[Fact]
	public void DroppingAGeneratorKeepsANodeThatIsStillReferenced()
	{
		hkModifierGenerator other = new hkModifierGenerator( "Other" );
		other.ChildNode.AddRef( inner.ParentNodes );
		// Inner's parents go from outer and other to just other, so its count stays at 1 and it is
		// not deleted.
		using ( Answer( f => f.DialogResult = DialogResult.Yes ) ) Drag( "childNodeTextBox", "DragDrop", walk );
		Assert.Same( walk, outer.ChildNode.QuickDeref( 0 ) );
		Assert.Equal( "Walk", Get( "childNodeTextBox" ).Text );
		Assert.Contains( inner, hkDataStore.Bag );
	}

	[Fact]
	public void RefusedDropsPrintTheirReason()
	{
		StringWriter output = new StringWriter();
		Console.SetOut( output );
		// The expected output has one line per drop and none for either DragOver, though both are
		// refused.
		Assert.Equal( DragDropEffects.None, Drag( "modifierTextBox", "DragOver", walk ).Effect );
		Drag( "modifierTextBox", "DragDrop", walk );
		Drag( "childNodeTextBox", "DragDrop", outer );
		Drag( "childNodeTextBox", "DragDrop", new hkClip( "Nowhere" ) );
		// With inner as the target, outer is found among inner's parents, so making it inner's
		// child would form a cycle.
		hkDataStore.SelectSingleObject( null, inner );
		Assert.Equal( DragDropEffects.None, Drag( "childNodeTextBox", "DragOver", outer ).Effect );
		Drag( "childNodeTextBox", "DragDrop", outer );
		Console.SetOut( new StreamWriter( Console.OpenStandardOutput() ) { AutoFlush = true } );
		Assert.Equal( new[] { "Walk is not a hkIModifierCLI", "Outer can't be its own child", "there is no node named 'Nowhere'", "Outer is an ancestor of Inner, that would make a cycle" },
			output.ToString().Split( new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries ).Select( l => l.Replace( "Drop refused: ", "" ) ) );
	}

	[Fact]
	public void SelectButtonsListTheirKindAndAssignTheChoice()
	{
		string title = null;
		string[] items = null;
		using ( Pick( "Lean", ( t, i ) => { title = t; items = i; } ) ) Raise( "newModifierButton", "Click", EventArgs.Empty );
		Assert.Equal( "Select Modifier for Modifier Generator Outer", title );
		// Only the two modifiers appear, in Bag order; outer, inner and walk are not in the
		// Modifier category.
		Assert.Equal( new[] { "Twist", "Lean" }, items );
		Assert.Equal( "Lean", Get( "modifierTextBox" ).Text );
		Assert.Contains( twist, hkDataStore.OldBag );

		using ( Pick( null, ( t, i ) => items = i ) ) Raise( "newChildNodeButton", "Click", EventArgs.Empty );
		// Outer is the parent itself, so it is never listed; cancelling keeps inner as the child.
		Assert.Equal( new[] { "Walk" }, items );
		Assert.Same( inner, outer.ChildNode.QuickDeref( 0 ) );
	}

	[Fact]
	public void MessagesPressTheSelectButtons()
	{
		string title = null;
		using ( Pick( null, ( t, i ) => title = t ) ) hkMessagePump.Send( null, "ModifierGeneratorEditor:NewChildNode" );
		Assert.Equal( "Select Generator for Modifier Generator Outer", title );
		using ( Pick( null, ( t, i ) => title = t ) ) hkMessagePump.Send( null, "ModifierGeneratorEditor:NewModifier" );
		Assert.Equal( "Select Modifier for Modifier Generator Outer", title );

		title = null;
		// An unknown message opens no picker, so the callback never runs and the using block
		// disposes the waiting timer.
		using ( Pick( null, ( t, i ) => title = t ) ) hkMessagePump.Send( null, "ModifierGeneratorEditor:Unknown" );
		Assert.Null( title );
	}
}
