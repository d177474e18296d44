using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	public sealed partial class ListItemPanel
	{
		private void InitializeComponent()
		{
			titleLabel = new Label { Bounds = new Rectangle(4, 2, 300, 22), Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold) };
			subtitleLabel = new Label { Bounds = new Rectangle(4, 24, 300, 18) };
			Size = new Size(310, 44);
			Controls.AddRange(new Control[] { titleLabel, subtitleLabel });
			foreach (Control control in new Control[] { this, titleLabel, subtitleLabel })
				control.Click += (sender, e) => SelectItem();
		}

		private void SelectItem()
		{
			foreach (ListItemPanel item in Parent.Controls)
			{
				item.Selected = item == this;
				item.SetColors(item.Selected ? Color.White : Color.Black, item.Selected ? Color.White : Color.DimGray, item.Selected ? Color.SteelBlue : SystemColors.Control);
			}
		}
	}
}
