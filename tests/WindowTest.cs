using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using App;
using WebPos.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebPos.Tests
{
	/// <summary>Runs the program's windows on a UI thread of their own against the server stand-in on a free port.</summary>
	public abstract class WindowTest : IDisposable
	{
		protected readonly int Port = FreePort();
		/// <summary>
		/// Tests write a card value into this file; the path reaches the program through
		/// WEBPOS_CARD.
		/// </summary>
		protected readonly string Card = Path.GetTempFileName();
		protected WebPosServer.Server Server;

		protected WindowTest()
		{
			// Settings.Default is shared by every test, which is why the assembly turns off test
			// parallelization.
			Server = StartServer();
			Settings.Default["URL"] = $"http://127.0.0.1:{Port}/";
			// The directory is per port, so tests do not share files.
			Settings.Default["AppDir"] = Path.Combine(Path.GetTempPath(), "webpos-" + Port) + "/";
			Settings.Default["StationCode"] = "MAIN";
			Settings.Default["ToServiceId"] = (ushort)0;
			Environment.SetEnvironmentVariable("WEBPOS_CARD", Card);
		}

		public void Dispose()
		{
			Server.Stop();
			File.Delete(Card);
		}

		protected WebPosServer.Server StartServer()
		{
			WebPosServer.Server server = new WebPosServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
			server.Start(Port);
			return server;
		}

		private static int FreePort()
		{
			// Port 0 makes the system pick an unused loopback port. The listener is stopped again
			// so the server can bind that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static readonly BlockingCollection<Action> UiWork = StartUiThread();

		/// <summary>One UI thread for all tests: Mono's WinForms marshals every window's posts to the first UI thread.</summary>
		private static BlockingCollection<Action> StartUiThread()
		{
			BlockingCollection<Action> work = new BlockingCollection<Action>();
			Thread thread = new Thread(() =>
			{
				// Exceptions thrown on this thread reach OnUi's catch instead of a WinForms error
				// dialog.
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
				// When() posts through SynchronizationContext.Current, so this thread must have
				// one before any work runs.
				SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
				foreach (Action action in work.GetConsumingEnumerable())
					action();
			}) { IsBackground = true };
			// WinForms windows and dialogs need an STA thread.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			return work;
		}

		protected static void OnUi(Action body)
		{
			Exception error = null;
			ManualResetEventSlim finished = new ManualResetEventSlim();
			UiWork.Add(() =>
			{
				try
				{
					body();
				}
				catch (Exception e)
				{
					error = e;
				}
				finished.Set();
			});
			// Three minutes at most. Capture rethrows the UI thread's exception with its original
			// stack trace.
			Assert.True(finished.Wait(180000), "the UI thread is stuck");
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>Pumps the UI thread until the condition holds.</summary>
		protected static void Until(Func<bool> condition, int timeout = 30000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeout);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				// Callers run on the UI thread, so events and posted work only run while this loop
				// pumps messages.
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>Runs the action on the UI thread once the condition holds, e.g. inside a modal dialog.</summary>
		protected static void When(Func<bool> condition, Action action)
		{
			// Reposts itself until the condition holds and never gives up. Posts also run inside a
			// modal dialog's loop, so work queued before ShowDialog acts on the open dialog.
			SynchronizationContext.Current.Post(state =>
			{
				if (condition())
					action();
				else
					When(condition, action);
			}, null);
		}

		/// <summary>The popup of type T in the open dialog, else null.</summary>
		protected static T Open<T>() where T : Control =>
			Application.OpenForms.OfType<DialogForm>().Where(dialog => dialog.Visible).Select(dialog => dialog.FindContentControl()).OfType<T>().FirstOrDefault();

		protected static void InDialog<T>(Action<T> action) where T : Control => When(() => Open<T>() != null, () => action(Open<T>()));

		protected static void Press(Control pad, params string[] keys)
		{
			foreach (string key in keys)
				pad.Controls.OfType<Button>().First(button => button.Text == key).PerformClick();
		}

		/// <summary>
		/// A renamed or missing field makes GetField return null, and the call fails with
		/// NullReferenceException.
		/// </summary>
		protected static T Get<T>(object owner, string field) =>
			(T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

		protected static string Text(ImageCaption caption) => Get<Label>(caption, "caption").Text;

		protected static object Call(object owner, string method, params object[] args) =>
			owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, args);
	}
}
