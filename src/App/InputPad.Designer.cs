using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class InputPad
	{
		private bool calculated;

		private void InitializeComponent()
		{
			Button Key(string text, int column, int row, object tag = null)
			{
				Button key = new Button { Text = text, Tag = tag, Bounds = new Rectangle(5 + column * 66, 62 + row * 42, 64, 40) };
				Controls.Add(key);
				return key;
			}
			inputTextBox = new TextBox { Bounds = new Rectangle(5, 5, 526, 30), Font = new Font(FontFamily.GenericSansSerif, 14) };
			promptLabel = new Label { Bounds = new Rectangle(5, 38, 526, 20) };
			Controls.AddRange(new Control[] { inputTextBox, promptLabel });
			bt7 = Key("7", 0, 0); bt8 = Key("8", 1, 0); bt9 = Key("9", 2, 0);
			btAdd = Key("+", 3, 0, "+"); btSub = Key("-", 4, 0, "-"); btMul = Key("×", 5, 0, "*"); btDiv = Key("÷", 6, 0, "/"); btMod = Key("mod", 7, 0, "%");
			bt4 = Key("4", 0, 1); bt5 = Key("5", 1, 1); bt6 = Key("6", 2, 1);
			btLeft = Key("(", 3, 1, "("); btRight = Key(")", 4, 1, ")"); btInv = Key("1/x", 5, 1); btSquare = Key("x²", 6, 1); btCbrt = Key("∛x", 7, 1);
			bt1 = Key("1", 0, 2); bt2 = Key("2", 1, 2); bt3 = Key("3", 2, 2);
			btNaturalLog = Key("ln", 3, 2); btE = Key("ℯ", 4, 2); btDel = Key("Del", 5, 2); bt500 = Key("$500", 6, 2, 500m); bt100 = Key("$100", 7, 2, 100m);
			bt0 = Key("0", 0, 3); btDot = Key(".", 1, 3);
			OkButton = Key(WebPosKeyResource.GetString(40), 2, 3); CancelButton = Key(WebPosKeyResource.GetString(27), 3, 3);
			bt50 = Key("$50", 4, 3, 50m); bt20 = Key("$20", 5, 3, 20m); bt10 = Key("$10", 6, 3, 10m); bt5dollar = Key("$5", 7, 3, 5m);
			bt1dollar = Key("$1", 0, 4, 1m); bt50c = Key("$0.50", 1, 4, 0.5m); bt20c = Key("$0.20", 2, 4, 0.2m);
			bt10c = Key("$0.10", 3, 4, 0.1m); bt5c = Key("$0.05", 4, 4, 0.05m); bt1c = Key("$0.01", 5, 4, 0.01m);
			for (char letter = 'A'; letter <= 'Z'; letter++)
				Key(letter.ToString(), (letter - 'A') % 8, 5 + (letter - 'A') / 8);
			Size = new Size(536, 440);
		}

		/// <summary>Asks an amount in the pad's dialog; entered gets it when OK gives a number.</summary>
		public void Ask(string prompt, Action<decimal> entered)
		{
			SetDisplayText(prompt);
			SetInputText(string.Empty);
			Ok = text => { if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value)) entered(value); };
			Popup.ShowDialog();
		}

		private void KeyButton_Click(object sender, EventArgs e)
		{
			Button key = (Button)sender;
			if (key == OkButton || key == CancelButton)
			{
				if (key == OkButton && calculated)
					SetInputText(Calculate(GetInputText()));
				calculated = false;
				if (AutoClose)
					Popup.Close();
				(key == OkButton ? Ok : Cancel)?.Invoke(GetInputText());
				return;
			}
			if (ClearFirst)
			{
				SetInputText(string.Empty);
				ClearFirst = false;
			}
			string text = GetInputText();
			if (key.Tag is decimal cash)
				SetInputText(Calculate("(" + (text.Length == 0 ? "0" : text) + ")+" + cash.ToString(CultureInfo.InvariantCulture)));
			else if (key.Tag is string operation)
			{
				calculated = true;
				SetInputText(text + operation);
			}
			else if (key == btDel)
				SetInputText(text.Substring(0, Math.Max(0, text.Length - 1)));
			else if (key == btE)
				SetInputText(text + Math.E.ToString("0.##########", CultureInfo.InvariantCulture));
			else if (key == btInv || key == btSquare || key == btCbrt || key == btNaturalLog)
			{
				if (!double.TryParse(Calculate(text), NumberStyles.Float, CultureInfo.InvariantCulture, out double x))
					return;
				double y = key == btInv ? 1 / x : key == btSquare ? x * x : key == btCbrt ? Math.Sign(x) * Math.Pow(Math.Abs(x), 1.0 / 3) : Math.Log(x);
				SetInputText(y.ToString("0.##########", CultureInfo.InvariantCulture));
			}
			else
				AppendChar(key.Text[0]);
		}

		/// <summary>The value of an arithmetic expression of the pad, or the text itself when it is none.</summary>
		private static string Calculate(string expression)
		{
			try
			{
				return Convert.ToDecimal(new DataTable().Compute(expression, null)).ToString(CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return expression;
			}
		}
	}
}
