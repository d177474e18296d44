using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class StatusBanner
	{
		private void InitializeComponent()
		{
			labelDesc = new Label { Bounds = new Rectangle(0, 0, 120, 20) };
			labelQty = new Label { Bounds = new Rectangle(120, 0, 36, 20), TextAlign = ContentAlignment.TopRight };
			labelUnit = new Label { Bounds = new Rectangle(158, 0, 52, 20) };
			Controls.AddRange(new Control[] { labelDesc, labelQty, labelUnit });
			Size = new Size(210, 20);
		}
	}
}
