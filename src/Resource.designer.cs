#pragma warning disable 1591

namespace PractiseMusicAnd
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			global::MusicXmlAndroid.Resource.String.ApplicationName = global::PractiseMusicAnd.Resource.String.ApplicationName;
			global::MusicXmlAndroid.Resource.String.Hello = global::PractiseMusicAnd.Resource.String.Hello;
		}
		
		public class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f010000
			public const int Icon = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int Splash = 2130771969;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f020000
			public const int ApplicationName = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int Hello = 2130837505;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Style
		{
			
			// aapt resource value: 0x7f030000
			public const int Theme_Splash = 2130903040;
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
