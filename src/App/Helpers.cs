using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebPos.Properties;

namespace App
{
	/***********************************************************************/
	/// <summary>Makes `await context` resume on that synchronization context.</summary>
	public static class ContextAwaiter
	{
		public static Awaiter GetAwaiter(this SynchronizationContext context) => new Awaiter(context);

		public struct Awaiter : INotifyCompletion
		{
			private readonly SynchronizationContext context;
			public Awaiter(SynchronizationContext context) { this.context = context; }
			/// <summary>
			/// With no context, or when already on it, the await goes on at once on the current
			/// thread; otherwise OnCompleted posts the rest of the method.
			/// </summary>
			public bool IsCompleted => context == null || context == SynchronizationContext.Current;
			/// <summary>
			/// Post queues the continuation, so it never runs inside OnCompleted itself.
			/// </summary>
			public void OnCompleted(Action continuation) => context.Post(state => continuation(), null);
			public void GetResult() { }
		}
	}

	/***********************************************************************/
	public interface IRunnable
	{
		Form Popup { get; set; }
	}

	/***********************************************************************/
	public sealed class DialogForm : Form
	{
		public DialogForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
		}

		public static DialogForm Host(Control content)
		{
			DialogForm dialog = new DialogForm();
			dialog.Controls.Add(content);
			return dialog;
		}

		public Control FindContentControl() => Controls.Count > 0 ? Controls[0] : null;

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			// The dialog takes the size of the last control added, but FindContentControl returns
			// the first one.
			ClientSize = e.Control.Size;
			// Runnable content gets this dialog as its Popup, so its own buttons can close it.
			if (e.Control is IRunnable runnable)
				runnable.Popup = this;
		}
	}

	/***********************************************************************/
	internal static class DecimalFormatter
	{
		internal static string Format(decimal value, int decimals, bool group, bool trim)
		{
			// With decimals 2 and group on, 1234.5 gives "1,234.50" in the current culture, and
			// trimming gives "1,234.5". Trimming is skipped when decimals is 0, so "100" keeps its
			// zeros.
			string text = value.ToString((group ? "#,0." : "0.") + new string('0', decimals));
			return trim && decimals > 0 ? text.TrimEnd('0').TrimEnd(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0]) : text;
		}
	}

	/***********************************************************************/
	internal static class TimeFormatter
	{
		internal static string Format(DateTime time) => time.ToString("d MMM yyyy", CultureInfo.InvariantCulture);
	}

	/***********************************************************************/
	internal static class HexConverter
	{
		internal static byte ToByte(string hex) => Convert.ToByte(hex, 16);
		/// <summary>
		/// BitConverter gives "0A-FF"; dropping the dashes leaves "0AFF" in upper case.
		/// </summary>
		internal static string ToHex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");
	}

	/***********************************************************************/
	internal static class ResponseTextReader
	{
		internal static string EscapeAndValid(string text) => Uri.EscapeDataString((text ?? string.Empty).Trim());
	}

	/***********************************************************************/
	internal static class PosMode
	{
		// Receipts are printed by the server (PrintReceipt), never here.
		internal static bool IsPrintMode() => false;
		// A maximized window is the touch-screen kiosk set-up.
		internal static bool IsTouchMode() => Settings.Default.Maximize;
	}

	/***********************************************************************/
	internal static class Utils
	{
		internal static void AddBeep(Control control, bool on)
		{
			// Only controls added directly to this control after the call will beep; existing and
			// nested children do not.
			if (on)
				control.ControlAdded += (sender, e) => e.Control.Click += (s, a) => System.Media.SystemSounds.Beep.Play();
		}

		internal static void SetDigitalFont(Control control, bool on)
		{
			if (on)
				control.Font = new Font(FontFamily.GenericMonospace, control.Font.Size + 2, FontStyle.Bold);
		}
	}

	/***********************************************************************/
	internal static class SearchBoxKeys
	{
		/// <summary>Keys typed while the search box has focus edit its search text.</summary>
		internal static bool ProcessKeyPreview(SearchBoxControl box, ref Message m)
		{
			// Every WM_CHAR returns true, so the character never reaches the focused control.
			// Other messages return false and are handled as usual.
			if (m.Msg != 0x0102) // WM_CHAR
				return false;
			char key = (char)m.WParam.ToInt32();
			string text = box.GetSearchText();
			// A backspace on empty text is swallowed, and other control characters are ignored.
			if (key == '\b' && text.Length > 0)
				box.ApplyInput(text.Substring(0, text.Length - 1));
			else if (!char.IsControl(key))
				box.ApplyInput(text + key);
			return true;
		}
	}

	/***********************************************************************/
	internal static class Palette
	{
		internal static readonly Color[] StatusColors = { Color.Gray, Color.Orange, Color.Goldenrod, Color.LimeGreen, Color.SteelBlue };
		internal static readonly string PhotoFolder = "photos/";
		internal static readonly string[] CardTypeFolders = { "students", "staff", "guests" };
	}

	/***********************************************************************/
	internal static class AppConfig
	{
		internal static string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();
	}

	/***********************************************************************/
	internal static class ImageDownloader
	{
		/// <summary>Downloads a card holder's photo into dataFolder/folder; the saved path, or "" when it could not be had.</summary>
		internal static async Task<string> DownloadAsync(string server, string key, string fileName, string dataFolder, string folder, string prefix, string group, string photo)
		{
			string path = Path.Combine(dataFolder, folder, fileName);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (WebClient client = new WebClient())
					await client.DownloadFileTaskAsync(new Uri(new Uri(server), prefix + group + "/" + Uri.EscapeDataString(photo) + "?key=" + Uri.EscapeDataString(key)), path);
				return path;
			}
			catch (Exception)
			{
				// Any failure deletes a partly written file and returns an empty string instead of
				// throwing.
				if (File.Exists(path))
					File.Delete(path);
				return string.Empty;
			}
		}
	}
}
