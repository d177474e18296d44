using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App;
using WebPos.Properties;
using Xunit;

namespace WebPos.Tests
{
	public sealed class HubTests : WindowTest
	{
		[Fact]
		public async System.Threading.Tasks.Task CommandAcceptedRunsDoneRefusedRunsFailedAndPushesArrive()
		{
			List<string> messages = new List<string>();
			string orders = null;
			bool done = false, failed = false;
			SearchHubService hub = new SearchHubService(new SynchronizationContext(), (text, timeout) => { lock (messages) messages.Add(text); }, () => { });
			hub.On("orders", args => orders = (string)args[0]);
			hub.On("message", args => { lock (messages) messages.Add((string)args[0]); });
			await hub.Start();
			// The join pushes only station 2's orders with status below 4. The two asserts below
			// check that filter on the seeded orders.
			await hub.Invoke("JoinGroup 2", () => done = true, () => failed = true, 10000);
			// The order is unknown, so the server pushes "!Unknown order 99" and the failure
			// callback runs. done stays true only if this success callback never runs.
			await hub.Invoke("UpdateStatus 99 2 2", () => done = false, () => failed = true, 10000);
			Until(() => done && failed && orders != null && messages.Contains("!Unknown order 99"));
			Assert.Contains("\"QueueNo\":5", orders);
			Assert.DoesNotContain("\"QueueNo\":3", orders);
		}
	}

	public sealed class BoardTests : WindowTest
	{
		[Fact]
		public void BoardShowsItsStationsOrdersAdvancesTheirStatusAndRefusesPastDone() => OnUi(() =>
		{
			OrderBoardForm board = new OrderBoardForm();
			board.Show();
			FlowLayoutPanel orders = Get<FlowLayoutPanel>(board, "ordersPanel");
			Until(() => orders.Controls.Count == 2);
			// The day box holds the first three letters of the English day name, and the date box
			// the invariant "d MMM yyyy" form.
			Assert.Equal(DateTime.Now.DayOfWeek.ToString().Substring(0, 3), Get<TextBox>(board, "dayTextBox").Text);
			Assert.Equal(DateTime.Now.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture), Get<TextBox>(board, "dateTextBox").Text);
			SalesPanel ticket = orders.Controls.OfType<SalesPanel>().Single(panel => Get<Label>(panel, "numberLabel").Text == "4");
			Assert.Equal(2, Get<FlowLayoutPanel>(ticket, "flowPanel").Controls.Count);
			foreach (OrderStatus next in new[] { OrderStatus.Ready, OrderStatus.Done })
			{
				ticket.Clicked(ticket);
				Until(() => ticket.GetStatus() == next && Get<Label>(ticket, "statusLabel").Text == next.ToString());
			}
			Assert.Equal(Color.SteelBlue, Get<Label>(ticket, "statusLabel").BackColor);
			// One click past Done is refused: the message shows red, then hides, and the ticket
			// keeps Done.
			ticket.Clicked(ticket);
			Label message = Get<Label>(board, "messageLabel");
			Until(() => message.Visible && message.BackColor == Color.Red);
			Until(() => !message.Visible);
			Assert.Equal(OrderStatus.Done, ticket.GetStatus());
		});

		[Fact]
		public void BoardShowsTheTicketsOnceAfterTheServerRestarts() => OnUi(() =>
		{
			OrderBoardForm board = new OrderBoardForm();
			board.Show();
			FlowLayoutPanel orders = Get<FlowLayoutPanel>(board, "ordersPanel");
			Label message = Get<Label>(board, "messageLabel");
			Until(() => orders.Controls.Count == 2);
			// Stopping the server ends the open polls, and the board shows its red message.
			Server.Stop();
			Until(() => message.Visible && message.BackColor == Color.Red);
			Server = StartServer();
			Until(() => !message.Visible && orders.Controls.Count == 2, 90000);
			// After the reconnect, waiting three more seconds checks that the tickets are not
			// added a second time.
			DateTime end = DateTime.Now.AddSeconds(3);
			Until(() => DateTime.Now > end);
			Assert.Equal(2, orders.Controls.Count);
		});
	}

	public sealed class CashierTests : WindowTest
	{
		private static List<PriceTag> Tags(ItemListControl list) => Get<FlowLayoutPanel>(list, "Panel").Controls.OfType<PriceTag>().ToList();

		[Fact]
		public void CardHolderShownItemsRungUpAndPaidByCard() => OnUi(() =>
		{
			CardReaderForm cashier = new CardReaderForm();
			cashier.Show();
			ImageCaption holder = Get<ImageCaption>(cashier, "holderCaption");
			Label balance = Get<Label>(cashier, "balanceLabel");
			QuantityEditor sale = Get<QuantityEditor>(cashier, "quantityEditor");
			File.WriteAllText(Card, "04A1B2C3");
			// ImageLocation must name a file that exists, so the photo has been saved to disk.
			Until(() => Text(holder) == "Ana Lopez" && balance.Text == "50.00" && File.Exists(Get<PictureBox>(holder, "picture").ImageLocation));
			ItemListControl favourites = Get<ItemListControl>(cashier, "favouriteList");
			Until(() => Tags(favourites).Count == 4);
			Tags(favourites).Single(tag => tag.GetNameText() == "Pasta").PerformClick();
			Until(() => sale.GetCount() == 1);
			// A second click raises the line's quantity instead of adding a line: the count stays
			// 1 and the total is 9.00 = 2 × 4.50.
			Tags(favourites).Single(tag => tag.GetNameText() == "Pasta").PerformClick();
			Until(() => sale.GetTotal() == 9.00m);
			Tags(favourites).Single(tag => tag.GetNameText() == "Coffee").PerformClick();
			// Coffee adds 10.60 − 9.00 = 1.60 as a second line.
			Until(() => sale.GetCount() == 2 && Get<Label>(cashier, "totalLabel").Text == "10.60");
			Call(sale.Lines.Single(line => line.GetName() == "Coffee").Controls[0], "OnClick", EventArgs.Empty);
			Until(() => sale.GetCount() == 1 && sale.GetTotal() == 9.00m);
			Get<Button>(cashier, "payButton").PerformClick();
			// Paying by card takes the 9.00 total from the balance: 50.00 − 9.00 = 41.00.
			Until(() => balance.Text == "41.00" && sale.GetCount() == 0);
			string receipts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "receipts");
			// The server writes receipts beside data.json, which sits in the test's base
			// directory.
			Until(() => Directory.GetFiles(receipts).Any(file => File.ReadAllText(file).Contains("Pasta  2  plate  9.00")));
		});

		[Fact]
		public void CashPaymentSendsTheSaleToTheBoardWithItsQueueNumber() => OnUi(() =>
		{
			Settings.Default["ToServiceId"] = (ushort)1;
			OrderBoardForm board = new OrderBoardForm();
			board.Show();
			FlowLayoutPanel orders = Get<FlowLayoutPanel>(board, "ordersPanel");
			CardReaderForm cashier = new CardReaderForm();
			cashier.Show();
			QuantityEditor sale = Get<QuantityEditor>(cashier, "quantityEditor");
			Until(() => orders.Controls.Count == 2 && Tags(Get<ItemListControl>(cashier, "favouriteList")).Count == 4);
			Tags(Get<ItemListControl>(cashier, "favouriteList")).Single(tag => tag.GetNameText() == "Water").PerformClick();
			Until(() => sale.GetCount() == 1);
			// The dialogs open modally inside PerformClick below, so their key presses are queued
			// before it. Here 12.5 + 7.5 = 20 is the cash given.
			InDialog<InputPad>(pad => Press(pad, "1", "2", ".", "5", "+", "7", ".", "5", "OK"));
			InDialog<AmountPad>(pad =>
			{
				Press(pad, "OK");
				// OK with nothing entered keeps the pad open. 7 is then the queue number the board
				// must show.
				Assert.True(pad.Visible);
				Press(pad, "7", "OK");
			});
			Get<Button>(cashier, "payButton").PerformClick();
			Assert.Equal("20.00", Get<Label>(cashier, "paidLabel").Text);
			// Change is 20.00 − 19.00 = 1.00, the price of the water.
			Assert.Equal("19.00", Get<Label>(cashier, "changeLabel").Text);
			Until(() => orders.Controls.OfType<SalesPanel>().Any(ticket => Get<Label>(ticket, "numberLabel").Text == "7") && sale.GetCount() == 0);
		});

		[Fact]
		public void NameSearchPicksAHolderAndTopUpRaisesTheBalanceOnlyWhenConfirmed() => OnUi(() =>
		{
			CardReaderForm cashier = new CardReaderForm();
			cashier.Show();
			ImageCaption holder = Get<ImageCaption>(cashier, "holderCaption");
			Label balance = Get<Label>(cashier, "balanceLabel");
			Until(() => Get<SearchHubService>(cashier, "hub") != null && Tags(Get<ItemListControl>(cashier, "favouriteList")).Count == 4);
			Get<TextBox>(cashier, "inputBox").Text = "lopez";
			InDialog<SearchBoxControl>(box =>
			{
				Control second = Get<FlowLayoutPanel>(box, "ResultPanel").Controls[1];
				// "lopez" matches more than one holder, and the second result is Carla Lopez.
				Call(second, "SelectItem");
				box.OkButton.PerformClick();
			});
			Get<Button>(cashier, "findButton").PerformClick();
			Until(() => Text(holder) == "Carla Lopez" && balance.Text == "0.00");
			foreach (bool yes in new[] { false, true })
			{
				InDialog<InputPad>(pad => Press(pad, "5", "OK"));
				InDialog<ConfirmPopup>(confirm => (yes ? confirm.YesButton : confirm.NoButton).PerformClick());
				Get<Button>(cashier, "topUpButton").PerformClick();
				// A refused top-up changes nothing on screen, so a fixed wait is needed before
				// checking that the balance stayed put.
				DateTime end = DateTime.Now.AddSeconds(2);
				Until(() => DateTime.Now > end);
				Assert.Equal(yes ? "5.00" : "0.00", balance.Text);
			}
		});

		[Fact]
		public void EmptyStationCodeShowsItsMessageAndStartsNeitherReaderNorHub() => OnUi(() =>
		{
			Settings.Default["StationCode"] = string.Empty;
			CardReaderForm cashier = new CardReaderForm();
			CardTerminalForm terminal = new CardTerminalForm();
			Label status = Get<Label>(cashier, "messageLabel"), terminalStatus = Get<Label>(terminal, "messageLabel");
			Until(() => status.Text == "Station code is not set" && status.BackColor == Color.Red && terminalStatus.ForeColor == Color.Red);
			Assert.Null(Get<SearchHubService>(cashier, "hub"));
			Assert.Null(Get<SearchHubService>(terminal, "hubService"));
		});
	}

	public sealed class TerminalTests : WindowTest
	{
		[Fact]
		public void CardShowsTheHolderAmountChangesTheBalanceAndFailsWhenTheServerStops() => OnUi(() =>
		{
			CardTerminalForm terminal = new CardTerminalForm();
			terminal.Show();
			ImageCaption screen = Get<ImageCaption>(terminal, "holderCaption");
			Label balance = Get<Label>(terminal, "balanceLabel"), message = Get<Label>(terminal, "messageLabel");
			Button amount = Get<Button>(terminal, "amountButton");
			Until(() => Get<SearchHubService>(terminal, "hubService") != null);
			File.WriteAllText(Card, "04D4E5F6");
			// 04D4E5F6 is seeded for Ben Carter. The 5 entered next raises 12.50 to 17.50.
			Until(() => Text(screen) == "Ben Carter" && balance.Text == "12.50" && File.Exists(Get<PictureBox>(screen, "picture").ImageLocation));
			InDialog<InputPad>(pad => Press(pad, "5", "OK"));
			amount.PerformClick();
			Until(() => balance.Text == "17.50");
			When(() => Open<SearchBoxControl>() != null, () => Call(Open<SearchBoxControl>(), "ApplyInput", "kim"));
			When(() => Open<SearchBoxControl>() != null && Get<FlowLayoutPanel>(Open<SearchBoxControl>(), "ResultPanel").Controls.Count == 1, () =>
			{
				Call(Get<FlowLayoutPanel>(Open<SearchBoxControl>(), "ResultPanel").Controls[0], "SelectItem");
				Open<SearchBoxControl>().OkButton.PerformClick();
			});
			Get<Button>(terminal, "findCardButton").PerformClick();
			Until(() => Text(screen) == "David Kim" && balance.Text == "100.00");
			// With the server stopped, the next amount cannot be sent and is reported in red as
			// not accepted.
			Server.Stop();
			InDialog<InputPad>(pad => Press(pad, "1", "OK"));
			amount.PerformClick();
			Until(() => message.Visible && message.ForeColor == Color.Red && message.Text == "1.00 not accepted");
		});
	}

	public sealed class PopupTests : WindowTest
	{
		[Fact]
		public void InputPadCalculatesAndPassesTheResultToOk() => OnUi(() =>
		{
			InputPad pad = new InputPad { AutoClose = true };
			DialogForm.Host(pad);
			decimal entered = 0;
			// Queued before Ask, so the presses run inside the dialog Ask opens. 12.5 + 7.5 = 20.
			InDialog<InputPad>(shown => Press(shown, "1", "2", ".", "5", "+", "7", ".", "5", "OK"));
			pad.Ask("Cash", value => entered = value);
			Assert.Equal(20m, entered);
			InDialog<InputPad>(shown => Press(shown, "$10", "$5", "x²", "Del", "OK"));
			pad.Ask("Cash", value => entered = value);
			Assert.Equal(22m, entered);
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// Under de-DE, where ',' separates decimals, the '.' key must still give 2.5. The
			// culture is restored before the assert.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			InDialog<InputPad>(shown => Press(shown, "1/x", "2", ".", "5", "OK"));
			pad.Ask("Cash", value => entered = value);
			Thread.CurrentThread.CurrentCulture = culture;
			Assert.Equal(2.5m, entered);
		});

		[Fact]
		public void AmountPadRefusesOutOfRangeAndDecimalsAndPassesAValidAmount() => OnUi(() =>
		{
			List<decimal> entered = new List<decimal>();
			AmountPad pad = new AmountPad { MinAmount = 1, MaxAmount = 255, AllowDecimal = false };
			pad.Dialog = DialogForm.Host(pad);
			pad.AmountEntered += entered.Add;
			// 0 is below the minimum, 300 is above 255, and 2.5 has decimals, so only 7 reaches
			// AmountEntered.
			InDialog<AmountPad>(shown => Press(shown, "0", "OK", "Clear", "3", "0", "0", "OK", "Clear", "2", ".", "5", "OK", "Clear", "7", "OK"));
			pad.Dialog.ShowDialog();
			Assert.Equal(new[] { 7m }, entered);
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			pad.AllowDecimal = true;
			pad.SetDecimalPlaces(2);
			InDialog<AmountPad>(shown => Press(shown, "Clear", "2", ".", "5", "OK"));
			pad.Dialog.ShowDialog();
			Thread.CurrentThread.CurrentCulture = culture;
			Assert.Equal(new[] { 7m, 2.5m }, entered);
		});

		[Fact]
		public void ConfirmPopupRunsOnlyTheChosenActionAndCloses() => OnUi(() =>
		{
			ConfirmPopup confirm = new ConfirmPopup();
			DialogForm dialog = DialogForm.Host(confirm);
			string chosen = string.Empty;
			confirm.Yes = () => chosen += "yes";
			confirm.No = () => chosen += "no";
			// Only the No action may run, and the dialog must close.
			InDialog<ConfirmPopup>(shown => shown.NoButton.PerformClick());
			dialog.ShowDialog();
			Assert.Equal("no", chosen);
			Assert.False(dialog.Visible);
		});
	}
}
