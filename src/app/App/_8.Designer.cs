using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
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

	public sealed partial class QuantityEditor
	{
		private void InitializeComponent()
		{
			countTextBox = new TextBox { Bounds = new Rectangle(0, 0, 80, 24), ReadOnly = true };
			buttonsPanel = new FlowLayoutPanel { Bounds = new Rectangle(0, 28, 500, 222), FlowDirection = FlowDirection.TopDown, WrapContents = false };
			Size = new Size(500, 250);
			Controls.AddRange(new Control[] { countTextBox, buttonsPanel });
		}

		public IEnumerable<PriceDisplay> Lines => buttonsPanel.Controls.OfType<PriceDisplay>();

		/// <summary>The line (DetId) of an item and its price and discount; 0 when the item is not on the sale.</summary>
		public uint FindItem(ushort itemId, out decimal price, out byte discount)
		{
			PriceDisplay line = Lines.FirstOrDefault(display => display.ItemId == itemId);
			price = line == null ? 0m : line.GetPrice();
			discount = line == null ? (byte)0 : line.Disc;
			return line == null ? 0u : line.DetId;
		}

		/// <summary>Shows a sale line as the server sent it; a quantity of 0 removes it.</summary>
		public void SetLine(uint detId, ushort itemId, string name, string unit, short qty, decimal price, byte disc)
		{
			PriceDisplay line = Lines.FirstOrDefault(display => display.DetId == detId);
			if (qty <= 0)
			{
				buttonsPanel.Controls.Remove(line);
			}
			else
			{
				if (line == null)
				{
					line = new PriceDisplay(Context) { DetId = detId, ItemId = itemId, Controller = Controller };
					buttonsPanel.Controls.Add(line);
				}
				line.SetName(name);
				line.Unit = unit;
				line.Disc = disc;
				line.SetPrice(price);
				line.SetQuantity(qty);
			}
			count = buttonsPanel.Controls.Count;
			total = Lines.Sum(display => display.ComputeTotal());
			SetCountText(count.ToString());
		}
	}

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
