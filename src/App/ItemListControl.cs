using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace App
{
	/***********************************************************************/
	public sealed partial class ItemListControl : UserControl
	{
		/*******************************************************************/
		private SynchronizationContext Ctx = null;
		private System.ComponentModel.IContainer components;
		private TextBox TitleBox;
		private FlowLayoutPanel Panel;

		/*******************************************************************/
		public ItemListControl() : base()
		{
			InitializeComponent();

			// IsPrintMode is always false, so the beep is always on; the digital font is used only
			// when the window is not maximized.
			Utils.AddBeep(this, !PosMode.IsPrintMode());
			Utils.SetDigitalFont(this, !PosMode.IsTouchMode());
		}

		/*******************************************************************/
		public void SetSyncContext(SynchronizationContext context)
		{
			Ctx = context;
		}

		/*******************************************************************/
		public string GetText()
		{
			return TitleBox.Text;
		}

		/*******************************************************************/
		public void SetText(string s)
		{
			// Null or empty gives ""; otherwise the resource character is trimmed from both ends.
			TitleBox.Text = !string.IsNullOrEmpty(s) ? s.Trim(Convert.ToChar(WebPosResource.GetInt(7556))) : "";
		}

		/*******************************************************************/
		public Action<PriceTag> OnClickItem { set; get; }

		/*******************************************************************/
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/*******************************************************************/
		internal async void LoadItems(List<CardReaderForm.ItemRec> records, Color color)
		{
			// This resumes on Ctx before any control is touched; a null Ctx goes on on the calling
			// thread.
			await Ctx;

			// The panel is cleared first, so the search below sees only items added in this call.
			// A repeated Id keeps its first record.
			ClearItems();

			foreach (CardReaderForm.ItemRec rec in records)
			{
				bool found = false;

				foreach (var it in Panel.Controls)
				{
					// The panel must hold only PriceTags; any other child gives null here.
					PriceTag item = it as PriceTag;

					if (item.Id == rec.Id)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					var it = new PriceTag(Ctx);
					it.Id = rec.Id;
					it.SetCodeText(rec.Code);
					it.SetNameText(rec.Name);
					it.Unit = rec.Unit;
					it.SetNameColor(color);
					it.OnClickItem = OnClickItem;
					Panel.Controls.Add(it);
				}
			}
		}
	}
}
