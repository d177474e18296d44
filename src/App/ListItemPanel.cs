using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace App
{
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
			// Context is set before anything awaits it. With a null context, text and colour
			// changes apply at once on the caller's thread.
			this.Context = context;
			// A nonzero resource value starts the panel selected.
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

		/// <summary>
		/// When the context is not current, the label changes only after the posted continuation
		/// runs. GetTitle called right after SetTitle can still return the old text.
		/// </summary>
		private async void SetText(Label targetLabel, string text)
		{
			await this.Context;
			targetLabel.Text = text;
		}

		/// <summary>
		/// Both labels share accentColor as background, so the whole row shows one highlight.
		/// </summary>
		public async void SetColors(Color titleColor, Color subtitleColor, Color accentColor)
		{
			await this.Context;
			this.titleLabel.ForeColor = titleColor;
			this.subtitleLabel.ForeColor = subtitleColor;
			this.subtitleLabel.BackColor = accentColor;
			this.titleLabel.BackColor = accentColor;
		}
	}
}
