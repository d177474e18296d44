using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	public sealed partial class PriceDisplay
	{
		private void InitializeComponent()
		{
			nameLabel = new Label { Bounds = new Rectangle(0, 0, 180, 24) };
			quantityLabel = new Label { Bounds = new Rectangle(180, 0, 40, 24), TextAlign = ContentAlignment.MiddleRight };
			priceLabel = new Label { Bounds = new Rectangle(220, 0, 180, 24) };
			totalLabel = new Label { Bounds = new Rectangle(400, 0, 80, 24), TextAlign = ContentAlignment.MiddleRight };
			Size = new Size(480, 24);
			Controls.AddRange(new Control[] { nameLabel, quantityLabel, priceLabel, totalLabel });
			foreach (Control control in new Control[] { this, nameLabel, quantityLabel, priceLabel, totalLabel })
				control.Click += (sender, e) => Controller?.RemoveLineAsync(DetId);
		}
	}
}
