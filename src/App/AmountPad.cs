using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace App
{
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
			// The last three keys carry resource texts, and KeyClick tells them from digits by
			// comparing the button text with the same strings.
			string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", WebPosKeyResource.GetString(1), WebPosKeyResource.GetString(27), WebPosKeyResource.GetString(40) };
			for (int i = 0; i < keys.Length; i++)
			{
				// Keys go three to a row, 77 px across and 42 px down. Key 10 (the point) lands in
				// column 1, row 3, at (82, 188).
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
		/// <summary>
		/// Formats with the current decimal places, so SetDecimalPlaces has to come first.
		/// </summary>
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
				amountBox.AppendText(key == "." ? NumberFormatInfo.CurrentInfo.NumberDecimalSeparator : key);
		}

		private void Enter()
		{
			// The text is parsed in the current culture and must sit within inclusive limits with
			// no extra fraction digits. With two places, 1.234 rounds to 1.23 and is refused.
			bool valid = decimal.TryParse(amountBox.Text, out decimal amount) && amount >= MinAmount && amount <= MaxAmount
				&& decimal.Round(amount, AllowDecimal ? decimalPlaces : 0) == amount;
			caption.ForeColor = valid ? SystemColors.ControlText : Color.Red;
			if (!valid)
				return;
			// The dialog closes before subscribers run.
			Dialog.Close();
			AmountEntered?.Invoke(amount);
		}
	}
}
