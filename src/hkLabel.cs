/*
 * A label drawn with a one-pixel border in BorderColor, used as a drop target.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
	public class hkLabel : Label
	{
		public Color BorderColor { get; set; }

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			using ( Pen pen = new Pen( BorderColor ) ) e.Graphics.DrawRectangle( pen, 0, 0, Width - 1, Height - 1 );
		}
	}
}
