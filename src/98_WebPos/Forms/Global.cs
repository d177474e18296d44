using Jil;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Properties = WebPos.Properties;

namespace App
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
            ;
        }
    }
}
namespace App
{
    /// <remarks>
    /// Popup input pad.
    /// </remarks>
    public sealed partial class InputPad : System.Windows.Forms.UserControl, IRunnable
    {
        private IContainer components;
        private Button bt1;
        private Button bt2;
        private Button bt3;
        private Button bt4;
        private Button bt5;
        private Button bt6;
        private Button bt7;
        private Button bt8;
        private Button bt9;
        private Button bt0;
        private Button btDot;
        private Button btDel;
        private Button btAdd;
        private Button btSub;
        private Button btMul;
        private Button btDiv;
        private Button btMod;
        private Button btInv;
        private Button btSquare;
        private Button btCbrt;
        private Button btNaturalLog;
        private Button btE;
        private Button btLeft;
        private Button btRight;

        private Button btCash;
        private Button bt500;
        private Button bt100;
        private Button bt50;
        private Button bt20;
        private Button bt10;
        private Button bt5dollar;
        private Button btCoins;
        private Button bt1dollar;
        private Button bt50c;
        private Button bt20c;
        private Button bt10c;
        private Button bt5c;
        private Button bt1c;

        private Button btSeven;
        private Button btEight;
        private Button btNine;
        private Button btFour;
        private Button btFive;
        private Button btSix;
        private Button btOne;

        private System.Windows.Forms.TextBox inputTextBox;
        private System.Windows.Forms.Label promptLabel;
        public System.Windows.Forms.Button OkButton, CancelButton;

        private Action<string> _Ok;
        private Action<string> _Cancel;
        private Form _Popup;
        private Boolean _ClearFirst;
        private Boolean _AutoClose;

        public InputPad()
        {
            InitializeComponent();
            foreach (object control in this.Controls)
            {
                if (control is Button)
                {
                    var btn = control as Button;
                    btn.Click += KeyButton_Click;
                }
            }
        }
        public Action<string> Ok
        {
            get { return _Ok; }
            set { _Ok = value; }
        }
        public Action<string> Cancel
        {
            get { return _Cancel; }
            set { _Cancel = value; }
        }
        public Form Popup
        {
            get { return _Popup; }
            set { _Popup = value; }
        }
        public bool ClearFirst { get => _ClearFirst; set => _ClearFirst = value; }
        public bool AutoClose { get => _AutoClose; set => _AutoClose = value; }

        public string GetDisplayText()
        {
            return promptLabel.Text;
        }
        public void SetDisplayText(string value)
        {
            promptLabel.Text = value;
        }
        public void AppendChar(char value)
        {
            inputTextBox.AppendText(value.ToString());
        }
        public string GetInputText()
        {
            return inputTextBox.Text.Trim();
        }
        public void SetInputText(string value)
        {
            inputTextBox.Text = value.Trim();
        }
        public void SetCaseMode(bool upperCase)
        {
            foreach (var control in this.Controls)
            {
                if (control is Button)
                {
                    var btn = control as Button;
                    string s = btn.Text;
                    if (s.Length == 1)
                    {
                        if (upperCase)
                        { btn.Text = s.ToUpper(); }
                        else
                        { btn.Text = s.ToLower(); }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

namespace App
{
    internal sealed partial class AssemblyResolver
    {
        static AssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            Assembly = System.Reflection.Assembly.Load(System.Reflection.Assembly.GetExecutingAssembly().GetName());
        }
        /// <summary>
        /// Assembly loaded by the name derived from the executing assembly.
        /// </summary>
        private static readonly System.Reflection.Assembly Assembly;
        public AssemblyResolver()
        {
        }
    }
    internal sealed class ResourceCache
    {
        static readonly Hashtable forms = new Hashtable();
        static readonly Hashtable instances = new Hashtable();
    }

    public sealed partial class StatusBanner : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private Label labelDesc;
        private Label labelQty;
        private Label labelUnit;

        public StatusBanner(string desc, short qty, string unit)
        {
            this.InitializeComponent();
            labelDesc.Text = desc;
            labelQty.Text = DecimalFormatter.Format(Convert.ToDecimal(qty), 4, false, true);
            labelUnit.Text = qty > 1 ? (unit + "s") : unit;
            this.Visible = true;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public sealed partial class OrderBoardForm : Form
    {
        private readonly System.Threading.SynchronizationContext mainThreadContext;
        private System.Threading.Timer clockTimer;
        private DateTime now;
        private int lastDay, lastHour, lastMinute;
        private byte messageColor;
        private System.Threading.Timer messageTimer;
        private bool messagePending;
        private ushort stationNo;
        private IContainer components;
        private Label headerLabel;
        private Label messageLabel;
        private Panel clockPanel;
        private TextBox dayTextBox;
        private TextBox dateTextBox;
        private TextBox minuteTextBox;
        private TextBox hourTextBox;
        private TextBox infoTextBox;
        private Label labelPendingMeals;
        private FlowLayoutPanel ordersPanel;

        public OrderBoardForm()
        {
            lastDay = -1;
            lastHour = -1;
            lastMinute = -1;

            InitializeComponent();
            labelPendingMeals.Text = Properties.Settings.Default.ServiceTitle;
            mainThreadContext = SynchronizationContext.Current;
            ordersPanel.Dock = DockStyle.Fill;
            now = DateTime.Now;
            RefreshClockAsync().ConfigureAwait(false);
            ordersPanel.BackColor = ColorTranslator.FromHtml(Properties.Settings.Default.BackColor);
            ConnectAsync().ConfigureAwait(false);
            clockTimer = new System.Threading.Timer(ClockTick);
            clockTimer.Change(80, 40);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private async Task RefreshClockAsync()
        {
            if (now.Minute == lastMinute)
                return;
            await mainThreadContext;
            int hour = now.Hour;
            if (hour != lastHour)
            {
                lastHour = hour;
                int displayHour = hour <= 12 ? (hour == 0 ? 12 : hour) : hour - 12;
                hourTextBox.Text = displayHour.ToString();
                if (hubClient != null)
                    await hubClient.Invoke("HourChanged", null, null, 0);
            }
            lastMinute = now.Minute;
            minuteTextBox.Text = lastMinute.ToString().PadLeft(2, '0') + (hour < 12 ? " AM" : " PM");
            if (now.Day != lastDay)
            {
                lastDay = now.Day;
                dateTextBox.Text = TimeFormatter.Format(now);
                dayTextBox.Text = now.DayOfWeek.ToString().Substring(0, 3);
            }
        }

        private async void LoadOrders(string json)
        {
            List<WebPos.ServiceRec> orders = JSON.Deserialize<List<WebPos.ServiceRec>>(new System.IO.StringReader(json), Options.Default);
            SalesPanel ticket = new SalesPanel(null, 0, 0);
            foreach (WebPos.ServiceRec order in orders)
            {
                if (order.SalesId == ticket.SalesId)
                {
                    ticket.AddItem(order.Desc, order.Qty, order.Unit, order.PrepSec);
                    continue;
                }
                ticket = new SalesPanel(mainThreadContext, order.SalesId, order.QueueNo);
                ticket.Clicked = UpdateTicketStatus;
                ticket.SetStatus((OrderStatus)order.Status);
                ticket.AddItem(order.Desc, order.Qty, order.Unit, order.PrepSec);
                await mainThreadContext;
                ordersPanel.Controls.Add(ticket);
            }
        }

        private async void Reconnect()
        {
            await mainThreadContext;
            ordersPanel.Controls.Clear();
            await hubClient.Invoke(string.Format("LeaveGroup {0}", stationNo), null, null, 0);
            await hubClient.Invoke(string.Format("JoinGroup {0}", stationNo), null, null, 0);
        }

        private async void ShowMessage(string text, int timeout)
        {
            if (messagePending && text.Length == 0)
                return;
            await mainThreadContext;
            if (text.Length == 0)
            {
                messageLabel.Visible = false;
                return;
            }
            messageLabel.BackColor = text.Substring(0, 1) == "!" ? Color.Red : Color.Green;
            messageLabel.Text = text.Substring(1);
            messageLabel.Visible = true;
            messageLabel.BringToFront();
            messageLabel.Refresh();
            if (timeout > 0)
            {
                messagePending = true;
                messageTimer = new System.Threading.Timer(MessageTimeout, null, timeout, Timeout.Infinite);
            }
        }

        private async void UpdateTicketStatus(SalesPanel ticket)
        {
            OrderStatus status = ticket.GetStatus();
            int nextStatus = (int)status + 1;
            await hubClient.Invoke(string.Format("UpdateStatus {0} {1} {2}", ticket.SalesId, (byte)nextStatus, stationNo), null, null, 0);
        }
    }
}
