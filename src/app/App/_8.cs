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

		public Action<SalesPanel> Loaded;

		private OrderStatus status;

		private int itemCount;

		private IContainer components;

		private FlowLayoutPanel flowPanel;

		private Label numberLabel;

		private Label statusLabel;

		private System.Windows.Forms.Timer statusTimer;

		private uint salesId;

		public SalesPanel(SynchronizationContext m, uint @as, byte by)
		{
			this.dgy();
			jh.ccb(this, @as);
			rj.cru(this.numberLabel, DecimalFormatter.Format(ph.cnt(by), WebPosResource.amq(4544), WebPosResource.amq(4548) != 0, WebPosResource.amq(4552) != 0));
			this.context = m;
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

		public async void LoadDetails(OrderStatus newStatus)
		{
			await this.context;
			this.status = newStatus;
			rj.cru(this.statusLabel, ey.btw(newStatus));
			pk.cny(this.statusLabel, Palette.PaletteColors[(int)newStatus]);
			InstanceHolder083.dbg(this.statusLabel, WebPosResource.amq(11748) != 0);
			if ((int)newStatus == WebPosResource.amq(11752) && this.itemCount > WebPosResource.amq(11756))
			{
				rb.cre(this.statusTimer, WebPosResource.amq(11760) != 0);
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

		private uint itemId;

		private string[] extra;

		private SearchBoxControl controller;

		public ListItemPanel(SynchronizationContext m)
		{
			this.ahs();
			nt.ckt(this, m);
			kv.cfd(this, WebPosResource.amq(4732) != 0);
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

		public uint ItemId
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

		public string GetTitle()
		{
			return InstanceHolder074.dan(this.titleLabel);
		}

		public void SetTitle(string m)
		{
			this.SetText(this.titleLabel, m);
		}

		public string GetSubtitle()
		{
			return InstanceHolder074.dan(this.subtitleLabel);
		}

		public void SetSubtitle(string m)
		{
			this.SetText(this.subtitleLabel, m);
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
			rj.cru(targetLabel, text);
		}

		public async void SetColors(Color titleColor, Color subtitleColor, Color accentColor)
		{
			await this.Context;
			InstanceHolder106.ddc(this.titleLabel, titleColor);
			InstanceHolder106.ddc(this.subtitleLabel, subtitleColor);
			pk.cny(this.subtitleLabel, accentColor);
			pk.cny(this.titleLabel, accentColor);
		}
	}
	public sealed partial class QuantityEditor : UserControl
	{
		private int quantity;

		private decimal quantityValue;

		private bool updating;

		private IContainer components;

		private TextBox quantityTextBox;

		private Label captionLabel;

		private Label unitLabel;

		private Panel inputPanel;

		private Label minusLabel;

		private Label plusLabel;

		private FlowLayoutPanel buttonsPanel;

		private SynchronizationContext context;

		private CardReaderForm controller;

		public QuantityEditor(SynchronizationContext m)
		{
			this.updating = (WebPosResource.amq(5156) != 0);
			this.dgz();
			InstanceHolder061.czf(this, m);
			InstanceHolder083.dbh(this, WebPosResource.amq(5160) != 0);
			this.Initialize(WebPosResource.amq(5164) != 0);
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

		public string GetQuantityText()
		{
			return InstanceHolder074.dan(this.quantityTextBox);
		}

		public void SetQuantityText(string m)
		{
			rj.cru(this.quantityTextBox, (InstanceHolder031.cwq(m) ? "" : ma.chl(m, hq.bzc(WebPosResource.amq(4736)))));
		}

		public int GetQuantity()
		{
			return this.quantity;
		}

		public decimal GetQuantityValue()
		{
			return this.quantityValue;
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
			await gp.bxe(this);
			this.quantityValue = mg.chx(this.quantity = WebPosResource.amq(11848));
			pd.cnl(jp.ccr(this.buttonsPanel));
			InstanceHolder114.ddt(this.buttonsPanel, WebPosResource.amq(11852) != 0);
			this.updating = (WebPosResource.amq(11856) != 0);
			if (refreshLayout)
			{
				this.aii();
			}
		}
	}
	public sealed partial class PriceDisplay : UserControl
	{
		public PriceDisplay(SynchronizationContext m)
		{
			this.aja();
			ga.bvy(this, m);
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

		public string GetUnitText()
		{
			return InstanceHolder074.dan(this.unitLabel);
		}

		public void SetUnitText(string m)
		{
			this.aja(this.unitLabel, m);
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

		public void SetPrice(decimal m)
		{
			this.price = m;
			this.aja(this.priceLabel, DecimalFormatter.__nab897fbdedfa502b2d839b6a(m, WebPosResource.amq(5168), WebPosResource.amq(5172) != 0, WebPosResource.amq(5176) != 0) + WebPosKeyResource.amu(3132) + InstanceHolder079.dax(this) + ((pb.cnh(this) != 0) ? (WebPosKeyResource.amu(3135) + pb.cnh(this) + WebPosKeyResource.amu(3148)) : string.Empty));
		}

		public short GetDiscountPercent()
		{
			return this.discountPercent;
		}

		public void SetDiscountPercent(short m)
		{
			this.discountPercent = m;
			this.aja(this.discountLabel, DecimalFormatter.__nab897fbdedfa502b2d839b6a((decimal)m, WebPosResource.amq(5180), WebPosResource.amq(5184) != 0, WebPosResource.amq(5188) != 0));
			this.aja(this.totalLabel, DecimalFormatter.__nab897fbdedfa502b2d839b6a(this.ComputeTotal(), WebPosResource.amq(5192), WebPosResource.amq(5196) != 0, WebPosResource.amq(5200) != 0));
		}

		public decimal ComputeTotal()
		{
			return ki.ced(ki.ced((decimal)this.discountPercent, this.price), ng.cju((decimal)WebPosResource.amq(5204), InstanceHolder033.cwu(ph.cnt(pb.cnh(this)), (decimal)WebPosResource.amq(5208))));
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

		private short discountPercent;

		private IContainer components;

		private Label discountLabel;

		private Label unitLabel;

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
