using System;
using System.ComponentModel;
using System.Windows.Forms;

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
            // This includes the letter keys, which have no field. Buttons added after the
            // constructor are not wired.
            foreach (object control in this.Controls)
            {
                if (control is Button)
                {
                    var btn = control as Button;
                    btn.Click += KeyButton_Click;
                }
            }
        }
        /// <summary>
        /// OK passes the trimmed input, evaluated first when an operator key was pressed.
        /// </summary>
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
        /// <summary>
        /// When set, the next key other than OK or Cancel clears the input first, then the flag
        /// resets.
        /// </summary>
        public bool ClearFirst { get => _ClearFirst; set => _ClearFirst = value; }
        /// <summary>
        /// When set, OK and Cancel close Popup before calling Ok or Cancel.
        /// </summary>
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
            // Text is trimmed on both read and write, so outer spaces never survive.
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
                    // Only one-character labels change case. "Del", "ln" and the cash keys keep
                    // theirs, and letter keys append in the shown case.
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
