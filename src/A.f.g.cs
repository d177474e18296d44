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
    public struct ItemRec
    {
      public ushort Id;
      public string Code, Name, Unit;
    }
    Panel pnlHeader;
    PictureBox lblCover;
    ImageCaption lcdScreen;
    Panel picProvince;
    Label lblCardName, lblTitle1, lblAddCustWarn, lblEtag;
    Button btnCardScan;
    Label lblAddCustomer, lblMessag;
    Button btnEtagScan;
    TextBox txtDate, txtMinute, txtHour, txtRemarks, txtDay;
    Label lblPlateNo;
    Button btnPhotoTaken;
    Label lblStatusBar;
    System.ComponentModel.IContainer components;
    SynchronizationContext sync;
    bool isConnected;
    System.Threading.Timer tmDTime;
    DateTime dt;
    int nTextDate, nTextTime, nvSec;
    byte nnvSec;
    System.Threading.Timer tmrReload;
    bool enableTimer;
    uint prevCardSN;
    byte[] prevCardSerialNo;
    SubRec subrec;
    ushort nvShopId;
    string id_, nvToken;
    bool isBusy, isLoaded, isPaused;
    byte readerMode, retryCount;
    decimal pendingAmount;
    DialogForm messageDialog, confirmDialog, amountDialog;
    short dupCardTime;
    decimal lastAmount;
    int posNo;
    string posCode;
    public CardTerminalForm()
    {
      nTextDate = WebPosResource.GetInt(4308);
      nTextTime = WebPosResource.GetInt(4312);
      nvSec = WebPosResource.GetInt(4316);
      id_ = nvToken = String.Empty;
      dupCardTime = (short)WebPosResource.GetInt(4320);
      InitFormUI();
      sync = SynchronizationContext.Current;
      Text = string.Concat(WebPosKeyResource.GetString(2680), AppConfig.Version);
      dt = DateTime.Now; var watch = ClockTick().ConfigureAwait(WebPosResource.GetInt(4324) != 0);
      posNo = Settings.Default.ServiceId;
      Task.Run(InitUI);
      posCode = Settings.Default.StationCode;
      if (posCode.Length == 0) { ScheduleRefresh(WebPosKeyResource.GetString(2703), WebPosResource.GetInt(4328)); return; }
      reader = new CardReader();
      desfire = new DesfireCard(((ICardDevice)reader).Port);
      SetupHub();
      HubConnect();
      var register = CallRegister().ConfigureAwait(WebPosResource.GetInt(4332) != 0);
      StartScan();
      tmDTime = new System.Threading.Timer(Clockwise);
      tmDTime.Change(WebPosResource.GetInt(4336), WebPosResource.GetInt(4340));
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing) { if (components != null) components.Dispose(); }
      base.Dispose(disposing);
    }
    async void ScheduleRefresh(string cardName, int interval)
    {
      if (enableTimer && cardName.Length == 0) return;
      await sync;
      if (cardName.Length == 0)
      {
        lblCardName.Visible = WebPosResource.GetInt(10928) != 0;
        return;
      }
      lblCardName.ForeColor = cardName.Substring(WebPosResource.GetInt(10932), WebPosResource.GetInt(10936)) == WebPosKeyResource.GetString(1324) ? Color.Red : Color.Blue;
      lblCardName.Text = cardName.Substring(WebPosResource.GetInt(10940));
      lblCardName.Visible = WebPosResource.GetInt(10944) != 0;
      lblCardName.BringToFront();
      lblCardName.Refresh();
      if (interval > WebPosResource.GetInt(10948))
      {
        enableTimer = WebPosResource.GetInt(10952) != 0;
        tmrReload = new System.Threading.Timer(LagTime, null, interval, WebPosResource.GetInt(10956));
      }
    }
    async void SendCardData(ListItemPanel card)
    {
      if (card == null)
      {
        lcdScreen.Clear();
        lblMessag.Text = "";
        subrec = null;
        return;
      }
      uint cardNumber = card.Id;
      byte cardType = HexConverter.ToByte(card.Extra[WebPosResource.GetInt(10976)]);
      var parts = new object[WebPosResource.GetInt(10980)];
      parts[WebPosResource.GetInt(10984)] = WebPosKeyResource.GetString(6655);
      parts[WebPosResource.GetInt(10988)] = cardNumber;
      parts[WebPosResource.GetInt(10992)] = WebPosKeyResource.GetString(874);
      parts[WebPosResource.GetInt(10996)] = cardType;
      await hubService.Invoke(string.Concat(parts), null, null, WebPosResource.GetInt(11000));
    }
    async void LoadCardHolder()
    {
      if (subrec == null) return;
      await sync;
      pendingAmount = new decimal(WebPosResource.GetInt(11040));
      lblMessag.Text = WebPosKeyResource.GetString(4344);
      await hubService.Invoke(string.Format(WebPosKeyResource.GetString(6664), subrec.Id), null, null, WebPosResource.GetInt(11044));
      lcdScreen.SetText(subrec.Name);
      var photoPath = Path.Combine(Settings.Default.AppDir, WebPosKeyResource.GetString(6681), Path.GetFileName(subrec.Filename));
      if (File.Exists(photoPath))
      {
        lcdScreen.SetPictureName(photoPath);
      } else
      {
        lcdScreen.SetPictureName(string.Empty);
        if (subrec.Filename.Length == 0) return;
        var lookupResult = await ImageDownloader.DownloadAsync(Settings.Default.URL, Settings.Default.StationCode, Path.GetFileName(photoPath), Settings.Default.AppDir, WebPosKeyResource.GetString(6681), Palette.LabelPrefix, Palette.Group3Labels[(int)subrec.CardType], subrec.Photo);
        if (lookupResult.Length != 0) lcdScreen.SetPictureName(photoPath);
      }
      lcdScreen.Visible = WebPosResource.GetInt(11072) != 0;
    }
    async Task ClockTick()
    {
      if (dt.Minute == nvSec) return;
      await sync;
      var hour = dt.Hour;
      if (hour != nTextTime)
      {
        nTextTime = hour;
        var hour12 = hour <= WebPosResource.GetInt(11148) ? hour == 0 ? WebPosResource.GetInt(11156) : hour : hour - WebPosResource.GetInt(11152);
        txtHour.Text = hour12.ToString();
        if (hubService != null)
          await hubService.Invoke(WebPosKeyResource.GetString(6226), null, null, WebPosResource.GetInt(11160));
      }
      nvSec = dt.Minute;
      txtMinute.Text = string.Concat(nvSec.ToString().PadLeft(WebPosResource.GetInt(11176), (char)WebPosResource.GetInt(11180)),
        hour < WebPosResource.GetInt(11184) ? WebPosKeyResource.GetString(6244) : WebPosKeyResource.GetString(6237));
      if (dt.Day != nTextDate)
      {
        nTextDate = dt.Day;
        txtDate.Text = TimeFormatter.Format(dt);
        txtDay.Text = dt.DayOfWeek.ToString().Substring(WebPosResource.GetInt(11188), WebPosResource.GetInt(11192));
      }
    }
    async Task QueryCard()
    {
      try
      {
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
      await sync;
      subrec = null;
      lcdScreen.Clear();
      if (clearMessage) lblMessag.Text = string.Empty;
    }
    async Task RequestSync()
    {
      await hubService.Invoke(WebPosKeyResource.GetString(6868), null, null, WebPosResource.GetInt(11604));
    }
    async void SetAmount(decimal amount)
    {
      lastAmount = amount;
      await hubService.Invoke(string.Format(WebPosKeyResource.GetString(6980), subrec.Id, amount, posNo),
        () => OnAmountAccepted(amount), OnSendFailed, WebPosResource.GetInt(11704));
    }
  }
}
