using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class SearchBoxControl : UserControl, IRunnable
	{
		/*******************************************************************/
		private static Dictionary<string, int> ButtonKeys;

		/*******************************************************************/
		private string Qcode;
		private string Colkey;
		private int Total;
		private System.ComponentModel.IContainer components;
		public Button SearchButton;
		public Button ClearButton;
		private FlowLayoutPanel ResultPanel;
		private TextBox LargeLabelEx;
		public Button OkButton;
		public Button CancelButton;
		public Button HelpButton;
		public Button SettingsButton;
		public Button CloseButton;
		private SynchronizationContext Ctx;
		private Action<ListItemPanel> DlgOk;
		private Action<ListItemPanel> DlgCancel;
		private Form DlgPopup;
		private bool Flags1;
		private bool Flags2;
		private FlowLayoutPanel PanelRef;
		private DialogForm AlphaNumeric;

		/*******************************************************************/
		public SearchBoxControl() : base()
		{
			Colkey = WebPosKeyResource.GetString(4883);
			InitializeComponent();

			Utils.SetDigitalFont(this, Doings.IsTouchMode());
			Total = ResultPanel.Width;

			foreach (object control in Controls)
			{
				Button button = control as Button;
				if (button != null)
					button.Click += new EventHandler(ButtonClick);
			}
		}

		/*******************************************************************/
		public SynchronizationContext Context
		{
			get { return Ctx; }
			set { Ctx = value; }
		}

		/*******************************************************************/
		public string GetQuery()
		{
			return Qcode;
		}

		/*******************************************************************/
		public void SetQuery(string value)
		{
			string save = Qcode;
			Qcode = ResponseTextReader.EscapeAndValid(value);
			if (Qcode != save)
			{
				LargeLabelEx.Text = string.Empty;
				ClearResults();
			}
		}

		/*******************************************************************/
		public Action<ListItemPanel> Ok
		{
			get { return DlgOk; }
			set { DlgOk = value; }
		}

		/*******************************************************************/
		public Action<ListItemPanel> Cancel
		{
			get { return DlgCancel; }
			set { DlgCancel = value; }
		}

		/*******************************************************************/
		public Form Popup
		{
			get { return DlgPopup; }
			set { DlgPopup = value; }
		}

		/*******************************************************************/
		public bool ClearFirst
		{
			get { return Flags1; }
			set { Flags1 = value; }
		}

		/*******************************************************************/
		public bool AutoSearch
		{
			get { return Flags2; }
			set { Flags2 = value; }
		}

		/*******************************************************************/
		public string GetSearchText()
		{
			return LargeLabelEx.Text;
		}

		/*******************************************************************/
		public void SetSearchText(string s)
		{
			LargeLabelEx.Text = s;
		}

		/*******************************************************************/
		public SearchHubService Hub
		{
			get { return hubService; }
			set { hubService = value; }
		}

		/*******************************************************************/
		public FlowLayoutPanel Panel
		{
			get { return PanelRef; }
			set { PanelRef = value; }
		}

		/*******************************************************************/
		public DialogForm PopupAlphaNumeric
		{
			get { return AlphaNumeric; }
			set { AlphaNumeric = value; }
		}

		/*******************************************************************/
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			return Todo.ProcessKeyPreview(this, ref m) || base.ProcessKeyPreview(ref m);
		}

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
		private async void ButtonClick(object sender, EventArgs e)
		{
			Button button = sender as Button;
			ClearButton.Focus();

			string text = button.Text;
			if (text == null)
				return;

			if (ButtonKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(7);
				keys.Add(WebPosKeyResource.GetString(2890), 0);
				keys.Add(WebPosKeyResource.GetString(4819), 1);
				keys.Add(WebPosKeyResource.GetString(4845), 2);
				keys.Add(WebPosKeyResource.GetString(1), 3);
				keys.Add(WebPosKeyResource.GetString(6), 4);
				keys.Add(WebPosKeyResource.GetString(27), 5);
				keys.Add(WebPosKeyResource.GetString(40), 6);
				ButtonKeys = keys;
			}

			int index;
			if (!ButtonKeys.TryGetValue(text, out index))
				return;

			switch (index)
			{
			case 0:
				Colkey = WebPosKeyResource.GetString(7590);
				await SearchAsync();
				FocusInput();
				break;
			case 1:
				Colkey = WebPosKeyResource.GetString(4883);
				await SearchAsync();
				FocusInput();
				break;
			case 2:
				InputPad pad = (InputPad)PopupAlphaNumeric.FindContentControl();
				pad.SetDisplayText(string.Format(WebPosKeyResource.GetString(7599), DecimalFormatter.Format(Colkey, WebPosResource.GetInt(13944) != 0)));
				pad.SetInputText(string.Empty);
				pad.SetCaseMode(WebPosResource.GetInt(13948) != 0);
				pad.AppendChar((char)WebPosResource.GetInt(13952));
				pad.Ok = ApplyInput;
				PopupAlphaNumeric.ShowDialog();
				FocusInput();
				break;
			case 3:
				LargeLabelEx.Text = string.Empty;
				FocusInput();
				break;
			case 4:
				if (LargeLabelEx.Text.Length > 0)
					LargeLabelEx.Text = LargeLabelEx.Text.Substring(0, LargeLabelEx.Text.Length - 1);
				FocusInput();
				break;
			case 5:
				if (Cancel != null)
					Cancel(null);
				Popup.Close();
				break;
			case 6:
				ListItemPanel selected = null;
				foreach (object control in ResultPanel.Controls)
				{
					ListItemPanel item = (ListItemPanel)control;
					if (item.Selected)
					{
						selected = item;
						break;
					}
				}
				if (Ok != null)
					Ok(selected);
				Popup.Close();
				break;
			}
		}

		/*******************************************************************/
		private async void ValidateInput()
		{
			if (AutoSearch)
				await SearchAsync();
		}

		/*******************************************************************/
		private async Task SearchAsync()
		{
			string input = LargeLabelEx.Text.Trim();
			if (!string.IsNullOrEmpty(input))
			{
				bool numeric = char.IsDigit(input[0]);
				await Hub.Invoke(string.Format(WebPosKeyResource.GetString(7614), GetQuery(), numeric ? WebPosKeyResource.GetString(7651) : Colkey, ResponseTextReader.EscapeAndValid(input)), null, null, WebPosResource.GetInt(14020));
			}
		}

		/*******************************************************************/
		internal async void PopulateResults(List<WebPos.SearchRec> records)
		{
			await Context;

			ClearResults();

			int index = 0;
			foreach (WebPos.SearchRec rec in records)
			{
				ListItemPanel item = new ListItemPanel(Context);
				item.Id = rec.Id;
				item.SetSubtitle(rec.Code);
				item.SetTitle(rec.Name);
				item.Extra = rec.Extra;
				item.Width = Total;
				item.TabIndex = ++index;
				item.Controller = this;
				ResultPanel.Controls.Add(item);
			}
		}
	}
}
