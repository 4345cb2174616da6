/*
 * Holds shared values for the game: fixed constants for resource folders, image size, save file
 * names and memo limits, plus static fields under the changeable section for note marks, sound and
 * tap defaults, and hint settings. The const values are compiled into callers, while the static
 * fields are not const and can be reassigned at run time.
 */
namespace NorleTor
{
    static class Constants
    {
        //==========================================================
        // 固定値（変更不可）
        //==========================================================
        public const string RESOURCE_ROOTDIR = "NorleTor.Resources";
        public const string IMAGES_RESOURCE_DIR = "Images";
        public const string PRESET_SCENARIO_RESOURCE_DIR = "PresetScenarios";

        /// <summary>
        /// 1024 by 576 gives a 16:9 ratio.
        /// </summary>
        public const double IMAGE_PX_WIDTH = 1024;
        public const double IMAGE_PX_HEIGHT = 576;
        public const double BUTTON_BLINK_MS = 100.0;

        public const string GAMERESOURCE_FILENAME = "GameResource.xml";

        public const int MAX_ITEM_NUM = 20;
        public const string ITEM_NOT_ACQUIRED_IMAGE_NAME = "Item_NotAcquired";
        public const string ITEM_NOT_ACQUIRED_IMAGE_URI = "Item_NotAcquired.jpg";
        public const string ENDING_SE = "Applause";

        /// <summary>
        /// These are file names in the app data directory; App reads and writes Env.dat and
        /// Note.dat as XML text.
        /// </summary>
        public const string ENV_FILENAME = "Env.dat";
        public const string NOTE_FILENAME = "Note.dat";
        public const string DATA_FILENAME = "Manu.dat";
        public const string AUTODATA_FILENAME = "Auto.dat";

        public const string MEMO_PAGE_NAME_PREFIX = "Page : ";
        public const string MEMO_PAGE_FILENAME_FORMAT = "Page_{0}.png";
        public const int MAX_MEMO_PAGE_NUM = 10;

        //==========================================================
        // 初期値（変更可）
        //==========================================================
        public static string[] MARK_LIST = { "\u3000", "✔\uFE0F", "🚩", "📌", "❓", "❗\uFE0F" };
        public const double DEFAULT_SOUND_VOLUME = 0.5;
        public const double DEFAULT_DOUBLETAP_TIMEOUT_MS = 250.0;

        public static string HINT_LIMIT_SCENARIO_NO = "001";
        public static int HINT_LIMIT_COUNT = 3;
    }
}
