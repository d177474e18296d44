using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace App
{
	public sealed partial class SalesPanel : UserControl
	{
		private SynchronizationContext context;

		public Action<SalesPanel> Clicked;

		private OrderStatus status;

		private int itemCount;

		private IContainer components;

		private FlowLayoutPanel flowPanel;

		private Label numberLabel;

		private Label statusLabel;

		private System.Windows.Forms.Timer statusTimer;

		private uint salesId;

		public SalesPanel(SynchronizationContext context, uint salesId, byte queueNo)
		{
			this.InitializeComponent();
			this.SalesId = salesId;
			this.numberLabel.Text = DecimalFormatter.Format(queueNo, WebPosResource.GetInt(4544), WebPosResource.GetInt(4548) != 0, WebPosResource.GetInt(4552) != 0);
			this.context = context;
		}

		public uint SalesId
		{
			get
			{
				return this.salesId;
			}
			set
			{
				this.salesId = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		public async void SetStatus(OrderStatus newStatus)
		{
			await this.context;
			this.status = newStatus;
			this.statusLabel.Text = newStatus.ToString();
			this.statusLabel.BackColor = Palette.StatusColors[(int)newStatus];
			this.statusLabel.Visible = WebPosResource.GetInt(11748) != 0;
			if ((int)newStatus == WebPosResource.GetInt(11752) && this.itemCount > WebPosResource.GetInt(11756))
			{
				this.statusTimer.Enabled = WebPosResource.GetInt(11760) != 0;
			}
		}
	}
	public sealed partial class ListItemPanel : UserControl
	{
		private IContainer components;

		private Label titleLabel;

		private Label subtitleLabel;

		private SynchronizationContext context;

		private int index;

		private bool selected;

		private uint id;

		private string[] extra;

		private SearchBoxControl controller;

		public ListItemPanel(SynchronizationContext context)
		{
			this.InitializeComponent();
			this.Context = context;
			this.Selected = WebPosResource.GetInt(4732) != 0;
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

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		public bool Selected
		{
			get
			{
				return this.selected;
			}
			set
			{
				this.selected = value;
			}
		}

		public uint Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public string GetTitle()
		{
			return this.titleLabel.Text;
		}

		public void SetTitle(string value)
		{
			this.SetText(this.titleLabel, value);
		}

		public string GetSubtitle()
		{
			return this.subtitleLabel.Text;
		}

		public void SetSubtitle(string value)
		{
			this.SetText(this.subtitleLabel, value);
		}

		public string[] Extra
		{
			get
			{
				return this.extra;
			}
			set
			{
				this.extra = value;
			}
		}

		public SearchBoxControl Controller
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

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private async void SetText(Label targetLabel, string text)
		{
			await this.Context;
			targetLabel.Text = text;
		}

		public async void SetColors(Color titleColor, Color subtitleColor, Color accentColor)
		{
			await this.Context;
			this.titleLabel.ForeColor = titleColor;
			this.subtitleLabel.ForeColor = subtitleColor;
			this.subtitleLabel.BackColor = accentColor;
			this.titleLabel.BackColor = accentColor;
		}
	}
	public sealed partial class QuantityEditor : UserControl
	{
		private int count;

		private decimal total;

		private bool updating;

		private IContainer components;

		private TextBox countTextBox;

		private Label captionLabel;

		private Label unitLabel;

		private Panel inputPanel;

		private Label minusLabel;

		private Label plusLabel;

		private FlowLayoutPanel buttonsPanel;

		private SynchronizationContext context;

		private CardReaderForm controller;

		public QuantityEditor(SynchronizationContext context)
		{
			this.updating = (WebPosResource.GetInt(5156) != 0);
			this.InitializeComponent();
			this.Context = context;
			this.Enabled = WebPosResource.GetInt(5160) != 0;
			this.Initialize(WebPosResource.GetInt(5164) != 0);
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

		public string GetCountText()
		{
			return this.countTextBox.Text;
		}

		public void SetCountText(string value)
		{
			this.countTextBox.Text = string.IsNullOrEmpty(value) ? "" : value.Trim(Convert.ToChar(WebPosResource.GetInt(4736)));
		}

		public int GetCount()
		{
			return this.count;
		}

		public decimal GetTotal()
		{
			return this.total;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		internal async void Initialize(bool refreshLayout)
		{
			await this.Context;
			this.total = this.count = WebPosResource.GetInt(11848);
			this.buttonsPanel.Controls.Clear();
			this.buttonsPanel.AutoScroll = WebPosResource.GetInt(11852) != 0;
			this.updating = (WebPosResource.GetInt(11856) != 0);
			if (refreshLayout)
			{
				this.PerformLayout();
			}
		}
	}
	public sealed partial class PriceDisplay : UserControl
	{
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
			this.priceLabel.Text = DecimalFormatter.Format(value, WebPosResource.GetInt(5168), WebPosResource.GetInt(5172) != 0, WebPosResource.GetInt(5176) != 0) + WebPosKeyResource.GetString(3132) + this.Unit + ((this.Disc != 0) ? (WebPosKeyResource.GetString(3135) + this.Disc + WebPosKeyResource.GetString(3148)) : string.Empty);
		}

		public short GetQuantity()
		{
			return this.quantity;
		}

		public void SetQuantity(short value)
		{
			this.quantity = value;
			this.quantityLabel.Text = DecimalFormatter.Format(value, WebPosResource.GetInt(5180), WebPosResource.GetInt(5184) != 0, WebPosResource.GetInt(5188) != 0);
			this.totalLabel.Text = DecimalFormatter.Format(this.ComputeTotal(), WebPosResource.GetInt(5192), WebPosResource.GetInt(5196) != 0, WebPosResource.GetInt(5200) != 0);
		}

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
