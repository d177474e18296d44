// Stand-in for the card reader device and its DESFire card: the card on the reader is a text file
// (WEBPOS_CARD, default /tmp/webpos-card.txt) holding the card's serial and contents as hex, e.g. 04A1B2C3.
// No file (or an empty one) means no card on the reader.
using System;
using System.IO;
using System.Linq;

namespace App
{
	public enum ReaderMode : byte
	{
		Idle = 0,
		Select = 1,
	}

	public interface ICardDevice
	{
		string Port { get; }
	}

	public sealed class CardReader : ICardDevice
	{
		public string Port { get; } = Environment.GetEnvironmentVariable("WEBPOS_CARD") ?? "/tmp/webpos-card.txt";

		/// <summary>The serial of the card on the reader, or null when there is none.</summary>
		public byte[] Serial => File.Exists(Port) ? DesfireCard.Read(Port) : null;

		public void Select(byte key, ReaderMode mode, byte application)
		{
			if (Serial == null)
				throw new IOException("No card on the reader");
		}
	}

	public sealed class DesfireCard
	{
		private readonly string port;

		public DesfireCard(string port)
		{
			this.port = port;
		}

		public byte[] ReadFile(byte file, byte length)
		{
			byte[] data = Read(port) ?? throw new IOException("No card on the reader");
			return data.Take(length).ToArray();
		}

		internal static byte[] Read(string path)
		{
			string hex = File.ReadAllText(path).Trim();
			if (hex.Length == 0)
				return null;
			byte[] data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return data;
		}
	}
}
