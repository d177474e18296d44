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
		private CardReader keyPair;
		private DesfireCard keyExchange;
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
			imageCaption = new ImageCaption { Bounds = new Rectangle(10, 60, 200, 240) };
			messageCaption = new Label { Bounds = new Rectangle(10, 305, 200, 20), Text = "Balance" };
			messageLabel = new Label { Bounds = new Rectangle(10, 325, 200, 30), Font = large };
			inputBox = new TextBox { Bounds = new Rectangle(10, 365, 140, 28) };
			enterButton = new Button { Bounds = new Rectangle(155, 363, 55, 32), Text = "Find" };
			cancelButton = new Button { Bounds = new Rectangle(10, 400, 200, 40), Text = "Clear card" };
			leftList = new ItemListControl { Bounds = new Rectangle(220, 60, 180, 380) };
			rightList = new ItemListControl { Bounds = new Rectangle(405, 60, 300, 380) };
			itemList = new ItemListControl { Bounds = new Rectangle(710, 60, 300, 380) };
			minusButton = new Button { Bounds = new Rectangle(220, 450, 50, 40), Text = "-" };
			quantityLabel = new Label { Bounds = new Rectangle(275, 450, 60, 40), Text = quantity.ToString(), Font = large, TextAlign = ContentAlignment.MiddleCenter };
			plusButton = new Button { Bounds = new Rectangle(340, 450, 50, 40), Text = "+" };
			quantityEditor = new QuantityEditor(context) { Bounds = new Rectangle(220, 500, 500, 250), Controller = this };
			nameLabel = new Label { Bounds = new Rectangle(730, 450, 80, 40), Text = "Total" };
			priceLabel = new Label { Bounds = new Rectangle(810, 450, 200, 40), Font = large };
			amountCaption = new Label { Bounds = new Rectangle(730, 500, 80, 24), Text = "Paid" };
			amountLabel = new Label { Bounds = new Rectangle(810, 500, 200, 24) };
			changeCaption = new Label { Bounds = new Rectangle(730, 530, 80, 24), Text = "Change" };
			changeLabel = new Label { Bounds = new Rectangle(810, 530, 200, 24) };
			payButton = new Button { Bounds = new Rectangle(730, 570, 135, 60), Text = "Pay" };
			rebateButton = new Button { Bounds = new Rectangle(875, 570, 135, 60), Text = "Top up" };
			closeButton = new Button { Bounds = new Rectangle(875, 700, 135, 40), Text = "Close" };
			statusLabel = new Label { Bounds = new Rectangle(10, 450, 200, 150), Font = large, ForeColor = Color.White, Visible = false };
			versionLabel = new Label { Bounds = new Rectangle(10, 715, 200, 20), Text = AppConfig.Version };
			Controls.AddRange(new Control[] { titleLabel, hourBox, minuteBox, weekdayBox, dateBox, imageCaption, messageCaption, messageLabel, inputBox, enterButton, cancelButton,
				leftList, rightList, itemList, minusButton, quantityLabel, plusButton, quantityEditor, nameLabel, priceLabel, amountCaption, amountLabel, changeCaption, changeLabel,
				payButton, rebateButton, closeButton, statusLabel, versionLabel });
			foreach (ItemListControl list in new[] { leftList, rightList, itemList })
				list.SetSyncContext(context);
			leftList.OnClickItem = LogAsync;
			rightList.OnClickItem = SyncAsync;
			itemList.OnClickItem = ReaderPollAsync;
			cancelButton.Click += (sender, e) => ResetCardAsync(true);
			enterButton.Click += (sender, e) => {
				if (inputBox.Text.Trim().Length == 0)
					searchBox.Show("items", ReadTagAsync);
				else
					DisconnectAsync();
			};
			inputBox.KeyDown += (sender, e) => HandleKeyAsync(e);
			minusButton.Click += (sender, e) => ShowTotal(--quantity);
			plusButton.Click += (sender, e) => ShowTotal(++quantity);
			payButton.Click += (sender, e) => Pay();
			rebateButton.Click += (sender, e) => TopUp();
			closeButton.Click += (sender, e) => Close();
			FormClosed += (sender, e) => closing = true;
			amountDialog = DialogForm.Host(inputPad = new InputPad { AutoClose = true });
			messageDialog = DialogForm.Host(searchBox = new SearchBoxControl { Context = context, AutoSearch = true, PopupAlphaNumeric = amountDialog });
			confirmDialog = DialogForm.Host(confirmPopup = new ConfirmPopup());
			Size = new Size(Settings.Default.Width, Settings.Default.Height);
		}

		/// <summary>Creates the hub wrapper and registers the pushes the cashier handles.</summary>
		private void ClearStatus() {
			statusLabel.Visible = false;
			terminalNo = Settings.Default.ServiceId;
			hub = searchBox.Hub = new SearchHubService(syncContext, RefreshCardAsync, () => NotifyAsync());
			hub.On("message", args => RefreshCardAsync((string)args[0], (int)args[1]));
			hub.On("holder", args => {
				currentCard = args[0].ToObject<SubRec>();
				LoadCardDetailsAsync();
			});
			hub.On("balance", args => messageLabel.Text = DecimalFormatter.Format(amount = (decimal)args[0], 2, true, false));
			hub.On("items", args => new[] { leftList, itemList, rightList }[(byte)args[0]].LoadItems(args[1].ToObject<List<ItemRec>>(), new[] { Color.DarkBlue, Color.DarkGreen, Color.Black }[(byte)args[0]]));
			hub.On("results", args => {
				bool open = messageDialog.Visible;
				if (!open)
					searchBox.SetQuery("cards");
				searchBox.PopulateResults(args[0].ToObject<List<SearchRec>>());
				if (!open)
					searchBox.Show("cards", SaveCardAsync);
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
		private async void ResetDisplay() {
			ResetCardAsync(true);
			ShowTotal(quantity);
			await hub.Start();
			await NotifyAsync();
		}

		private void OnClockTick(object state) {
			now = DateTime.Now;
			RefreshClockAsync().ConfigureAwait(false);
		}

		private void OnStatusTimeout(object state) {
			statusIdle = false;
			RefreshCardAsync(string.Empty, 0);
		}

		private void StartReader() {
			sessionKey = keyPair.Serial;
			readerReady = true;
		}

		/// <summary>The reader loop: a card put on the reader is read once.</summary>
		private void MonitorReader() {
			while (!closing) {
				Thread.Sleep(pollInterval);
				byte[] serial = readerReady ? keyPair.Serial : null;
				if (serial != null && (sessionKey == null || !serial.SequenceEqual(sessionKey)))
					UploadImageAsync().ConfigureAwait(false);
				sessionKey = serial;
			}
		}

		private void ShowTotal(int nextQuantity) {
			quantity = (short)nextQuantity;
			quantityLabel.Text = quantity.ToString();
			priceLabel.Text = DecimalFormatter.Format(quantityEditor.GetTotal(), 2, true, false);
		}

		/// <summary>A holder pays by card; without one the cash tendered is asked.</summary>
		private void Pay() {
			decimal due = quantityEditor.GetTotal();
			if (currentCard != null)
				ApplyAmountAsync(due, due);
			else
				inputPad.Ask(payButton.Text + " " + priceLabel.Text, paid => ApplyTotalsAsync(due, paid));
		}

		private void TopUp() {
			if (currentCard == null)
				return;
			inputPad.Ask(rebateButton.Text, value => {
				confirmPopup.SetStatus(rebateButton.Text + " " + currentCard.Name + "?");
				confirmPopup.SetInput(DecimalFormatter.Format(value, 2, true, false));
				confirmPopup.Yes = () => SetBalanceAsync(value);
				confirmDialog.ShowDialog();
			});
		}

		/// <summary>After payment: the receipt goes to the server, then the sale is closed.</summary>
		private void OnAmountApplied() {
			StringBuilder receipt = new StringBuilder(Settings.Default.CompanyName).AppendLine();
			foreach (PriceDisplay line in quantityEditor.Lines)
				receipt.AppendLine(string.Join("  ", line.GetUnitText(), line.GetDiscountPercent(), line.Unit, DecimalFormatter.Format(line.ComputeTotal(), 2, true, false)));
			receipt.AppendLine(string.Join("  ", nameLabel.Text, priceLabel.Text, amountCaption.Text, amountLabel.Text, changeCaption.Text, changeLabel.Text));
			PrintReceiptAsync(saleId.ToString(), receipt.ToString());
			AttachHandlerAsync();
		}

		/// <summary>The sale is closed: clear it for the next one.</summary>
		private void OnThankStarted() {
			saleId = 0;
			quantityEditor.Initialize(true);
			quantityEditor.SetQuantityText(string.Empty);
			ResetCardAsync(false);
			ShowTotal(quantity);
		}
	}
}
