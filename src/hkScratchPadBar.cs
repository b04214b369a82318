/*
 * The title bar of a scratch pad panel: shows TitleString in bold.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LanroRen
{
	public class hkScratchPadBar : Label
	{
		public hkScratchPadBar()
		{
			Font = new Font( Font, FontStyle.Bold );
			TextAlign = ContentAlignment.MiddleLeft;
		}

		public string TitleString { get { return Text; } set { Text = value; } }
	}
}
