/*
 * Runs a card terminal window. The constructor reads start-up values from resource tables, saves
 * the current SynchronizationContext and starts MonitorReader. When a station code is set, it also
 * builds the reader, the card object and the hub connection, then starts a clock timer. Methods
 * that change controls first await the saved context. Card reads, card selection, holder lookups,
 * sync requests and amount changes all go out as text commands through hubService.Invoke, and
 * currentCard is the shared state these methods read or reset.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebPos;
using WebPos.Properties;
#pragma warning disable CS1591
namespace App
{
  public sealed partial class CardTerminalForm : Form
  {
    /// <summary>
    /// Value record that pairs a 16-bit id with code, name and unit strings.
    /// </summary>
    public struct ItemRec
    {
      public ushort Id;
      public string Code, Name, Unit;
    }
    Panel pnlHeader;
    PictureBox lblCover;
    ImageCaption holderCaption;
    Panel picProvince;
    Label messageLabel, titleLabel, lblAddCustWarn, lblEtag;
    Button findCardButton;
    Label lblAddCustomer, balanceLabel;
    Button amountButton;
    TextBox txtDate, txtMinute, txtHour, txtRemarks, txtDay;
    Label lblPlateNo;
    Button clearButton;
    Label versionLabel;
    System.ComponentModel.IContainer components;
    SynchronizationContext sync;
    bool isConnected;
    System.Threading.Timer clockTimer;
    /// <summary>
    /// RefreshClock formats this snapshot, and lastDay, lastHour and lastMinute hold the values
    /// last shown so that only the changed parts of the display are rewritten.
    /// </summary>
    DateTime now;
    int lastDay, lastHour, lastMinute;
    byte nnvSec;
    System.Threading.Timer messageTimer;
    bool messagePending;
    uint prevCardSN;
    byte[] lastSerial;
    SubRec currentCard;
    ushort nvShopId;
    string id_, nvToken;
    bool isBusy, readerReady, isPaused;
    byte readerMode, retryCount;
    decimal pendingAmount;
    DialogForm searchDialog, confirmDialog, amountDialog;
    short dupCardTime;
    decimal lastAmount;
    int posNo;
    string posCode;
    public CardTerminalForm()
    {
      lastDay = WebPosResource.GetInt(4308);
      lastHour = WebPosResource.GetInt(4312);
      lastMinute = WebPosResource.GetInt(4316);
      id_ = nvToken = String.Empty;
      dupCardTime = (short)WebPosResource.GetInt(4320);
      InitializeComponent();
      sync = SynchronizationContext.Current;
      Text = string.Concat(WebPosKeyResource.GetString(2680), AppConfig.Version);
      // The task returned by RefreshClock is not awaited, so the constructor carries on without
      // waiting for it to finish.
      now = DateTime.Now; RefreshClock().ConfigureAwait(WebPosResource.GetInt(4324) != 0);
      posNo = Settings.Default.ServiceId;
      Task.Run(MonitorReader);
      posCode = Settings.Default.StationCode;
      // Without a station code, set-up stops here after showing the message: no reader, hub or
      // clock timer is created, though MonitorReader is already running.
      if (posCode.Length == 0) { ShowMessage(WebPosKeyResource.GetString(2703), WebPosResource.GetInt(4328)); return; }
      reader = new CardReader();
      desfire = new DesfireCard(reader.Port);
      SetupHub();
      HubConnect();
      RegisterPushes().ConfigureAwait(WebPosResource.GetInt(4332) != 0);
      StartReader();
      // The timer is created without a due time and armed only by Change, so ClockTick cannot fire
      // before clockTimer is assigned.
      clockTimer = new System.Threading.Timer(ClockTick);
      clockTimer.Change(WebPosResource.GetInt(4336), WebPosResource.GetInt(4340));
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing) { if (components != null) components.Dispose(); }
      base.Dispose(disposing);
    }
    async void ShowMessage(string text, int timeout)
    {
      // While a timed message is pending, a request to clear returns before touching the UI, so it
      // cannot hide that message early.
      if (messagePending && text.Length == 0) return;
      await sync;
      if (text.Length == 0)
      {
        messageLabel.Visible = WebPosResource.GetInt(10928) != 0;
        return;
      }
      // A prefix at a fixed position in text is compared with a resource string to pick red or
      // blue, and the next line strips that prefix. Callers therefore put the colour choice inside
      // the text itself.
      messageLabel.ForeColor = text.Substring(WebPosResource.GetInt(10932), WebPosResource.GetInt(10936)) == WebPosKeyResource.GetString(1324) ? Color.Red : Color.Blue;
      messageLabel.Text = text.Substring(WebPosResource.GetInt(10940));
      messageLabel.Visible = WebPosResource.GetInt(10944) != 0;
      messageLabel.BringToFront();
      messageLabel.Refresh();
      // Only timeouts above the resource threshold set messagePending and start a new messageTimer
      // that calls MessageTimeout.
      if (timeout > WebPosResource.GetInt(10948))
      {
        messagePending = WebPosResource.GetInt(10952) != 0;
        messageTimer = new System.Threading.Timer(MessageTimeout, null, timeout, WebPosResource.GetInt(10956));
      }
    }
    async void SelectCard(ListItemPanel card)
    {
      // A null card clears the holder display, the balance and currentCard without any hub call.
      if (card == null)
      {
        holderCaption.Clear();
        balanceLabel.Text = "";
        currentCard = null;
        return;
      }
      uint cardNumber = card.Id;
      byte cardType = HexConverter.ToByte(card.Extra[WebPosResource.GetInt(10976)]);
      // Each slot of parts is chosen by a resource-supplied index, so the command layout depends
      // on those values and not on the order of these assignments.
      var parts = new object[WebPosResource.GetInt(10980)];
      parts[WebPosResource.GetInt(10984)] = WebPosKeyResource.GetString(6655);
      parts[WebPosResource.GetInt(10988)] = cardNumber;
      parts[WebPosResource.GetInt(10992)] = WebPosKeyResource.GetString(874);
      parts[WebPosResource.GetInt(10996)] = cardType;
      await hubService.Invoke(string.Concat(parts), null, null, WebPosResource.GetInt(11000));
    }
    async void LoadCardHolder()
    {
      // With no current card this does nothing, and pendingAmount is reset before the hub request
      // for the holder.
      if (currentCard == null) return;
      await sync;
      pendingAmount = WebPosResource.GetInt(11040);
      balanceLabel.Text = WebPosKeyResource.GetString(4344);
      await hubService.Invoke(string.Format(WebPosKeyResource.GetString(6664), currentCard.Id), null, null, WebPosResource.GetInt(11044));
      holderCaption.SetText(currentCard.Name);
      // Only the file-name part of Filename is used, under AppDir. A local file is shown at once;
      // otherwise the picture is cleared and a download is tried, and the path is set only if the
      // downloader returns non-empty text.
      var photoPath = Path.Combine(Settings.Default.AppDir, WebPosKeyResource.GetString(6681), Path.GetFileName(currentCard.Filename));
      if (File.Exists(photoPath))
      {
        holderCaption.SetPictureName(photoPath);
      } else
      {
        holderCaption.SetPictureName(string.Empty);
        // An empty Filename returns here, so holderCaption.Visible below is not set on this path.
        if (currentCard.Filename.Length == 0) return;
        var lookupResult = await ImageDownloader.DownloadAsync(Settings.Default.URL, Settings.Default.StationCode, Path.GetFileName(photoPath), Settings.Default.AppDir, WebPosKeyResource.GetString(6681), Palette.PhotoFolder, Palette.CardTypeFolders[currentCard.CardType], currentCard.Photo);
        if (lookupResult.Length != 0) holderCaption.SetPictureName(photoPath);
      }
      holderCaption.Visible = WebPosResource.GetInt(11072) != 0;
    }
    async Task RefreshClock()
    {
      // Ticks within the same minute return before any UI work.
      if (now.Minute == lastMinute) return;
      await sync;
      var hour = now.Hour;
      if (hour != lastHour)
      {
        lastHour = hour;
        // Hour 0 maps to one resource value, hours up to a resource limit are kept as they are,
        // and later hours have a resource offset subtracted.
        var hour12 = hour <= WebPosResource.GetInt(11148) ? hour == 0 ? WebPosResource.GetInt(11156) : hour : hour - WebPosResource.GetInt(11152);
        txtHour.Text = hour12.ToString();
        // The first call comes from the constructor before SetupHub, so hubService is checked for
        // null.
        if (hubService != null)
          await hubService.Invoke(WebPosKeyResource.GetString(6226), null, null, WebPosResource.GetInt(11160));
      }
      lastMinute = now.Minute;
      txtMinute.Text = string.Concat(lastMinute.ToString().PadLeft(WebPosResource.GetInt(11176), (char)WebPosResource.GetInt(11180)),
        hour < WebPosResource.GetInt(11184) ? WebPosKeyResource.GetString(6244) : WebPosKeyResource.GetString(6237));
      if (now.Day != lastDay)
      {
        lastDay = now.Day;
        txtDate.Text = TimeFormatter.Format(now);
        txtDay.Text = now.DayOfWeek.ToString().Substring(WebPosResource.GetInt(11188), WebPosResource.GetInt(11192));
      }
    }
    async Task ReadCard()
    {
      try
      {
        // If selecting the card, reading the file or sending the hex command throws, the catch
        // below discards the exception. The caller then sees no error and nothing is sent.
        reader.Select((byte)WebPosResource.GetInt(11216), (ReaderMode)WebPosResource.GetInt(11220), (byte)WebPosResource.GetInt(11224));
        var response = desfire.ReadFile((byte)WebPosResource.GetInt(11228), (byte)WebPosResource.GetInt(11232));
        var query = HexConverter.ToHex(response);
        await hubService.Invoke(string.Concat(WebPosKeyResource.GetString(6690), query), null, null, WebPosResource.GetInt(11236));
      } catch
      {
      }
    }
    async void ClearSelection(bool clearMessage)
    {
      // Unlike SelectCard(null), this switches to the UI context first and clears the balance text
      // only when clearMessage is true.
      await sync;
      currentCard = null;
      holderCaption.Clear();
      if (clearMessage) balanceLabel.Text = string.Empty;
    }
    async Task RequestSync()
    {
      await hubService.Invoke(WebPosKeyResource.GetString(6868), null, null, WebPosResource.GetInt(11604));
    }
    async void SetAmount(decimal amount)
    {
      // lastAmount is stored before sending, OnAmountAccepted receives the same amount when the
      // call succeeds, and OnSendFailed is the failure handler.
      lastAmount = amount;
      await hubService.Invoke(string.Format(WebPosKeyResource.GetString(6980), currentCard.Id, amount, posNo),
        () => OnAmountAccepted(amount), OnSendFailed, WebPosResource.GetInt(11704));
    }
  }
}
