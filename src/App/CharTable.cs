namespace App
{
	/***********************************************************************/
	public sealed class CharTable
	{
		/*******************************************************************/
		public static char Symbol01;
		public static char Symbol02;
		public static char Symbol03;
		public static char Symbol04;
		public static char Symbol05;
		public static char Symbol06;
		public static char Symbol07;
		public static char Symbol08;
		public static char Symbol09;
		public static char Symbol10;
		public static char Symbol11;
		public static char Symbol12;
		public static char Symbol13;
		public static char Symbol14;
		public static char Symbol15;
		public static char Symbol16;
		public static char Symbol17;
		public static char Symbol18;
		public static char Symbol19;
		public static char Symbol20;
		public static char Symbol21;
		public static char Symbol22;
		public static char Symbol23;
		public static char Symbol24;
		public static char Symbol25;
		public static char Symbol26;
		public static char Symbol27;
		public static char Symbol28;
		public static char Symbol29;
		public static char Symbol30;
		public static char Symbol31;
		public static char Symbol32;
		public static char Symbol33;
		public static char Symbol34;
		public static char Symbol35;
		public static char Symbol36;
		public static char Symbol37;
		public static char Symbol38;
		public static char Symbol39;
		public static char Symbol40;
		public static char Symbol41;
		public static char Symbol42;
		public static char Symbol43;
		public static char Symbol44;
		public static char Symbol45;
		public static char Symbol46;
		public static char Symbol47;
		public static char Symbol48;
		public static char Symbol49;
		public static char Symbol50;
		public static char Symbol51;
		public static char Symbol52;
		public static char Symbol53;
		public static char Symbol54;
		public static char Symbol55;
		public static char Symbol56;
		public static char Symbol57;
		public static char Symbol58;
	}
}
