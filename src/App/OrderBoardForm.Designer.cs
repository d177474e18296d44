using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebPos.Properties;

namespace App
{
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
