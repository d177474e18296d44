/*
 * A Windows Forms point-of-sale screen that links a card reader to a server hub. The constructor
 * reads settings, starts a reader monitor, connects the hub, reads the card once and starts a
 * clock timer. Operator actions such as choosing a card, adding items, searching, paying and
 * topping up each build a request string and send it through hub.Invoke; some pass a reply
 * callback such as OnPaid or OnSaleClosed. Fields such as currentCard, balance, saleId, quantity
 * and terminalNo carry the sale state between these methods. Code that touches controls after an
 * await first awaits syncContext.
 */
namespace App {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using WebPos;
	using WebPos.Properties;
	using Timer = System.Threading.Timer;

	public sealed partial class CardReaderForm : Form {
		/// <summary>
		/// Captured in the constructor from the thread that creates the form; methods await it
		/// before they change controls.
		/// </summary>
		private SynchronizationContext syncContext;
		private bool started;
		private Timer clockTimer;
		/// <summary>
		/// Set in the constructor and read by RefreshClockAsync, which compares its parts with the
		/// last drawn values.
		/// </summary>
		private DateTime now;
		/// <summary>
		/// With lastHour and lastMinute, holds the values last written to the clock boxes, so
		/// RefreshClockAsync redraws only the parts that changed.
		/// </summary>
		private int lastDay = WebPosResource.GetInt(7508);
		private int lastHour = WebPosResource.GetInt(7512);
		private int lastMinute = WebPosResource.GetInt(7516);
		private byte mode;
		private Timer messageTimer;
		/// <summary>
		/// Set while a timed message is on screen; while it is set, ShowMessage ignores calls with
		/// empty text, so the timed message is not hidden early.
		/// </summary>
		private bool messagePending;
		private uint sequenceNo;
		private byte[] lastSerial;
		private SubRec currentCard;
		private ushort terminalNo;
		private string pendingText = string.Empty;
		private string lastInput = string.Empty;
		private bool readerReady;
		private bool connected;
		private bool closing;
		private byte readerType;
		private byte posType;
		private ushort toServiceId;
		private decimal balance;
		private DialogForm amountDialog;
		private DialogForm totalDialog;
		private DialogForm searchDialog;
		private DialogForm confirmDialog;
		private uint saleId;
		/// <summary>
		/// Count for the next item added; AddItemAsync takes it and then resets it.
		/// </summary>
		private short quantity = (short)WebPosResource.GetInt(7520);
		private decimal topUpAmount;
		private int pollInterval;
		private string stationCode;
		private QuantityEditor quantityEditor;
		private ItemListControl favouriteList;
		private ItemListControl groupList;
		private ItemListControl groupItemList;
		/// <summary>
		/// Name and unit for each item id, overwritten every time that item is added.
		/// </summary>
		private Dictionary<ushort, TextPair> itemTexts = new Dictionary<ushort, TextPair>();
		private IContainer components;
		private Panel headerPanel;
		private PictureBox logoBox;
		private ImageCaption holderCaption;
		private Panel footerPanel;
		private Label titleLabel;
		private Label messageLabel;
		private Label totalCaption;
		private Button clearCardButton;
		private Label totalLabel;
		private Label quantityLabel;
		private Button minusButton;
		private Button plusButton;
		private TextBox inputBox;
		private Button findButton;
		private Label paidCaption;
		private Label paidLabel;
		private Label changeCaption;
		private Label changeLabel;
		private Button payButton;
		private Label balanceCaption;
		private Label balanceLabel;
		private Label versionLabel;
		private Button topUpButton;
		private Button closeButton;
		private TextBox dateBox;
		private TextBox minuteBox;
		private TextBox hourBox;
		private TextBox secondBox;
		private TextBox weekdayBox;
		private Label hourLabel;
		private Label minuteLabel;

		public CardReaderForm() {
			InitializeComponent();
			syncContext = SynchronizationContext.Current;
			Text = WebPosKeyResource.GetString(1251) + AppConfig.Version;
			now = DateTime.Now;
			RefreshClockAsync().ConfigureAwait(WebPosResource.GetInt(7524) != 0);
			pollInterval = Settings.Default.PollInterval;
			toServiceId = Settings.Default.ToServiceId;
			BackColor = ColorTranslator.FromHtml(Settings.Default.BackColor);
			// The reader monitor starts before the station code check, so it runs even when the
			// constructor returns early.
			Task.Run(MonitorReader);
			stationCode = Settings.Default.StationCode;
			// With no station code, the constructor returns here, so reader, desfire, hub and
			// clockTimer are never assigned.
			if (stationCode.Length == 0) {
				ShowMessage(WebPosKeyResource.GetString(2703), WebPosResource.GetInt(7528));
				return;
			}
			reader = new CardReader();
			// The card object is built on the reader's port, so the reader must be created first.
			desfire = new DesfireCard(reader.Port);
			// The hub is set up before the calls below that send requests through it; neither
			// ConnectAsync nor ReadCardAsync is awaited.
			SetupHub();
			ConnectAsync();
			ReadCardAsync().ConfigureAwait(WebPosResource.GetInt(7532) != 0);
			StartReader();
			// The timer is created without a schedule, and Change then sets its first due time and
			// its period.
			clockTimer = new Timer(OnClockTick);
			clockTimer.Change(WebPosResource.GetInt(7536), WebPosResource.GetInt(7540));
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The first characters of text are a marker: if they match a resource string the
		/// background is red, otherwise green. Only the rest of the text, after an offset, is
		/// shown. Empty text only changes the label's visibility. A timeout above a threshold sets
		/// messagePending and starts messageTimer, which calls MessageTimeout.
		/// </summary>
		private async void ShowMessage(string text, int timeout) {
			if (messagePending && text.Length == 0) {
				return;
			}
			await syncContext;
			if (text.Length == 0) {
				messageLabel.Visible = WebPosResource.GetInt(11984) != 0;
				return;
			}
			messageLabel.BackColor = text.Substring(WebPosResource.GetInt(11988), WebPosResource.GetInt(11992)) == WebPosKeyResource.GetString(1324) ? Color.Red : Color.Green;
			messageLabel.Text = text.Substring(WebPosResource.GetInt(11996));
			messageLabel.Visible = WebPosResource.GetInt(12000) != 0;
			messageLabel.BringToFront();
			messageLabel.Refresh();
			if (timeout > WebPosResource.GetInt(12004)) {
				messagePending = WebPosResource.GetInt(12008) != 0;
				messageTimer = new Timer(MessageTimeout, null, timeout, WebPosResource.GetInt(12012));
			}
		}

		/// <summary>
		/// A null card clears the holder caption, balance text and currentCard. Otherwise the
		/// method sends the card id and a type byte parsed from hex in the card's Extra list. It
		/// does not set currentCard itself.
		/// </summary>
		private async void SelectCardAsync(ListItemPanel card) {
			if (card == null) {
				holderCaption.Clear();
				balanceLabel.Text = "";
				currentCard = null;
				return;
			}
			uint cardId = card.Id;
			byte cardType = HexConverter.ToByte(card.Extra[WebPosResource.GetInt(12032)]);
			string request = string.Concat(WebPosKeyResource.GetString(6655), cardId, WebPosKeyResource.GetString(874), cardType);
			await hub.Invoke(request, null, null, WebPosResource.GetInt(12056));
		}

		private async void AddFavouriteAsync(PriceTag tag) {
			await AddItemAsync(tag.Id, tag.GetNameText(), tag.Unit);
		}

		private async void OpenGroupAsync(PriceTag tag) {
			groupItemList.SetText(tag.GetNameText());
			string request = string.Concat(WebPosKeyResource.GetString(7019), readerType, WebPosKeyResource.GetString(874), tag.Id);
			await hub.Invoke(request, null, null, WebPosResource.GetInt(12136));
		}

		private async void AddGroupItemAsync(PriceTag tag) {
			await AddItemAsync(tag.Id, tag.GetNameText(), tag.Unit);
		}

		/// <summary>
		/// Records the item texts and uses up the pending quantity. If the sale has no line for the
		/// item yet, it asks the hub to add one; otherwise it asks the hub to change the existing
		/// line by count.
		/// </summary>
		private async Task AddItemAsync(ushort itemId, string name, string unit) {
			itemTexts[itemId] = new TextPair { Primary = name, Secondary = unit };
			short count = quantity;
			quantity = (short)WebPosResource.GetInt(12192);
			decimal price;
			byte discount;
			uint lineId = quantityEditor.FindItem(itemId, out price, out discount);
			// FindItem returns 0 when the item has no line yet; price and discount are only used
			// in the branch for an existing line.
			if (lineId == 0u) {
				// A new-line request carries the count, the next line number (current line count
				// plus an offset), the card id or a fallback id when no card is selected, and the
				// balance left after the current total.
				string request = string.Format(WebPosKeyResource.GetString(7032), posType, terminalNo, saleId, itemId, count, quantityEditor.GetCount() + WebPosResource.GetInt(12224), currentCard == null ? (uint)WebPosResource.GetInt(12232) : currentCard.Id, balance - quantityEditor.GetTotal());
				await hub.Invoke(request, null, null, WebPosResource.GetInt(12240));
				return;
			}
			if (currentCard != null) {
				// The line value is count times price, scaled by the discount through a base and a
				// divisor. Only existing lines are checked against the balance, and only when a
				// card is selected.
				decimal lineValue = count * price * (WebPosResource.GetInt(12256) - discount) / WebPosResource.GetInt(12260);
				// If the balance cannot cover the current total plus this line, a message is shown
				// and nothing is sent.
				if (!(balance >= quantityEditor.GetTotal() + lineValue)) {
					ShowMessage(WebPosKeyResource.GetString(7140), WebPosResource.GetInt(12280));
					return;
				}
			}
			await hub.Invoke(string.Format(WebPosKeyResource.GetString(7111), lineId, count), null, null, WebPosResource.GetInt(12264));
		}

		internal async void RemoveLineAsync(uint lineId) {
			await hub.Invoke(string.Format(WebPosKeyResource.GetString(7225), lineId), null, null, WebPosResource.GetInt(12304));
		}

		public struct ItemRec {
			public ushort Id;

			public string Code;

			public string Name;

			public string Unit;
		}

		/// <summary>
		/// Does nothing when no card is selected. The balance is reset and a placeholder text is
		/// shown before the details request is sent.
		/// </summary>
		private async void LoadCardDetailsAsync() {
			if (currentCard == null) {
				return;
			}
			await syncContext;
			balance = WebPosResource.GetInt(12344);
			balanceLabel.Text = WebPosKeyResource.GetString(4344);
			await hub.Invoke(string.Format(WebPosKeyResource.GetString(6664), currentCard.Id), null, null, WebPosResource.GetInt(12348));
			holderCaption.SetText(currentCard.Name);
			// The photo is looked up by file name only, in a folder under the app directory.
			string path = Path.Combine(Settings.Default.AppDir, WebPosKeyResource.GetString(6681), Path.GetFileName(currentCard.Filename));
			if (File.Exists(path)) {
				holderCaption.SetPictureName(path);
			} else {
				holderCaption.SetPictureName(string.Empty);
				// With no file name, the method returns here and skips the visibility change at
				// the end.
				if (currentCard.Filename.Length == 0) {
					return;
				}
				// Download errors are discarded; the caption keeps an empty picture.
				try {
					string result = await ImageDownloader.DownloadAsync(Settings.Default.URL, Settings.Default.StationCode, Path.GetFileName(path), Settings.Default.AppDir, WebPosKeyResource.GetString(6681), Palette.PhotoFolder, Palette.CardTypeFolders[currentCard.CardType], currentCard.Photo);
					if (result.Length != 0) {
						holderCaption.SetPictureName(path);
					}
				} catch {
				}
			}
			holderCaption.Visible = WebPosResource.GetInt(12380) != 0;
		}

		/// <summary>
		/// Returns at once when the minute has not changed, so hour and date updates also wait for
		/// a minute change.
		/// </summary>
		private async Task RefreshClockAsync() {
			if (now.Minute == lastMinute) {
				return;
			}
			await syncContext;
			int hour = now.Hour;
			if (hour != lastHour) {
				lastHour = hour;
				// Hours up to a threshold are shown unchanged, with zero replaced by a fixed
				// value; later hours are reduced by an offset.
				int displayHour = hour <= WebPosResource.GetInt(12456) ? (hour == 0 ? WebPosResource.GetInt(12464) : hour) : hour - WebPosResource.GetInt(12460);
				hourBox.Text = displayHour.ToString();
				// hub is null when the constructor returned early, so the hourly request is sent
				// only when it exists.
				if (hub != null) {
					await hub.Invoke(WebPosKeyResource.GetString(6226), null, null, WebPosResource.GetInt(12468));
				}
			}
			lastMinute = now.Minute;
			// The minute is left-padded, and a suffix is chosen by comparing the hour with a
			// threshold.
			minuteBox.Text = string.Concat(lastMinute.ToString().PadLeft(WebPosResource.GetInt(12484), (char)WebPosResource.GetInt(12488)), hour < WebPosResource.GetInt(12492) ? WebPosKeyResource.GetString(6244) : WebPosKeyResource.GetString(6237));
			if (now.Day != lastDay) {
				lastDay = now.Day;
				dateBox.Text = TimeFormatter.Format(now);
				// The weekday is shortened by taking a substring of the DayOfWeek name.
				weekdayBox.Text = now.DayOfWeek.ToString().Substring(WebPosResource.GetInt(12496), WebPosResource.GetInt(12500));
			}
		}

		/// <summary>
		/// Selects the card, reads one file from it and sends the contents as hex. Any failure in
		/// the select, read or send is discarded.
		/// </summary>
		private async Task ReadCardAsync() {
			try {
				reader.Select((byte)WebPosResource.GetInt(12524), (ReaderMode)WebPosResource.GetInt(12528), (byte)WebPosResource.GetInt(12532));
				byte[] contents = desfire.ReadFile((byte)WebPosResource.GetInt(12536), (byte)WebPosResource.GetInt(12540));
				string hex = HexConverter.ToHex(contents);
				await hub.Invoke(string.Concat(WebPosKeyResource.GetString(6690), hex), null, null, WebPosResource.GetInt(12544));
			} catch {
			}
		}

		/// <summary>
		/// Clears the selected card and caption. The flag controls only whether the balance label
		/// is also emptied.
		/// </summary>
		private async void ResetCardAsync(bool clearMessage) {
			await syncContext;
			currentCard = null;
			holderCaption.Clear();
			if (clearMessage) {
				balanceLabel.Text = string.Empty;
			}
		}

		private async Task RequestSyncAsync() {
			await hub.Invoke(WebPosKeyResource.GetString(6868), null, null, WebPosResource.GetInt(13064));
		}

		private async void PrintReceiptAsync(string saleNo, string receipt) {
			// The receipt is UTF-8 encoded and then Base64 encoded, so any characters it holds can
			// travel inside the formatted request.
			string request = string.Format(WebPosKeyResource.GetString(6900), saleNo, Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt)), stationCode);
			await hub.Invoke(request, null, null, WebPosResource.GetInt(13112));
		}

		/// <summary>
		/// Expects a selected card, because currentCard.Id is read without a check. The amount is
		/// kept in topUpAmount before the request is sent.
		/// </summary>
		private async void SendTopUpAsync(decimal value) {
			topUpAmount = value;
			await hub.Invoke(string.Format(WebPosKeyResource.GetString(6980), currentCard.Id, value, terminalNo), null, null, WebPosResource.GetInt(13144));
		}

		private async void CloseSaleAsync() {
			// The reply goes to OnSaleClosed.
			await hub.Invoke(string.Format(WebPosKeyResource.GetString(7411), saleId), OnSaleClosed, null, WebPosResource.GetInt(13176));
		}

		private async void StartSearchAsync() {
			await SearchAsync();
		}

		/// <summary>
		/// Input at or below a length threshold is ignored. Otherwise the box is cleared and
		/// refocused, and the first character picks the request: a digit selects one prefix, any
		/// other character selects another.
		/// </summary>
		private async Task SearchAsync() {
			string cardEvent = inputBox.Text.Trim();
			if (cardEvent.Length <= WebPosResource.GetInt(13232)) {
				return;
			}
			inputBox.Text = string.Empty;
			inputBox.Focus();
			if (char.IsDigit(cardEvent[WebPosResource.GetInt(13236)])) {
				await hub.Invoke(string.Concat(WebPosKeyResource.GetString(7426), cardEvent), null, null, WebPosResource.GetInt(13240));
			} else {
				await hub.Invoke(string.Concat(WebPosKeyResource.GetString(7459), cardEvent), null, null, WebPosResource.GetInt(13256));
			}
		}

		private async void SendCardPaymentAsync(decimal due, decimal value, decimal queueNo) {
			// The payment-type byte depends on whether a card is selected.
			string request = string.Format(WebPosKeyResource.GetString(7488), posType, saleId, (byte)(currentCard == null ? WebPosResource.GetInt(13340) : WebPosResource.GetInt(13336)), currentCard == null ? (uint)WebPosResource.GetInt(13348) : currentCard.Id, due, value, terminalNo, toServiceId, queueNo);
			await hub.Invoke(request, OnPaid, null, WebPosResource.GetInt(13372));
		}

		/// <summary>
		/// Shows the paid amount and the change (value minus due, which is negative when
		/// underpaid). When a service id is configured, an AmountPad in a modal dialog asks for a
		/// queue number, and SendCardPaymentAsync sends the payment when an amount is entered.
		/// Otherwise the request is sent at once, with resource values in place of the service id
		/// and the queue number.
		/// </summary>
		private async void PayByCardAsync(decimal due, decimal value) {
			paidLabel.Text = DecimalFormatter.Format(value, WebPosResource.GetInt(13404), WebPosResource.GetInt(13408) != 0, WebPosResource.GetInt(13412) != 0);
			changeLabel.Text = DecimalFormatter.Format(value - due, WebPosResource.GetInt(13416), WebPosResource.GetInt(13420) != 0, WebPosResource.GetInt(13424) != 0);
			if (toServiceId != 0) {
				DialogForm dialog = new DialogForm();
				AmountPad pad = new AmountPad();
				pad.SetAmountText(WebPosKeyResource.GetString(7573));
				pad.SetDecimalPlaces((byte)WebPosResource.GetInt(13504));
				pad.MaxAmount = WebPosResource.GetInt(13508);
				pad.MinAmount = WebPosResource.GetInt(13512);
				pad.SetAmount(WebPosResource.GetInt(13516));
				pad.Dialog = dialog;
				pad.AllowDecimal = WebPosResource.GetInt(13520) != 0;
				pad.AmountEntered += queueNo => SendCardPaymentAsync(due, value, queueNo);
				dialog.Controls.Add(pad);
				// ShowDialog blocks until the dialog closes; focus then returns to the input box.
				dialog.ShowDialog();
				inputBox.Focus();
				return;
			}
			string request = string.Format(WebPosKeyResource.GetString(7488), posType, saleId, (byte)(currentCard == null ? WebPosResource.GetInt(13448) : WebPosResource.GetInt(13444)), currentCard == null ? (uint)WebPosResource.GetInt(13456) : currentCard.Id, due, value, terminalNo, WebPosResource.GetInt(13476), WebPosResource.GetInt(13484));
			await hub.Invoke(request, OnPaid, null, WebPosResource.GetInt(13488));
		}

		private async void SendCashPaymentAsync(decimal due, decimal value, decimal queueNo) {
			// Cash payments use one fixed payment-type byte, whether or not a card is selected.
			string request = string.Format(WebPosKeyResource.GetString(7488), posType, saleId, (byte)WebPosResource.GetInt(13588), currentCard == null ? (uint)WebPosResource.GetInt(13596) : currentCard.Id, due, value, terminalNo, toServiceId, queueNo);
			await hub.Invoke(request, OnPaid, null, WebPosResource.GetInt(13620));
		}

		/// <summary>
		/// Same flow as PayByCardAsync, but the request uses the fixed cash payment type.
		/// </summary>
		private async void PayCashAsync(decimal due, decimal value) {
			paidLabel.Text = DecimalFormatter.Format(value, WebPosResource.GetInt(13652), WebPosResource.GetInt(13656) != 0, WebPosResource.GetInt(13660) != 0);
			changeLabel.Text = DecimalFormatter.Format(value - due, WebPosResource.GetInt(13664), WebPosResource.GetInt(13668) != 0, WebPosResource.GetInt(13672) != 0);
			if (toServiceId != 0) {
				DialogForm dialog = new DialogForm();
				AmountPad pad = new AmountPad();
				pad.SetAmountText(WebPosKeyResource.GetString(7573));
				pad.SetDecimalPlaces((byte)WebPosResource.GetInt(13748));
				pad.MaxAmount = WebPosResource.GetInt(13752);
				pad.MinAmount = WebPosResource.GetInt(13756);
				pad.SetAmount(WebPosResource.GetInt(13760));
				pad.Dialog = dialog;
				pad.AllowDecimal = WebPosResource.GetInt(13764) != 0;
				pad.AmountEntered += queueNo => SendCashPaymentAsync(due, value, queueNo);
				dialog.Controls.Add(pad);
				dialog.ShowDialog();
				inputBox.Focus();
				return;
			}
			string request = string.Format(WebPosKeyResource.GetString(7488), posType, saleId, (byte)WebPosResource.GetInt(13692), currentCard == null ? (uint)WebPosResource.GetInt(13700) : currentCard.Id, due, value, terminalNo, WebPosResource.GetInt(13720), WebPosResource.GetInt(13728));
			await hub.Invoke(request, OnPaid, null, WebPosResource.GetInt(13732));
		}

		/// <summary>
		/// Only two key codes start a search. The key press is suppressed so it does not also reach
		/// the text box.
		/// </summary>
		private async void HandleKeyAsync(KeyEventArgs e) {
			if ((int)e.KeyCode != WebPosResource.GetInt(13784) && (int)e.KeyCode != WebPosResource.GetInt(13788)) {
				return;
			}
			e.SuppressKeyPress = WebPosResource.GetInt(13792) != 0;
			await SearchAsync();
		}

		/// <summary>
		/// A null selection is ignored; the item's unit is taken from its Extra list.
		/// </summary>
		private async void AddFoundItemAsync(ListItemPanel item) {
			if (item == null) {
				return;
			}
			await AddItemAsync((ushort)item.Id, item.GetTitle(), item.Extra[WebPosResource.GetInt(13824)]);
		}

		/// <summary>
		/// Name and unit stored per item id in itemTexts.
		/// </summary>
		internal struct TextPair {
			public string Primary;

			public string Secondary;
		}
	}
}
