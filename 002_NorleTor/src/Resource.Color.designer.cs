#pragma warning disable 1591

namespace NorleTor {
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "12.3.99.109")]
	public partial class Resource {
		
		static Resource () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f030000
			public const int AccentColor = 2130771968;
			
			// aapt resource value: 0x7f030001
			public const int MainColor = 2130771969;
			
			// aapt resource value: 0x7f030002
			public const int OmoteColor = 2130771970;
			
			// aapt resource value: 0x7f030003
			public const int OpenTabColor = 2130771971;
			
			// aapt resource value: 0x7f030004
			public const int OritaColor = 2130771972;
			
			// aapt resource value: 0x7f030005
			public const int SubColor = 2130771973;
			
			// aapt resource value: 0x7f030006
			public const int TransparentWhite = 2130771974;
			
			// aapt resource value: 0x7f030007
			public const int URaColor = 2130771975;
			
			// aapt resource value: 0x7f030008
			public const int hajimeColor = 2130771976;
			
			// aapt resource value: 0x7f030009
			public const int openingColor = 2130771977;
			
			// aapt resource value: 0x7f03000e
			public const int win_consoleBackgroundColor = 2130771982;
			
			// aapt resource value: 0x7f03000f
			public const int win_consoleChoiceColor = 2130771983;
			
			// aapt resource value: 0x7f030010
			public const int win_consoleColor = 2130771984;
			
			// aapt resource value: 0x7f030011
			public const int win_hideConsoleBackgroundColor = 2130771985;
			
			// aapt resource value: 0x7f030012
			public const int win_openConsoleBackgroundColor = 2130771986;
			
			// aapt resource value: 0x7f030013
			public const int win_resultBackgroundColor = 2130771987;
			
			// aapt resource value: 0x7f030014
			public const int win_statusViewBorderColor = 2130771988;
			
			// aapt resource value: 0x7f030015
			public const int win_textAreaBackgroundColor = 2130771989;
			
			// aapt resource value: 0x7f030016
			public const int win_textAreaColor = 2130771990;
			
			// aapt resource value: 0x7f030017
			public const int win_titleColor = 2130771991;
			
			// aapt resource value: 0x7f030018
			public const int win_unreadLogColor = 2130771992;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
	}
}
#pragma warning restore 1591
