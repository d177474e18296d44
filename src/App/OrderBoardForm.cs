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
            // The -1 starting values match no real day, hour or minute, so the first
            // RefreshClockAsync call fills every clock box.
            lastDay = -1;
            lastHour = -1;
            lastMinute = -1;

            InitializeComponent();
            labelPendingMeals.Text = Properties.Settings.Default.ServiceTitle;
            // Captured on the thread that built the controls; later awaits on it bring work back
            // there before any control is touched.
            mainThreadContext = SynchronizationContext.Current;
            ordersPanel.Dock = DockStyle.Fill;
            now = DateTime.Now;
            // Started without waiting, so the constructor goes on while the first clock update
            // runs.
            RefreshClockAsync().ConfigureAwait(false);
            ordersPanel.BackColor = ColorTranslator.FromHtml(Properties.Settings.Default.BackColor);
            ConnectAsync().ConfigureAwait(false);
            clockTimer = new System.Threading.Timer(ClockTick);
            // The first tick comes after 80 ms, then one every 40 ms.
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
            // Only a change of minute redraws the clock, so the frequent timer ticks cost nothing
            // in between.
            if (now.Minute == lastMinute)
                return;
            await mainThreadContext;
            int hour = now.Hour;
            if (hour != lastHour)
            {
                lastHour = hour;
                // Converts to a 12-hour clock: 0 shows 12, 12 shows 12, 13 shows 1 and 23 shows
                // 11.
                int displayHour = hour <= 12 ? (hour == 0 ? 12 : hour) : hour - 12;
                hourTextBox.Text = displayHour.ToString();
                // Skipped while hubClient is still null, so the first clock update does not depend
                // on the connection.
                if (hubClient != null)
                    await hubClient.Invoke("HourChanged", null, null, 0);
            }
            lastMinute = now.Minute;
            // Minutes are padded to two digits, and the hour picks AM or PM: 17:05 shows "05 PM".
            minuteTextBox.Text = lastMinute.ToString().PadLeft(2, '0') + (hour < 12 ? " AM" : " PM");
            // The date and day boxes are rewritten only when the day changes; "Monday" is cut to
            // "Mon".
            if (now.Day != lastDay)
            {
                lastDay = now.Day;
                dateTextBox.Text = TimeFormatter.Format(now);
                dayTextBox.Text = now.DayOfWeek.ToString().Substring(0, 3);
            }
        }

        /// <summary>
        /// Rows of one sale must come next to each other, because a row joins the current panel
        /// only when its SalesId matches the row just before it. The placeholder panel has SalesId
        /// 0 and is never added to the board.
        /// </summary>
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
                // Only adding the panel to the board needs the UI thread.
                await mainThreadContext;
                ordersPanel.Controls.Add(ticket);
            }
        }

        private async void Reconnect()
        {
            await mainThreadContext;
            // The board is emptied first, then the station leaves its group and joins it again, in
            // that order.
            ordersPanel.Controls.Clear();
            await hubClient.Invoke(string.Format("LeaveGroup {0}", stationNo), null, null, 0);
            await hubClient.Invoke(string.Format("JoinGroup {0}", stationNo), null, null, 0);
        }

        private async void ShowMessage(string text, int timeout)
        {
            // An empty text clears the message only when no timed message is showing, so clearing
            // a connection notice cannot hide a timed message early.
            if (messagePending && text.Length == 0)
                return;
            await mainThreadContext;
            if (text.Length == 0)
            {
                messageLabel.Visible = false;
                return;
            }
            // The first character only picks the colour, "!" for red and anything else for green,
            // and is never shown: "!Server not reached" shows "Server not reached".
            messageLabel.BackColor = text.Substring(0, 1) == "!" ? Color.Red : Color.Green;
            messageLabel.Text = text.Substring(1);
            messageLabel.Visible = true;
            messageLabel.BringToFront();
            messageLabel.Refresh();
            // A timeout of 0 leaves the message up until a later call replaces or clears it; a
            // positive timeout fires once.
            if (timeout > 0)
            {
                messagePending = true;
                messageTimer = new System.Threading.Timer(MessageTimeout, null, timeout, Timeout.Infinite);
            }
        }

        private async void UpdateTicketStatus(SalesPanel ticket)
        {
            OrderStatus status = ticket.GetStatus();
            // The status is not changed here; the server is asked to set the next value, so status
            // 1 sends 2.
            int nextStatus = (int)status + 1;
            await hubClient.Invoke(string.Format("UpdateStatus {0} {1} {2}", ticket.SalesId, (byte)nextStatus, stationNo), null, null, 0);
        }
    }
}
