//
// Constants.cs
// 
// 상수 표현을 위한 스크립트
// 정적 멤버로 구성되어야 함.
//
using UnityEngine;
using PriveLio.Diagnostics;


public static class Constants
{
    // -- Constructor ------------------------------------------------------------
    static Constants()
    {
        // This runs once, on the first use of Constants' own static members. Nested classes such
        // as Constants.PlayScene are separate types, so reading their members does not trigger
        // this log.
        Debugger.Log("Constants is used.", "[DEBUG]", true);
    }


  /// <summary>
  /// Six opaque colours. Each component is in the 0 to 1 range that Unity's Color expects.
  /// </summary>
  public static readonly Color[] DOT_COLOR_ARRAY = 
  { 
	new Color(0.92941177f, 0.3019608f, 0.3764706f, 1f),
	new Color(0.1882353f, 0.81960785f, 0.6862745f, 1f),
	new Color(0.9137255f, 0.56078434f, 0.08627451f, 1f),
	new Color(0.3647059f, 0.54509807f, 0.84313726f, 1f),
	new Color(0.92941177f, 0.80784315f, 0.27058825f, 1f),
	new Color(0.74509805f, 0.43529412f, 0.8117647f, 1f)
  };

    /// <summary>
    /// Regex for a JSON "key" property whose value is a quoted run of digits, with optional
    /// whitespace around the colon. For example, "key" : "12" matches.
    /// </summary>
    public const string PACKAGE_KEY_PATTERN = "\"key\"\\s*:\\s*\"[0-9]+\"";
    /// <summary>
    /// Matches any double-quoted run of digits, such as "42", anywhere in the text.
    /// </summary>
    public const string INVALID_PACKAGE_FILE_PATTERN = "\"[0-9]+\"";

    public static class LineColor
    {
        /// <summary>
        /// Index 0 means a random colour: it returns the shared PlaySceneHandler.randomColorIndex
        /// and advances that counter. The counter wraps from RANDOM_COLOR_MAX back to
        /// RANDOM_COLOR_MIN. For example, with the counter at 5 the call returns 5, the counter
        /// becomes 6, and it is reset to 1, so repeated calls cycle through 1 to 5. Any nonzero
        /// index is returned unchanged.
        /// </summary>
        public static int ConvertInventoryIndexToColorIndex(int inventoryIndex)
        {
            int result = 0;
            if (inventoryIndex == 0)
            {
                result = PlaySceneHandler.randomColorIndex;
                PlaySceneHandler.randomColorIndex++;

                if (PlaySceneHandler.randomColorIndex > RANDOM_COLOR_MAX)
                {
                    PlaySceneHandler.randomColorIndex = RANDOM_COLOR_MIN;
                }
            }
            else
            {
                result = inventoryIndex;
            }

            return result;
        }

        /// <summary>
        /// A new array is built on each call, so callers can change it without affecting others.
        /// Slot 0 is the random choice, followed by the three Christmas line colours.
        /// </summary>
        public static int[] GetInventory()
        {
            return new int[]
            {
                0,
                CHRISTMAS_COLOR1,
                CHRISTMAS_COLOR2,
                CHRISTMAS_COLOR3
            };
        }

        /// <summary>
        /// Indexed by the colour constants below. BLUE (1) maps to "Blue" and CHRISTMAS_COLOR1 (6)
        /// maps to "ChristmasLine1"; "Zero" fills index 0, which is DEFAULT.
        /// </summary>
        public static readonly string[] COLOR_NAME_ARRAY = new string[]
        {
            "Zero","Blue", "Green", "Pink", "Violet", "Yellow","ChristmasLine1","ChristmasLine2","ChristmasLine3"
        };

        public const int DEFAULT = 0;
        /// <summary>
        /// RANDOM_COLOR_MIN and RANDOM_COLOR_MAX share values with BLUE and YELLOW. The random
        /// cycle in ConvertInventoryIndexToColorIndex therefore covers 1 to 5 and never returns the
        /// Christmas colours 6 to 8.
        /// </summary>
        public const int RANDOM_COLOR_MIN = 1;
        public const int BLUE = 1;
        public const int GREEN = 2;
        public const int PINK = 3;
        public const int VIOLET = 4;
        public const int YELLOW = 5;
        public const int RANDOM_COLOR_MAX = 5;

        public const int CHRISTMAS_COLOR1 = 6;
        public const int CHRISTMAS_COLOR2 = 7;
        public const int CHRISTMAS_COLOR3 = 8;
    }

    public static class Sound
    {
        public const string MAINSCENE_BGM = "1_mainscene";
        public const string MAINSCENE_CHRISTMAS_BGM = "1_mainscene_christmas";
        public const string PLAYSCENE_BGM = "2_play scene";
        public const string PLAYSCENE_CHRISTMAS_BGM = "2_play scene_christmas";

        public const string BUTTON_SOUND = "3_button";
        public const string LINE_LENGTHEN = "4_line_lengthen";
        public const string LINE_BOUNCE = "5_line_bouncing";
        public const string SPOT_PUT = "6_spot_put";
        public const string CLEAR = "7_clear";
        public const string POPUP = "8_popup";
        public const string GAUGE = "9_undo_gauge";
        public const string HINT_USE = "10_hint_use";
        public const string NEXT_LEVEL = "11_nextlevel";
        public const string UNDO = "12_undo";
        public const string REFRESH = "13_refresh";
        public const string REWARD_GET = "14_reward_get";
        public const string CLEAR_LEVEL = "15_clear_level";
        public const string START_SPIN = "16_rewardSpin";

        /// <summary>
        /// Both getters return only the plain track names. The Christmas BGM constants above are
        /// not selected here.
        /// </summary>
        public static string GetPlaySceneBGMName()
        {
            return Sound.PLAYSCENE_BGM;
        }

        public static string GetMainSceneBGMName()
        {
            return Sound.MAINSCENE_BGM;
        }
    }

    public static class PlayScene
    {
        public const string SCENE_NAME = "PlayScene";
        public const string VIDEO_ENABLED_ANIM_NAME = "enable";
        public const string VIDEO_DISABLED_ANIM_NAME = "disable";
        /// <summary>
        /// LINE_LOSSY_SCALE_WIDTH and PUZZLE_METER are writable statics starting at 0, not
        /// constants.
        /// </summary>
        public static float LINE_LOSSY_SCALE_WIDTH = 0;
        public const float MINIMAP_CONTROL_DEFAULT_Y = -138.5f;

        /// <summary>
        /// These values are read from formulaBalance by numeric ID when this nested class is first
        /// initialized. DataContainer&lt;Data.Root&gt;.Data must be non-null by then, or type
        /// initialization fails. Later changes to the data are not picked up.
        /// </summary>
        public static class CursorTangleTangle
        {
            public static readonly float START_DURATION = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1002);
            public static readonly float MAX_LENGTH = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1003);
            public static readonly float MULTIPLIER_DURATION = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1004);
            public static readonly float BOUNDARY_OF_TRANSITION = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1005);
            public static readonly float SUBTRACTOR_LENGTH = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1006);
            public static readonly float MULTIPLIER_LENGTH = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1007);
            public static readonly float BOUNDDARY_OF_END = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1008);
            /// <summary>
            /// A fixed compile-time cap, unlike the data-driven fields above it.
            /// </summary>
            public const int LIMIT_CALC_COUNT = 50;
        }

        /// <summary>
        /// These are read once, when a non-const static of PlayScene is first touched. Const
        /// members such as SCENE_NAME are inlined at compile time and do not trigger that read.
        /// </summary>
        public static readonly float MINIMUM_DISTANCE_WITH_DOT = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1001);
        public static readonly float PICK_DIST_MAX = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1010);
        public static readonly float CURSOR_TARGET_LIMIT = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1011);
        public static readonly float CURSOR_Y_OFFSET = DataContainer<Data.Root>.Data.formulaBalance.GetValue(1012);
        /// <summary>
        /// The cast truncates the balance value toward zero, so 3.9 becomes 3.
        /// </summary>
        public static readonly int SHOW_HINT_NUMBER = (int)DataContainer<Data.Root>.Data.formulaBalance.GetValue(1013);
        public static float PUZZLE_METER = 0;
    }

    public static class Ad
    {
        public const string ZONE_PLAY_SCENE = "playscene";
        public const string ZONE_DAILY_UNLOCK_POPUP = "dailypuzzleunlockpopup";
        /// <summary>
        /// An alias: the play-more popup reports under the same ad zone string as the unlock popup.
        /// </summary>
        public const string ZONE_DAILY_PLAYMORE_POPUP = Constants.Ad.ZONE_DAILY_UNLOCK_POPUP;
        public const string ZONE_STORE_POPUP = "storepopup";
        public const string ZONE_CLEAR_POPUP = "clearpopup";
        public const string ZONE_PLAY_SCENE_VIDEO_BUTTON = "playscene.videobutton";
        public const string ZONE_ART_LEVEL_POPUP = "artlevelpopup";
    }

    public static class Analytics
    {
        public const string USER_AVR_DAILY_CLEAR_COUNT_STARTED_VERSION = "1.3.21";
    }

    public static class BoardColor
    {
        public const int DEFAULT = 0;
        public const int NEW_BOARD1 = 1;
    }

    public static class DailyPopup
    {

        /// <summary>
        /// For example, string.Format with a date and level 4 produces
        /// "dailypuzzle.clearstatus.&lt;date&gt;.4".
        /// </summary>
        public const string CLEAR_STATUS_FORMAT = "dailypuzzle.clearstatus.{0}.{1}"; // 0 : targetDate, 1 : level index
        
    }

    public static class DotColor
    {
        public const int DEFAULT = 0;
        public const int NEW_DOT1 = 1;
    }

    public static class Editor
    {
        public const string FIREBASE_USER_ID = "unityeditor";
    }

    public static class Item
    {
        public const string HINT = "hint";
        public const string STARTER_PACKAGE = "starterPackage";
        public const string LINE_CHRISTMAS1 = "line_christmas1";
        public const string LINE_CHRISTMAS2 = "line_christmas2";
        public const string LINE_CHRISTMAS3 = "line_christmas3";
        public const string DOT_CHRISTMAS1 = "dot_christmas1";
        public const string DOT_CHRISTMAS2 = "dot_christmas2";
        public const string BOARD_CHRISTMAS1 = "board_christmas1";
        public const string LINE_CHRISTMAS1_IAP = "line_christmas1_IAP";
        public const string DOT_CHRISTMAS1_IAP = "dot_christmas1_IAP";
        public const string BOARD_CHRISTMAS1_IAP = "board_christmas1_IAP";
        public const string PACKAGE_SKIN_CHRISTMAS1 = "christmasSkinPackage";
    }

    public static class LevelScene
    {
        public const string LOCKED = "levelWidgetIsLocked";
        public const string UNLOCKED = "levelWdigetIsUnlocked";
    }

    public static class Math
    {
        public const float EPSILON = 0.0001f;
    }

    public static class Tutorial
    {
        public const string SCENE_NAME = "BasicTutorialScene";
        // tutorial completed
        public const string KEY_TWOCOLOR_TUTORIAL = "key.tutorial.twocolor";

        public static class Category
        {
            public const string BASIC = "TutorialBasic";
        }
    }
}
