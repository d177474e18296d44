using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class ItemListControl
	{
		private void InitializeComponent()
		{
			TitleBox = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
			Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White };
			Controls.AddRange(new Control[] { Panel, TitleBox });
		}

		private void ClearItems() => Panel.Controls.Clear();
	}
}
