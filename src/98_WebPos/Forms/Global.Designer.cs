using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebPos.Properties;

namespace App
{
	/***********************************************************************/
	internal static class Program
	{
		/// <summary>Opens the window named by the first argument, else by the ActivateWindow setting: services, cashier or terminal.</summary>
		[STAThread]
		private static void Main(string[] args)
		{
			new AssemblyResolver();
			Application.EnableVisualStyles();
			string window = args.Length > 0 ? args[0] : Settings.Default.ActivateWindow;
			Application.Run(window == "cashier" ? new CardReaderForm() : window == "terminal" ? (Form)new CardTerminalForm() : new OrderBoardForm());
		}
	}

	/***********************************************************************/
	internal sealed partial class AssemblyResolver
	{
		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs e)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(e.Name).Name + ".dll");
			return File.Exists(path) ? Assembly.LoadFrom(path) : null;
		}

		private static Assembly OnResourceResolve(object sender, ResolveEventArgs e) => Assembly.GetManifestResourceInfo(e.Name) != null ? Assembly : null;
	}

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
			Ok = text => { if (decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal value)) entered(value); };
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
				SetInputText(Calculate("(" + (text.Length == 0 ? "0" : text) + ")+" + cash.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			else if (key.Tag is string operation)
			{
				calculated = true;
				SetInputText(text + operation);
			}
			else if (key == btDel)
				SetInputText(text.Substring(0, Math.Max(0, text.Length - 1)));
			else if (key == btE)
				SetInputText(text + Math.E.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture));
			else if (key == btInv || key == btSquare || key == btCbrt || key == btNaturalLog)
			{
				if (!double.TryParse(Calculate(text), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double x))
					return;
				double y = key == btInv ? 1 / x : key == btSquare ? x * x : key == btCbrt ? Math.Sign(x) * Math.Pow(Math.Abs(x), 1.0 / 3) : Math.Log(x);
				SetInputText(y.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture));
			}
			else
				AppendChar(key.Text[0]);
		}

		/// <summary>The value of an arithmetic expression of the pad, or the text itself when it is none.</summary>
		private static string Calculate(string expression)
		{
			try
			{
				return Convert.ToDecimal(new DataTable().Compute(expression, null)).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return expression;
			}
		}
	}

	/***********************************************************************/
	public sealed partial class StatusBanner
	{
		private void InitializeComponent()
		{
			labelDesc = new Label { Bounds = new Rectangle(0, 0, 120, 20) };
			labelQty = new Label { Bounds = new Rectangle(120, 0, 36, 20), TextAlign = ContentAlignment.TopRight };
			labelUnit = new Label { Bounds = new Rectangle(158, 0, 52, 20) };
			Controls.AddRange(new Control[] { labelDesc, labelQty, labelUnit });
			Size = new Size(210, 20);
		}
	}

	/***********************************************************************/
	public sealed partial class OrderBoardForm
	{
		private SearchHubService hubClient;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			headerLabel = new Label { Bounds = new Rectangle(10, 5, 600, 40), Font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold), Text = Settings.Default.CompanyName };
			labelPendingMeals = new Label { Bounds = new Rectangle(10, 50, 600, 30), Font = new Font(FontFamily.GenericSansSerif, 14) };
			hourTextBox = new TextBox { Bounds = new Rectangle(640, 10, 50, 30), ReadOnly = true };
			minuteTextBox = new TextBox { Bounds = new Rectangle(695, 10, 80, 30), ReadOnly = true };
			dayTextBox = new TextBox { Bounds = new Rectangle(640, 45, 50, 30), ReadOnly = true };
			dateTextBox = new TextBox { Bounds = new Rectangle(695, 45, 130, 30), ReadOnly = true };
			clockPanel = new Panel { Dock = DockStyle.Top, Height = 85 };
			clockPanel.Controls.AddRange(new Control[] { headerLabel, labelPendingMeals, hourTextBox, minuteTextBox, dayTextBox, dateTextBox });
			ordersPanel = new FlowLayoutPanel { AutoScroll = true };
			messageLabel = new Label { Bounds = new Rectangle(100, 300, 800, 60), Font = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold), ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter, Visible = false };
			Controls.AddRange(new Control[] { messageLabel, ordersPanel, clockPanel });
			Size = new Size(Settings.Default.Width, Settings.Default.Height);
			Text = Settings.Default.ServiceTitle;
		}

		/// <summary>Connects, registers the pushes the board handles and joins the station's group.</summary>
		private async Task ConnectAsync()
		{
			stationNo = Settings.Default.ServiceId;
			hubClient = new SearchHubService(mainThreadContext, ShowMessage, Reconnect);
			hubClient.On("message", args => ShowMessage((string)args[0], (int)args[1]));
			hubClient.On("orders", args => LoadOrders((string)args[0]));
			hubClient.On("status", args => ordersPanel.Controls.OfType<SalesPanel>().FirstOrDefault(ticket => ticket.SalesId == (uint)args[0])?.SetStatus((OrderStatus)(byte)args[1]));
			await hubClient.Start();
			await hubClient.Invoke(string.Format("JoinGroup {0}", stationNo), null, null, 0);
		}

		private void ClockTick(object state)
		{
			now = DateTime.Now;
			RefreshClockAsync().ConfigureAwait(false);
		}

		private void MessageTimeout(object state)
		{
			messagePending = false;
			ShowMessage(string.Empty, 0);
		}
	}
}
