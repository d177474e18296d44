using System;
using System.ComponentModel;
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

		/// <summary>
		/// LoadOrders passes a null context only for its placeholder panel, which never gets
		/// SetStatus, and SetStatus awaits this context.
		/// </summary>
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
			// The status value indexes Palette.StatusColors, so every status needs an entry there.
			this.statusLabel.BackColor = Palette.StatusColors[(int)newStatus];
			this.statusLabel.Visible = WebPosResource.GetInt(11748) != 0;
			// Blinking starts only for one status and only when there are more items than a
			// resource threshold, counting the items added by the time this line runs.
			if ((int)newStatus == WebPosResource.GetInt(11752) && this.itemCount > WebPosResource.GetInt(11756))
			{
				this.statusTimer.Enabled = WebPosResource.GetInt(11760) != 0;
			}
		}
	}
}
