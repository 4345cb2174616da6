using System.Runtime.CompilerServices;

namespace EscapeGameFramework2_ns
{
  public partial class Resource
  {
    
    public partial class Styleable
    {
      
      private Styleable()
      {
      }
    }
    
    public partial class Xml
    {
      // aapt resource value: 0x7f060000
      public static int image_share_filepaths = 2131820544;
      
      // aapt resource value: 0x7f060001
      public static int microsoft_maui_essentials_fileprovider_file_paths = 2131820545;
      
      // aapt resource value: 0x7f060002
      public static int standalone_badge = 2131820546;
      
      // aapt resource value: 0x7f060003
      public static int standalone_badge_gravity_bottom_end = 2131820547;
      
      // aapt resource value: 0x7f060004
      public static int standalone_badge_gravity_bottom_start = 2131820548;
      
      // aapt resource value: 0x7f060005
      public static int standalone_badge_gravity_top_start = 2131820549;
      
      // aapt resource value: 0x7f060006
      public static int standalone_badge_offset = 2131820550;

      static Xml()
      {
          Android.Runtime.ResourceIdManager.UpdateIdValues();
      }

      private Xml()
      {
      }
    }
  }
}
#pragma warning restore 1591
