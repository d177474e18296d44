using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace App
{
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

		/// <summary>
		/// updating gets a value here and another in Initialize.
		/// </summary>
		public QuantityEditor(SynchronizationContext context)
		{
			this.updating = (WebPosResource.GetInt(5156) != 0);
			this.InitializeComponent();
			// Context must be set before Initialize, because Initialize awaits it.
			this.Context = context;
			this.Enabled = WebPosResource.GetInt(5160) != 0;
			// Initialize runs through Context, so the reset of count, total and lines can happen
			// after the constructor has returned.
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
			// A null or empty value gives an empty box; otherwise one resource-given character is
			// trimmed from both ends.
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
			// count and total start from the same resource value; SetLine works out both again on
			// every change.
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
}
