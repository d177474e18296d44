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
		private string QueryName;
		private string SearchColumn;
		private int ResultWidth;
		private System.ComponentModel.IContainer components;
		public Button SearchButton;
		public Button ClearButton;
		private FlowLayoutPanel ResultPanel;
		private TextBox SearchTextBox;
		public Button OkButton;
		public Button CancelButton;
		public Button HelpButton;
		public Button SettingsButton;
		public Button CloseButton;
		private SynchronizationContext Ctx;
		private Action<ListItemPanel> DlgOk;
		private Action<ListItemPanel> DlgCancel;
		private Form DlgPopup;
		private bool ClearFirstFlag;
		private bool AutoSearchFlag;
		private FlowLayoutPanel PanelRef;
		private DialogForm AlphaNumeric;

		/*******************************************************************/
		public SearchBoxControl() : base()
		{
			// The default search column, also set back by the search button.
			SearchColumn = WebPosKeyResource.GetString(4883);
			InitializeComponent();

			Utils.SetDigitalFont(this, PosMode.IsTouchMode());
			// Taken after the layout is built, so every result row is as wide as the result panel.
			ResultWidth = ResultPanel.Width;

			// Every button among the direct child controls is routed to ButtonClick, which tells
			// them apart by caption.
			foreach (object control in Controls)
			{
				Button button = control as Button;
				if (button != null)
					button.Click += ButtonClick;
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
			return QueryName;
		}

		/*******************************************************************/
		public void SetQuery(string value)
		{
			string save = QueryName;
			// Switching to another table clears the typed text and the old results; setting the
			// same query again keeps both.
			QueryName = ResponseTextReader.EscapeAndValid(value);
			if (QueryName != save)
			{
				SearchTextBox.Text = string.Empty;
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
			get { return ClearFirstFlag; }
			set { ClearFirstFlag = value; }
		}

		/*******************************************************************/
		public bool AutoSearch
		{
			get { return AutoSearchFlag; }
			set { AutoSearchFlag = value; }
		}

		/*******************************************************************/
		public string GetSearchText()
		{
			return SearchTextBox.Text;
		}

		/*******************************************************************/
		public void SetSearchText(string s)
		{
			SearchTextBox.Text = s;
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
			// SearchBoxKeys gets the key first; the base handling runs only when it does not take
			// it.
			return SearchBoxKeys.ProcessKeyPreview(this, ref m) || base.ProcessKeyPreview(ref m);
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

			// The map is built once, from the same resource strings that caption the buttons in
			// InitializeComponent, so dispatch depends on those captions. Two equal captions would
			// make Add throw.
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
			// SettingsButton switches to the other search column and searches at once.
			case 0:
				SearchColumn = WebPosKeyResource.GetString(7590);
				await SearchAsync();
				FocusInput();
				break;
			// SearchButton sets the default column back and searches.
			case 1:
				SearchColumn = WebPosKeyResource.GetString(4883);
				await SearchAsync();
				FocusInput();
				break;
			case 2:
				// HelpButton opens the alphanumeric pad; its OK goes to ApplyInput, which searches
				// only when AutoSearch is set.
				InputPad pad = (InputPad)PopupAlphaNumeric.FindContentControl();
				pad.SetDisplayText(string.Format(WebPosKeyResource.GetString(7599), WebPosResource.GetInt(13944) != 0 ? SearchColumn.ToUpper() : SearchColumn));
				pad.SetInputText(string.Empty);
				pad.SetCaseMode(WebPosResource.GetInt(13948) != 0);
				pad.AppendChar((char)WebPosResource.GetInt(13952));
				pad.Ok = ApplyInput;
				PopupAlphaNumeric.ShowDialog();
				FocusInput();
				break;
			case 3:
				SearchTextBox.Text = string.Empty;
				FocusInput();
				break;
			case 4:
				// CloseButton deletes the last typed character and does nothing on empty text.
				if (SearchTextBox.Text.Length > 0)
					SearchTextBox.Text = SearchTextBox.Text.Substring(0, SearchTextBox.Text.Length - 1);
				FocusInput();
				break;
			case 5:
				// Cancel is handed null before the popup closes.
				if (Cancel != null)
					Cancel(null);
				Popup.Close();
				break;
			case 6:
				// Takes the first selected result, or null when none is selected, and Ok still
				// runs with that null. The cast relies on PopulateResults adding only
				// ListItemPanel rows.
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
			// Blank or whitespace-only input sends no search.
			string input = SearchTextBox.Text.Trim();
			if (!string.IsNullOrEmpty(input))
			{
				// Input that starts with a digit always searches the numeric column, whatever
				// SearchColumn holds.
				bool numeric = char.IsDigit(input[0]);
				await Hub.Invoke(string.Format(WebPosKeyResource.GetString(7614), GetQuery(), numeric ? WebPosKeyResource.GetString(7651) : SearchColumn, ResponseTextReader.EscapeAndValid(input)), null, null, WebPosResource.GetInt(14020));
			}
		}

		/*******************************************************************/
		internal async void PopulateResults(List<WebPos.SearchRec> records)
		{
			// Runs on the UI thread. New results replace the old ones, and TabIndex counts from 1
			// in the order received.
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
				item.Width = ResultWidth;
				item.TabIndex = ++index;
				item.Controller = this;
				ResultPanel.Controls.Add(item);
			}
		}
	}
}
