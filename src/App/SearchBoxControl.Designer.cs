using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class SearchBoxControl
	{
		private SearchHubService hubService;

		private void InitializeComponent()
		{
			Button Key(int text, int x, int y)
			{
				Button key = new Button { Text = WebPosKeyResource.GetString(text), Bounds = new Rectangle(x, y, 80, 36) };
				Controls.Add(key);
				return key;
			}
			SearchTextBox = new TextBox { Bounds = new Rectangle(5, 5, 330, 28), ReadOnly = true, Font = new Font(FontFamily.GenericSansSerif, 12) };
			ResultPanel = new FlowLayoutPanel { Bounds = new Rectangle(5, 120, 330, 330), FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
			Controls.AddRange(new Control[] { SearchTextBox, ResultPanel });
			SettingsButton = Key(2890, 5, 38);
			SearchButton = Key(4819, 88, 38);
			HelpButton = Key(4845, 171, 38);
			CloseButton = Key(6, 254, 38);
			ClearButton = Key(1, 5, 78);
			CancelButton = Key(27, 171, 78);
			OkButton = Key(40, 254, 78);
			Size = new Size(340, 455);
		}

		/// <summary>Opens the search dialog on a table (cards, items); OK hands the selected result to ok.</summary>
		public void Show(string query, Action<ListItemPanel> ok)
		{
			SetQuery(query);
			Ok = ok;
			if (!Popup.Visible)
				Popup.ShowDialog();
		}

		internal void ApplyInput(string text)
		{
			SearchTextBox.Text = text;
			ValidateInput();
		}

		private void FocusInput() => SearchTextBox.Focus();

		private void ClearResults() => ResultPanel.Controls.Clear();
	}
}
