using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	/// <summary>A card holder's photo with the name under it.</summary>
	public sealed class ImageCaption : UserControl
	{
		private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly Label caption = new Label { Dock = DockStyle.Bottom, Height = 28, TextAlign = ContentAlignment.MiddleCenter };

		public ImageCaption()
		{
			BorderStyle = BorderStyle.FixedSingle;
			// The picture is added before the caption, so the caption docks first along the bottom
			// and the picture fills the rest.
			Controls.AddRange(new Control[] { picture, caption });
		}

		public void SetText(string text) => caption.Text = text;
		public void SetPictureName(string path)
		{
			// An empty path shows no picture; path must not be null.
			picture.ImageLocation = path.Length == 0 ? null : path;
			if (path.Length == 0)
				picture.Image = null;
		}

		public void Clear()
		{
			SetText(string.Empty);
			SetPictureName(string.Empty);
		}
	}
}
