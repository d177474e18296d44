using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	public sealed partial class SalesPanel
	{
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			numberLabel = new Label { Bounds = new Rectangle(0, 0, 100, 40), Font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold) };
			statusLabel = new Label { Bounds = new Rectangle(100, 5, 116, 30), TextAlign = ContentAlignment.MiddleCenter };
			flowPanel = new FlowLayoutPanel { Bounds = new Rectangle(0, 40, 220, 150), FlowDirection = FlowDirection.TopDown, AutoScroll = true };
			statusTimer = new System.Windows.Forms.Timer(components) { Interval = 500 };
			statusTimer.Tick += (sender, e) => statusLabel.Visible = !statusLabel.Visible;
			Size = new Size(222, 192);
			BorderStyle = BorderStyle.FixedSingle;
			BackColor = Color.White;
			Controls.AddRange(new Control[] { numberLabel, statusLabel, flowPanel });
			foreach (Control control in new Control[] { this, numberLabel, statusLabel, flowPanel })
				control.Click += (sender, e) => Clicked?.Invoke(this);
		}

		public OrderStatus GetStatus() => status;

		public void AddItem(string desc, short qty, string unit, ushort prepSec)
		{
			StatusBanner banner = new StatusBanner(desc, qty, unit);
			banner.Click += (sender, e) => Clicked?.Invoke(this);
			flowPanel.Controls.Add(banner);
			itemCount++;
		}
	}
}
