using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App
{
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
}
