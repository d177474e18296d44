using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace App
{
	/***********************************************************************/
	/// <summary>An item (or item group) button of an ItemListControl.</summary>
	public sealed class PriceTag : Button
	{
		private string codeText = string.Empty;
		private string nameText = string.Empty;

		/// <summary>
		/// A button of fixed size 136 by 50. A click passes the tag itself to OnClickItem and does
		/// nothing while OnClickItem is null.
		/// </summary>
		public PriceTag(SynchronizationContext context)
		{
			Context = context;
			Size = new Size(136, 50);
			Click += (sender, e) => OnClickItem?.Invoke(this);
		}

		public SynchronizationContext Context { get; }
		public ushort Id { get; set; }
		public string Unit { get; set; }
		public Action<PriceTag> OnClickItem { get; set; }

		public string GetNameText() => nameText;

		/// <summary>
		/// Text always holds the code on the first line and the name on the second, so each setter
		/// rebuilds both.
		/// </summary>
		public void SetCodeText(string text)
		{
			codeText = text;
			Text = codeText + "\n" + nameText;
		}

		public void SetNameText(string text)
		{
			nameText = text;
			Text = codeText + "\n" + nameText;
		}

		public void SetNameColor(Color color) => ForeColor = color;
	}
}
