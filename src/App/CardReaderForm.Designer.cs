namespace App {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;
	using WebPos;
	using WebPos.Properties;

	public sealed partial class CardReaderForm {
		private CardReader reader;
		private DesfireCard desfire;
		private SearchHubService hub;
		private SearchBoxControl searchBox;
		private InputPad inputPad;
		private ConfirmPopup confirmPopup;

		private void InitializeComponent() {
			Font large = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold);
			SynchronizationContext context = SynchronizationContext.Current;
			titleLabel = new Label { Bounds = new Rectangle(10, 5, 600, 40), Font = large, Text = Settings.Default.CompanyName };
			hourBox = new TextBox { Bounds = new Rectangle(700, 10, 40, 28), ReadOnly = true };
			minuteBox = new TextBox { Bounds = new Rectangle(745, 10, 70, 28), ReadOnly = true };
			weekdayBox = new TextBox { Bounds = new Rectangle(820, 10, 50, 28), ReadOnly = true };
			dateBox = new TextBox { Bounds = new Rectangle(875, 10, 130, 28), ReadOnly = true };
			holderCaption = new ImageCaption { Bounds = new Rectangle(10, 60, 200, 240) };
			balanceCaption = new Label { Bounds = new Rectangle(10, 305, 200, 20), Text = "Balance" };
			balanceLabel = new Label { Bounds = new Rectangle(10, 325, 200, 30), Font = large };
			inputBox = new TextBox { Bounds = new Rectangle(10, 365, 140, 28) };
			findButton = new Button { Bounds = new Rectangle(155, 363, 55, 32), Text = "Find" };
			clearCardButton = new Button { Bounds = new Rectangle(10, 400, 200, 40), Text = "Clear card" };
			groupList = new ItemListControl { Bounds = new Rectangle(220, 60, 180, 380) };
			groupItemList = new ItemListControl { Bounds = new Rectangle(405, 60, 300, 380) };
			favouriteList = new ItemListControl { Bounds = new Rectangle(710, 60, 300, 380) };
			minusButton = new Button { Bounds = new Rectangle(220, 450, 50, 40), Text = "-" };
			quantityLabel = new Label { Bounds = new Rectangle(275, 450, 60, 40), Text = quantity.ToString(), Font = large, TextAlign = ContentAlignment.MiddleCenter };
			plusButton = new Button { Bounds = new Rectangle(340, 450, 50, 40), Text = "+" };
			quantityEditor = new QuantityEditor(context) { Bounds = new Rectangle(220, 500, 500, 250), Controller = this };
			totalCaption = new Label { Bounds = new Rectangle(730, 450, 80, 40), Text = "Total" };
			totalLabel = new Label { Bounds = new Rectangle(810, 450, 200, 40), Font = large };
			paidCaption = new Label { Bounds = new Rectangle(730, 500, 80, 24), Text = "Paid" };
			paidLabel = new Label { Bounds = new Rectangle(810, 500, 200, 24) };
			changeCaption = new Label { Bounds = new Rectangle(730, 530, 80, 24), Text = "Change" };
			changeLabel = new Label { Bounds = new Rectangle(810, 530, 200, 24) };
			payButton = new Button { Bounds = new Rectangle(730, 570, 135, 60), Text = "Pay" };
			topUpButton = new Button { Bounds = new Rectangle(875, 570, 135, 60), Text = "Top up" };
			closeButton = new Button { Bounds = new Rectangle(875, 700, 135, 40), Text = "Close" };
			messageLabel = new Label { Bounds = new Rectangle(10, 450, 200, 150), Font = large, ForeColor = Color.White, Visible = false };
			versionLabel = new Label { Bounds = new Rectangle(10, 715, 200, 20), Text = AppConfig.Version };
			Controls.AddRange(new Control[] { titleLabel, hourBox, minuteBox, weekdayBox, dateBox, holderCaption, balanceCaption, balanceLabel, inputBox, findButton, clearCardButton,
				groupList, groupItemList, favouriteList, minusButton, quantityLabel, plusButton, quantityEditor, totalCaption, totalLabel, paidCaption, paidLabel, changeCaption, changeLabel,
				payButton, topUpButton, closeButton, messageLabel, versionLabel });
			foreach (ItemListControl list in new[] { groupList, groupItemList, favouriteList })
				list.SetSyncContext(context);
			groupList.OnClickItem = OpenGroupAsync;
			groupItemList.OnClickItem = AddGroupItemAsync;
			favouriteList.OnClickItem = AddFavouriteAsync;
			clearCardButton.Click += (sender, e) => ResetCardAsync(true);
			findButton.Click += (sender, e) => {
				if (inputBox.Text.Trim().Length == 0)
					searchBox.Show("items", AddFoundItemAsync);
				else
					StartSearchAsync();
			};
			inputBox.KeyDown += (sender, e) => HandleKeyAsync(e);
			minusButton.Click += (sender, e) => ShowTotal(--quantity);
			plusButton.Click += (sender, e) => ShowTotal(++quantity);
			payButton.Click += (sender, e) => Pay();
			topUpButton.Click += (sender, e) => TopUp();
			closeButton.Click += (sender, e) => Close();
			FormClosed += (sender, e) => closing = true;
			amountDialog = DialogForm.Host(inputPad = new InputPad { AutoClose = true });
			searchDialog = DialogForm.Host(searchBox = new SearchBoxControl { Context = context, AutoSearch = true, PopupAlphaNumeric = amountDialog });
			confirmDialog = DialogForm.Host(confirmPopup = new ConfirmPopup());
			Size = new Size(Settings.Default.Width, Settings.Default.Height);
		}

		/// <summary>Creates the hub wrapper and registers the pushes the cashier handles.</summary>
		private void SetupHub() {
			messageLabel.Visible = false;
			terminalNo = Settings.Default.ServiceId;
			hub = searchBox.Hub = new SearchHubService(syncContext, ShowMessage, () => RequestSyncAsync());
			hub.On("message", args => ShowMessage((string)args[0], (int)args[1]));
			hub.On("holder", args => {
				currentCard = args[0].ToObject<SubRec>();
				LoadCardDetailsAsync();
			});
			hub.On("balance", args => balanceLabel.Text = DecimalFormatter.Format(balance = (decimal)args[0], 2, true, false));
			hub.On("items", args => new[] { groupList, favouriteList, groupItemList }[(byte)args[0]].LoadItems(args[1].ToObject<List<ItemRec>>(), new[] { Color.DarkBlue, Color.DarkGreen, Color.Black }[(byte)args[0]]));
			hub.On("results", args => {
				bool open = searchDialog.Visible;
				if (!open)
					searchBox.SetQuery("cards");
				searchBox.PopulateResults(args[0].ToObject<List<SearchRec>>());
				if (!open)
					searchBox.Show("cards", SelectCardAsync);
			});
			hub.On("line", args => {
				ushort itemId = (ushort)args[1];
				itemTexts.TryGetValue(itemId, out TextPair text);
				quantityEditor.SetLine((uint)args[0], itemId, text.Primary ?? itemId.ToString(), text.Secondary, (short)args[2], (decimal)args[3], (byte)args[4]);
				ShowTotal(quantity);
			});
			hub.On("sale", args => saleId = (uint)args[0]);
		}

		/// <summary>Connects and asks for the item lists.</summary>
		private async void ConnectAsync() {
			ResetCardAsync(true);
			ShowTotal(quantity);
			await hub.Start();
			await RequestSyncAsync();
		}

		private void OnClockTick(object state) {
			now = DateTime.Now;
			RefreshClockAsync().ConfigureAwait(false);
		}

		private void MessageTimeout(object state) {
			messagePending = false;
			ShowMessage(string.Empty, 0);
		}

		private void StartReader() {
			lastSerial = reader.Serial;
			readerReady = true;
		}

		/// <summary>The reader loop: a card put on the reader is read once.</summary>
		private void MonitorReader() {
			while (!closing) {
				Thread.Sleep(pollInterval);
				byte[] serial = readerReady ? reader.Serial : null;
				if (serial != null && (lastSerial == null || !serial.SequenceEqual(lastSerial)))
					ReadCardAsync().ConfigureAwait(false);
				lastSerial = serial;
			}
		}

		private void ShowTotal(int nextQuantity) {
			quantity = (short)nextQuantity;
			quantityLabel.Text = quantity.ToString();
			totalLabel.Text = DecimalFormatter.Format(quantityEditor.GetTotal(), 2, true, false);
		}

		/// <summary>A holder pays by card; without one the cash tendered is asked.</summary>
		private void Pay() {
			decimal due = quantityEditor.GetTotal();
			if (currentCard != null)
				PayByCardAsync(due, due);
			else
				inputPad.Ask(payButton.Text + " " + totalLabel.Text, paid => PayCashAsync(due, paid));
		}

		private void TopUp() {
			if (currentCard == null)
				return;
			inputPad.Ask(topUpButton.Text, value => {
				confirmPopup.SetStatus(topUpButton.Text + " " + currentCard.Name + "?");
				confirmPopup.SetInput(DecimalFormatter.Format(value, 2, true, false));
				confirmPopup.Yes = () => SendTopUpAsync(value);
				confirmDialog.ShowDialog();
			});
		}

		/// <summary>After payment: the receipt goes to the server, then the sale is closed.</summary>
		private void OnPaid() {
			StringBuilder receipt = new StringBuilder(Settings.Default.CompanyName).AppendLine();
			foreach (PriceDisplay line in quantityEditor.Lines)
				receipt.AppendLine(string.Join("  ", line.GetName(), line.GetQuantity(), line.Unit, DecimalFormatter.Format(line.ComputeTotal(), 2, true, false)));
			receipt.AppendLine(string.Join("  ", totalCaption.Text, totalLabel.Text, paidCaption.Text, paidLabel.Text, changeCaption.Text, changeLabel.Text));
			PrintReceiptAsync(saleId.ToString(), receipt.ToString());
			CloseSaleAsync();
		}

		/// <summary>The sale is closed: clear it for the next one.</summary>
		private void OnSaleClosed() {
			saleId = 0;
			quantityEditor.Initialize(true);
			quantityEditor.SetCountText(string.Empty);
			ResetCardAsync(false);
			ShowTotal(quantity);
		}
	}
}
