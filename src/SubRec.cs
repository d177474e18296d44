namespace WebPos
{
	/// <summary>A card holder as the server sends it.</summary>
	public sealed class SubRec
	{
		public uint Id;
		public string Name;
		public string Filename;
		public int CardType;
		public string Photo;
	}
}
