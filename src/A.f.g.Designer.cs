using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebPos;
using WebPos.Properties;

namespace App
{
  public sealed partial class CardTerminalForm
  {
    CardReader reader;
    DesfireCard desfire;
    SearchHubService hubService;
    SearchBoxControl searchBox;
    InputPad inputPad;

    void InitFormUI()
    {
      Font large = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
      lblTitle1 = new Label { Bounds = new Rectangle(10, 5, 380, 30), Font = large, Text = Settings.Default.CompanyName };
      txtHour = new TextBox { Bounds = new Rectangle(10, 40, 40, 26), ReadOnly = true };
      txtMinute = new TextBox { Bounds = new Rectangle(55, 40, 70, 26), ReadOnly = true };
      txtDay = new TextBox { Bounds = new Rectangle(130, 40, 50, 26), ReadOnly = true };
      txtDate = new TextBox { Bounds = new Rectangle(185, 40, 130, 26), ReadOnly = true };
      lcdScreen = new ImageCaption { Bounds = new Rectangle(10, 75, 200, 240) };
      lblMessag = new Label { Bounds = new Rectangle(220, 75, 170, 30), Font = large };
      btnCardScan = new Button { Bounds = new Rectangle(220, 120, 170, 50), Text = "Find card" };
      btnEtagScan = new Button { Bounds = new Rectangle(220, 180, 170, 50), Text = "Amount" };
      btnPhotoTaken = new Button { Bounds = new Rectangle(220, 240, 170, 50), Text = "Clear" };
      lblCardName = new Label { Bounds = new Rectangle(10, 320, 380, 40), Font = large, Visible = false };
      lblStatusBar = new Label { Bounds = new Rectangle(10, 365, 380, 20), Text = AppConfig.Version };
      Controls.AddRange(new Control[] { lblTitle1, txtHour, txtMinute, txtDay, txtDate, lcdScreen, lblMessag, btnCardScan, btnEtagScan, btnPhotoTaken, lblCardName, lblStatusBar });
      btnCardScan.Click += (sender, e) => searchBox.Show("cards", SendCardData);
      btnEtagScan.Click += (sender, e) => { if (subrec != null) inputPad.Ask(btnEtagScan.Text, SetAmount); };
      btnPhotoTaken.Click += (sender, e) => ClearSelection(true);
      amountDialog = DialogForm.Host(inputPad = new InputPad { AutoClose = true });
      messageDialog = DialogForm.Host(searchBox = new SearchBoxControl { Context = SynchronizationContext.Current, AutoSearch = true, PopupAlphaNumeric = amountDialog });
      ClientSize = new Size(400, 390);
    }

    void SetupHub() => hubService = searchBox.Hub = new SearchHubService(sync, ScheduleRefresh, () => RequestSync());

    async void HubConnect() => await hubService.Start();

    /// <summary>Registers the pushes the terminal handles, then asks the server for the current state.</summary>
    async Task CallRegister()
    {
      hubService.On("message", args => ScheduleRefresh((string)args[0], (int)args[1]));
      hubService.On("holder", args => { subrec = args[0].ToObject<SubRec>(); LoadCardHolder(); });
      hubService.On("balance", args => lblMessag.Text = DecimalFormatter.Format((decimal)args[0], 2, true, false));
      hubService.On("results", args => searchBox.PopulateResults(args[0].ToObject<List<SearchRec>>()));
      await RequestSync();
    }

    void StartScan() => isLoaded = true;

    /// <summary>The reader loop: a card put on the reader is read once.</summary>
    void InitUI()
    {
      while (!IsDisposed)
      {
        Thread.Sleep(Settings.Default.PollInterval);
        byte[] serial = isLoaded ? reader.Serial : null;
        if (serial != null && (prevCardSerialNo == null || !serial.SequenceEqual(prevCardSerialNo)))
          QueryCard().ConfigureAwait(false);
        prevCardSerialNo = serial;
      }
    }

    void Clockwise(object state)
    {
      dt = DateTime.Now;
      ClockTick().ConfigureAwait(false);
    }

    void LagTime(object state)
    {
      enableTimer = false;
      ScheduleRefresh(string.Empty, 0);
    }

    void OnAmountAccepted(decimal amount) => ScheduleRefresh(" +" + DecimalFormatter.Format(amount, 2, true, false), 3000);

    void OnSendFailed() => ScheduleRefresh("!" + DecimalFormatter.Format(lastAmount, 2, true, false) + " not accepted", 5000);
  }
}
