using System;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class ConfirmPopup : UserControl, IRunnable
	{
		/*******************************************************************/
		private System.ComponentModel.IContainer components;
		public Button YesButton;
		public TextBox InputBox;
		public Button NoButton;
		private Label InfoLabel;
		private Panel ButtonPanel;
		private Action YesAction;
		private Action NoAction;
		private Form PopupForm;

		/*******************************************************************/
		public ConfirmPopup() : base()
		{
			InitializeComponent();

			// Every button the designer creates is wired to ButtonClick. That handler closes Popup
			// first, so Popup must be set before any click; DialogForm sets it when this control
			// is added.
			foreach (object control in Controls)
			{
				Button button = control as Button;
				if (button != null)
					button.Click += ButtonClick;
			}
		}

		/*******************************************************************/
		public Action Yes
		{
			// A null Yes or No action makes that button only close the popup.
			get { return YesAction; }
			set { YesAction = value; }
		}

		/*******************************************************************/
		public Action No
		{
			get { return NoAction; }
			set { NoAction = value; }
		}

		/*******************************************************************/
		public Form Popup
		{
			get { return PopupForm; }
			set { PopupForm = value; }
		}

		/*******************************************************************/
		public void SetStatus(string s)
		{
			InfoLabel.Text = s;
		}

		/*******************************************************************/
		public void SetInput(string s)
		{
			InputBox.Text = s;
		}

		/*******************************************************************/
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
