// Stand-in for the Jil JSON library (not served by the package registry): the two members WebPos calls,
// handing the work on to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;

namespace Jil
{
	public sealed class Options
	{
		public static readonly Options Default = new Options();
	}

	public static class JSON
	{
		public static T Deserialize<T>(TextReader reader, Options options)
		{
			using (JsonTextReader json = new JsonTextReader(reader))
				return new JsonSerializer().Deserialize<T>(json);
		}
	}
}
