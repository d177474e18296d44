using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	public sealed partial class ConfirmPopup
	{
		private void InitializeComponent()
		{
			InfoLabel = new Label { Bounds = new Rectangle(5, 5, 290, 40), Font = new Font(FontFamily.GenericSansSerif, 12) };
			InputBox = new TextBox { Bounds = new Rectangle(5, 50, 290, 28), ReadOnly = true };
			YesButton = new Button { Text = "Yes", Bounds = new Rectangle(5, 90, 140, 44) };
			NoButton = new Button { Text = "No", Bounds = new Rectangle(155, 90, 140, 44) };
			Controls.AddRange(new Control[] { InfoLabel, InputBox, YesButton, NoButton });
			Size = new Size(300, 140);
		}

		private void ButtonClick(object sender, EventArgs e)
		{
			Popup.Close();
			(sender == YesButton ? Yes : No)?.Invoke();
		}
	}
}
