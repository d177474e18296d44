using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json.Linq;
using WebPos.Properties;

namespace App
{
	/***********************************************************************/
	/// <summary>
	/// The hub wrapper of a window: connects to the URL setting, sends command strings to the server's
	/// one hub method and hands the server's pushes to the window's UI thread.
	/// </summary>
	public sealed class SearchHubService
	{
		private readonly HubConnection connection;
		private readonly IHubProxy proxy;
		private readonly SynchronizationContext context;
		private readonly Action<string, int> message;
		private readonly Action reconnected;
		private Task starting;
		private bool wasConnected;
		private bool connecting;

		/*******************************************************************/
		public SearchHubService(SynchronizationContext context, Action<string, int> message, Action reconnected)
		{
			this.context = context;
			this.message = message;
			this.reconnected = reconnected;
			connection = new HubConnection(Settings.Default.URL);
			proxy = connection.CreateHubProxy("WebPosHub");
			// The red notice is sent with timeout 0, so it stays until OnConnected clears it.
			connection.Reconnecting += () => message("!Connection to the server lost", 0);
			connection.Reconnected += OnConnected;
			// A closed connection starts the connect loop again unless one is already running,
			// which keeps two loops from retrying at once.
			connection.Closed += () => { if (!connecting) starting = Task.Run(Connect); };
		}

		/*******************************************************************/
		/// <summary>Registers a push of the server; the handler runs on the window's UI thread.</summary>
		public void On(string method, Action<IList<JToken>> handler)
		{
			// Pushes arrive on a connection thread and are posted to the window's context before
			// the handler runs.
			proxy.Subscribe(method).Received += args => context.Post(state => handler(args), null);
		}

		/*******************************************************************/
		/// <summary>Connects, retrying until the server answers.</summary>
		public Task Start() => starting = Connect();

		private async Task Connect()
		{
			// Stays true through every retry and is cleared only after a successful start.
			connecting = true;
			while (true)
			{
				try
				{
					// Long polling is always used as the transport.
					await connection.Start(new LongPollingTransport());
					connecting = false;
					OnConnected();
					return;
				}
				catch (Exception e)
				{
					message("!Server not reached: " + e.GetBaseException().Message, 0);
					// Each failure shows a notice and waits 3 seconds; the loop never gives up.
					await Task.Delay(3000);
				}
			}
		}

		private void OnConnected()
		{
			// Clears the notice. reconnected runs only from the second connection on, so the first
			// connect does not rejoin groups.
			message(string.Empty, 0);
			if (wasConnected)
				context.Post(state => reconnected(), null);
			wasConnected = true;
		}

		/*******************************************************************/
		/// <summary>Sends a command; done runs when the server accepted it, failed when it refused it, the connection is down or the timeout (ms, 0 = none) ran out.</summary>
		public async Task Invoke(string command, Action done, Action failed, int timeout)
		{
			bool accepted;
			try
			{
				Task<bool> send = Send(command);
				// When the timeout wins, the command counts as refused even though the send goes
				// on; any exception also counts as refused. With timeout 0 it waits for the
				// server's answer.
				accepted = (timeout <= 0 || await Task.WhenAny(send, Task.Delay(timeout)) == send) && await send;
			}
			catch (Exception)
			{
				accepted = false;
			}
			// done or failed runs on the window's context; a null callback is skipped.
			Action then = accepted ? done : failed;
			if (then != null)
				context.Post(state => then(), null);
		}

		private async Task<bool> Send(string command)
		{
			// Every command waits for the current connect attempt, so commands sent while
			// connecting go out once it succeeds or the Invoke timeout runs out.
			await starting;
			return await proxy.Invoke<bool>("Command", command);
		}

	}
}
