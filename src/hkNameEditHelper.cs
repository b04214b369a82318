using System.Windows.Forms;

namespace LanroRen
{
	public static class hkNameEditHelper
	{
		// shows the name of the target at index, or that the slot is empty
		public static void ShowTargetNameInTextBox( Label box, hkIRefBase slot, int index, string description )
		{
			hkBaseNode node = slot.QuickDeref( index );
			box.Text = node != null ? node.Name : "(no " + description + ")";
		}
	}
}
