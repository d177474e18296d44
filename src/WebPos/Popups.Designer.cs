using System;
using System.Drawing;
using System.Threading;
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

	/***********************************************************************/
	public sealed partial class ConfirmPopup
	{
		private void InitializeComponent()
		{
			InfoLabel = new Label { Bounds = new Rectangle(5, 5, 290, 40), Font = new Font(FontFamily.GenericSansSerif, 12) };
			InputBox = new TextBox { Bounds = new Rectangle(5, 50, 290, 28), ReadOnly = true };
			YesButton = new Button { Text = "Yes", Bounds = new Rectangle(5, 90, 140, 44) };
			NoButton = new Button { Text = "No", Bounds = new Rectangle(155, 90, 140, 44) };
			Controls.AddRange(new Control[] { InfoLabel, InputBox, YesButton, NoButton });
			Size = new Size(300, 140);
		}

		private void ButtonClick(object sender, EventArgs e)
		{
			Popup.Close();
			(sender == YesButton ? Yes : No)?.Invoke();
		}
	}

	/***********************************************************************/
	public sealed partial class ItemListControl
	{
		private void InitializeComponent()
		{
			TitleBox = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
			Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White };
			Controls.AddRange(new Control[] { Panel, TitleBox });
		}

		private void ClearItems() => Panel.Controls.Clear();
	}

	/***********************************************************************/
	/// <summary>An item (or item group) button of an ItemListControl.</summary>
	public sealed class PriceTag : Button
	{
		private string nameText = string.Empty;
		private string valueText = string.Empty;

		public PriceTag(SynchronizationContext context)
		{
			Context = context;
			Size = new Size(136, 50);
			Click += (sender, e) => OnClickItem?.Invoke(this);
		}

		public SynchronizationContext Context { get; }
		public ushort Id { get; set; }
		public string Unit { get; set; }
		public Action<PriceTag> OnClickItem { get; set; }

		public string GetValueText() => valueText;

		public void SetNameText(string text)
		{
			nameText = text;
			Text = nameText + "\n" + valueText;
		}

		public void SetValueText(string text)
		{
			valueText = text;
			Text = nameText + "\n" + valueText;
		}

		public void SetNameColor(Color color) => ForeColor = color;
	}

	/***********************************************************************/
	/// <summary>A card holder's photo with the name under it.</summary>
	public sealed class ImageCaption : UserControl
	{
		private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly Label caption = new Label { Dock = DockStyle.Bottom, Height = 28, TextAlign = ContentAlignment.MiddleCenter };

		public ImageCaption()
		{
			BorderStyle = BorderStyle.FixedSingle;
			Controls.AddRange(new Control[] { picture, caption });
		}

		public void SetText(string text) => caption.Text = text;
		public void SetPictureName(string path)
		{
			picture.ImageLocation = path.Length == 0 ? null : path;
			if (path.Length == 0)
				picture.Image = null;
		}

		public void Clear()
		{
			SetText(string.Empty);
			SetPictureName(string.Empty);
		}
	}

	/***********************************************************************/
	/// <summary>Number pad that passes on only an amount within its limits.</summary>
	public sealed class AmountPad : UserControl
	{
		private readonly Label caption = new Label { Bounds = new Rectangle(5, 5, 230, 24) };
		private readonly TextBox amountBox = new TextBox { Bounds = new Rectangle(5, 32, 230, 26) };
		private byte decimalPlaces;

		public AmountPad()
		{
			Controls.AddRange(new Control[] { caption, amountBox });
			string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", WebPosKeyResource.GetString(1), WebPosKeyResource.GetString(27), WebPosKeyResource.GetString(40) };
			for (int i = 0; i < keys.Length; i++)
			{
				Button key = new Button { Text = keys[i], Bounds = new Rectangle(5 + i % 3 * 77, 62 + i / 3 * 42, 74, 40) };
				key.Click += KeyClick;
				Controls.Add(key);
			}
			Size = new Size(240, 275);
		}

		public decimal MaxAmount { get; set; }
		public decimal MinAmount { get; set; }
		public bool AllowDecimal { get; set; }
		public DialogForm Dialog { get; set; }
		public event Action<decimal> AmountEntered;

		public void SetAmountText(string text) => caption.Text = text;
		public void SetDecimalPlaces(byte places) => decimalPlaces = places;
		public void SetAmount(decimal amount) => amountBox.Text = DecimalFormatter.Format(amount, decimalPlaces, false, false);

		private void KeyClick(object sender, EventArgs e)
		{
			string key = ((Button)sender).Text;
			if (key == WebPosKeyResource.GetString(1))
				amountBox.Text = string.Empty;
			else if (key == WebPosKeyResource.GetString(27))
				Dialog.Close();
			else if (key == WebPosKeyResource.GetString(40))
				Enter();
			else
				amountBox.AppendText(key == "." ? System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : key);
		}

		private void Enter()
		{
			bool valid = decimal.TryParse(amountBox.Text, out decimal amount) && amount >= MinAmount && amount <= MaxAmount
				&& decimal.Round(amount, AllowDecimal ? decimalPlaces : 0) == amount;
			caption.ForeColor = valid ? SystemColors.ControlText : Color.Red;
			if (!valid)
				return;
			Dialog.Close();
			AmountEntered?.Invoke(amount);
		}
	}
}
