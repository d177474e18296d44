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

    void InitializeComponent()
    {
      Font large = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
      titleLabel = new Label { Bounds = new Rectangle(10, 5, 380, 30), Font = large, Text = Settings.Default.CompanyName };
      txtHour = new TextBox { Bounds = new Rectangle(10, 40, 40, 26), ReadOnly = true };
      txtMinute = new TextBox { Bounds = new Rectangle(55, 40, 70, 26), ReadOnly = true };
      txtDay = new TextBox { Bounds = new Rectangle(130, 40, 50, 26), ReadOnly = true };
      txtDate = new TextBox { Bounds = new Rectangle(185, 40, 130, 26), ReadOnly = true };
      holderCaption = new ImageCaption { Bounds = new Rectangle(10, 75, 200, 240) };
      balanceLabel = new Label { Bounds = new Rectangle(220, 75, 170, 30), Font = large };
      findCardButton = new Button { Bounds = new Rectangle(220, 120, 170, 50), Text = "Find card" };
      amountButton = new Button { Bounds = new Rectangle(220, 180, 170, 50), Text = "Amount" };
      clearButton = new Button { Bounds = new Rectangle(220, 240, 170, 50), Text = "Clear" };
      messageLabel = new Label { Bounds = new Rectangle(10, 320, 380, 40), Font = large, Visible = false };
      versionLabel = new Label { Bounds = new Rectangle(10, 365, 380, 20), Text = AppConfig.Version };
      Controls.AddRange(new Control[] { titleLabel, txtHour, txtMinute, txtDay, txtDate, holderCaption, balanceLabel, findCardButton, amountButton, clearButton, messageLabel, versionLabel });
      findCardButton.Click += (sender, e) => searchBox.Show("cards", SelectCard);
      amountButton.Click += (sender, e) => { if (currentCard != null) inputPad.Ask(amountButton.Text, SetAmount); };
      clearButton.Click += (sender, e) => ClearSelection(true);
      amountDialog = DialogForm.Host(inputPad = new InputPad { AutoClose = true });
      searchDialog = DialogForm.Host(searchBox = new SearchBoxControl { Context = SynchronizationContext.Current, AutoSearch = true, PopupAlphaNumeric = amountDialog });
      ClientSize = new Size(400, 390);
    }

    void SetupHub() => hubService = searchBox.Hub = new SearchHubService(sync, ShowMessage, () => RequestSync());

    async void HubConnect() => await hubService.Start();

    /// <summary>Registers the pushes the terminal handles, then asks the server for the current state.</summary>
    async Task RegisterPushes()
    {
      hubService.On("message", args => ShowMessage((string)args[0], (int)args[1]));
      hubService.On("holder", args => { currentCard = args[0].ToObject<SubRec>(); LoadCardHolder(); });
      hubService.On("balance", args => balanceLabel.Text = DecimalFormatter.Format((decimal)args[0], 2, true, false));
      hubService.On("results", args => searchBox.PopulateResults(args[0].ToObject<List<SearchRec>>()));
      await RequestSync();
    }

    void StartReader() => readerReady = true;

    /// <summary>The reader loop: a card put on the reader is read once.</summary>
    void MonitorReader()
    {
      while (!IsDisposed)
      {
        Thread.Sleep(Settings.Default.PollInterval);
        byte[] serial = readerReady ? reader.Serial : null;
        if (serial != null && (lastSerial == null || !serial.SequenceEqual(lastSerial)))
          ReadCard().ConfigureAwait(false);
        lastSerial = serial;
      }
    }

    void ClockTick(object state)
    {
      now = DateTime.Now;
      RefreshClock().ConfigureAwait(false);
    }

    void MessageTimeout(object state)
    {
      messagePending = false;
      ShowMessage(string.Empty, 0);
    }

    void OnAmountAccepted(decimal amount) => ShowMessage(" +" + DecimalFormatter.Format(amount, 2, true, false), 3000);

    void OnSendFailed() => ShowMessage("!" + DecimalFormatter.Format(lastAmount, 2, true, false) + " not accepted", 5000);
  }
}
