using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace App
{
	public sealed partial class PriceDisplay : UserControl
	{
		/// <summary>
		/// One sale line of the cashier window; a click anywhere on it asks Controller to remove
		/// line DetId.
		/// </summary>
		public PriceDisplay(SynchronizationContext context)
		{
			this.InitializeComponent();
			this.Context = context;
		}

		public SynchronizationContext Context
		{
			get
			{
				return this.context;
			}
			set
			{
				this.context = value;
			}
		}

		public uint DetId
		{
			get
			{
				return this.detId;
			}
			set
			{
				this.detId = value;
			}
		}

		public ushort ItemId
		{
			get
			{
				return this.itemId;
			}
			set
			{
				this.itemId = value;
			}
		}

		public string GetName()
		{
			return this.nameLabel.Text;
		}

		public void SetName(string value)
		{
			this.nameLabel.Text = value;
		}

		public string Unit
		{
			get
			{
				return this.unit;
			}
			set
			{
				this.unit = value;
			}
		}

		public byte Disc
		{
			get
			{
				return this.disc;
			}
			set
			{
				this.disc = value;
			}
		}

		public decimal GetPrice()
		{
			return this.price;
		}

		public void SetPrice(decimal value)
		{
			this.price = value;
			// Unit and Disc are read here, so they must be set before SetPrice; the discount part
			// appears only when Disc is not 0.
			this.priceLabel.Text = DecimalFormatter.Format(value, WebPosResource.GetInt(5168), WebPosResource.GetInt(5172) != 0, WebPosResource.GetInt(5176) != 0) + WebPosKeyResource.GetString(3132) + this.Unit + ((this.Disc != 0) ? (WebPosKeyResource.GetString(3135) + this.Disc + WebPosKeyResource.GetString(3148)) : string.Empty);
		}

		public short GetQuantity()
		{
			return this.quantity;
		}

		/// <summary>
		/// The total label is refreshed here and not in SetPrice, so the price has to be set before
		/// the quantity for the shown total to be current.
		/// </summary>
		public void SetQuantity(short value)
		{
			this.quantity = value;
			this.quantityLabel.Text = DecimalFormatter.Format(value, WebPosResource.GetInt(5180), WebPosResource.GetInt(5184) != 0, WebPosResource.GetInt(5188) != 0);
			this.totalLabel.Text = DecimalFormatter.Format(this.ComputeTotal(), WebPosResource.GetInt(5192), WebPosResource.GetInt(5196) != 0, WebPosResource.GetInt(5200) != 0);
		}

		/// <summary>
		/// Disc lowers the total in proportion to its value, and a Disc of 0 leaves quantity times
		/// price times the first resource number.
		/// </summary>
		public decimal ComputeTotal()
		{
			return this.quantity * this.price * (WebPosResource.GetInt(5204) - (decimal)this.Disc / WebPosResource.GetInt(5208));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		public CardReaderForm Controller
		{
			get
			{
				return this.controller;
			}
			set
			{
				this.controller = value;
			}
		}

		private decimal price;

		private short quantity;

		private IContainer components;

		private Label quantityLabel;

		private Label nameLabel;

		private Label totalLabel;

		private Label priceLabel;

		private SynchronizationContext context;

		private CardReaderForm controller;

		private uint detId;

		private ushort itemId;

		private string unit;

		private byte disc;
	}
}
