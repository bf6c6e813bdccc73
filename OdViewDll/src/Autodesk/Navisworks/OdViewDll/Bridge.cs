/*
 * Wraps native application state from Module1 in static managed methods: progress and splash
 * control, automation flags, the current document's viewer and partition units, and viewpoint tag
 * ids. Each native call starts from a shared current-frame, current-document or app pointer, and
 * most methods return early when that pointer is null. The other types supply WinForms and GUI
 * pieces: a help object whose handlers can take over a help request, a toolbar override that
 * enables only three collaboration commands, and a picture box that draws an icon with a progress
 * bar beneath it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.Navisworks.Gui;
using Autodesk.Navisworks.Gui.Interface;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop;

namespace Autodesk.Navisworks.OdViewDll {
  public class Bridge {
    /// <summary>
    /// Passes Module1's result straight through; the class itself keeps no automation state.
    /// </summary>
    public static Boolean IsAutomated() {
      return Module1.IsAutomated();
    }

    /// <summary>
    /// With a current frame, only that frame's progress is hidden; without one, the app's splash is
    /// removed instead. Nothing happens when both are null.
    /// </summary>
    public unsafe static void HideProgress() {
      App *app;
      Frame *frame;
      if ((frame = *Module1.CurrentFrame) != null) {
        Module1.HideFrameProgress(frame);
      } else if ((app = Module1.GetApp()) != null) {
        Module1.RemoveSplash(app);
      }
    }


    /// <summary>
    /// Does nothing when there is no current frame; unlike HideProgress it has no splash fallback.
    /// </summary>
    public unsafe static void ShowProgress() {
      Frame *frame;
      if ((frame = *Module1.CurrentFrame) != null) {
        Module1.ShowFrameProgress(frame);
      }
    }

    public unsafe static void RemoveSplashScreen() {
      App *app;
      if ((app = Module1.GetApp()) != null) {
        Module1.RemoveSplash(app);
      }      
    }

    public static void EnableProgressWhenAutomated() {
      Module1.EnableProgressWhenAutomated();
    }

    public static void DisableProgressWhenAutomated() {
      Module1.DisableProgressWhenAutomated();
    }

    public static Boolean IsCOMAutomationAction() {
      return Module1.IsComAutomationAction();
    }

    public static void SetCOMAutomationAction(Boolean b) {
      Module1.SetComAutomationAction(b);
    }

    /// <summary>
    /// Writes the value 2 straight into the app's native field. It only runs when GetApp returns an
    /// app.
    /// </summary>
    public unsafe static void ClearSecurityCheckState() {
      App *app;
      if ((app = Module1.GetApp()) != null) {
        app->m_security_check_state = 2;
      }
    }

    /// <summary>
    /// Returns false, without asking Module1, when there is no app.
    /// </summary>
    public unsafe static Boolean IsSplashScreenDisplayed() {
      App *app;
      return ((app = Module1.GetApp()) != null) ? Module1.IsSplashDisplayed(app) : false;
    }


    public unsafe static void DisplayCIPDialog() {
      Module1.DisplayCipDialog(*Module1.CurrentFrame, false);
    }

    /// <summary>
    /// Goes from document to view to viewer and returns null at the first missing step. So callers
    /// get null either when no document is open or when the document has no view.
    /// </summary>
    public unsafe static LcOmViewer* EditViewer() {
      Doc *doc = *Module1.CurrentDoc;

      if (doc == null) {
        return null;
      }

      // The document pointer is cast to LcOmDoc for the lookup, and the result is cast back to
      // View before the next call.
      View *view = (View*)Module1.GetView((LcOmDoc*)doc);

      if (view == null) {
        return null;
      }

      return Module1.GetViewer((LcOmView*)view);
    }

    public unsafe static Boolean CanCloseDoc() {
      return Module1.CanCloseDoc(*Module1.CurrentDoc);
    }

    /// <summary>
    /// Process-wide flag kept only in s_closing; nothing in this class reads it.
    /// </summary>
    public static Boolean Closing {
      get { return s_closing; }
      set { s_closing = value; }
    }
    private static Boolean s_closing = false;

    /// <summary>
    /// Writes 1 or 0 into the frame's native integer field, because the field is not a managed
    /// Boolean. When there is no current frame the call is ignored.
    /// </summary>
    public unsafe static void SetContextHelpMode(Boolean mode) {
      Frame *frame;
      if ((frame = *Module1.CurrentFrame) != null) {
        frame->m_bHelpMode = mode ? 1 : 0;
      }
    }

    public unsafe static void OnActivateApp(Boolean active) {
      Module1.SetAppActive(Module1.GetApp(), active);
    }

    /// <summary>
    /// Reads a shared native integer through a pointer; any nonzero value counts as true.
    /// </summary>
    public unsafe static Boolean IsInAppEnableWindowCode() {
      return *Module1.InAppEnableWindowCode != 0;
    }

    /// <summary>
    /// Values are set explicitly, so the order of declaration does not matter. Clash is 0 and
    /// therefore the default value of the enum.
    /// </summary>
    public enum RuleType {
      Timeliner = 1,
      Clash = 0,
      Presenter = 2
    }

    /// <summary>
    /// Each name carries an explicit command number. Some pairs share a value: FILE_PUBLISH and
    /// FILE_PUBLISHMENU, FILE_OPEN and FILE_OPENMENU, FILE_PRINT and FILE_PRINTMENU. For such a
    /// value, Enum.ToString may return either name, so compare these by value, not by name.
    /// </summary>
    public enum ECmdId {
      RoamerGUI_OM_STATS_MEM_USAGE_GRAPH = 0xA9D4,
      RoamerGUI_OM_STATS_MEM_USAGE_CALC = 0xA9D3,
      RoamerGUI_OM_STATS_MEM_ALLOC_GRAPH = 0xA9D2,
      RoamerGUI_OM_STATS_MEM_ALLOC_CALC = 0xA9D1,
      RoamerGUI_OM_STATS_RATE_GRAPH = 0xA84F,
      RoamerGUI_OM_STATS_TIME_GRAPH = 0xA84E,
      RoamerGUI_OM_STATS_RATE_AVG = 0xA854,
      RoamerGUI_OM_STATS_TIME_AVG = 0xA850,
      RoamerGUI_OM_STATS_FRAME_AVG = 0xA856,
      RoamerGUI_WINDOW_SPLIT = 0xE135,
      RoamerGUI_FRAME_SPLIT_HORIZ = 0xA8AB,
      RoamerGUI_FRAME_SPLIT_VERT = 0xA8AC,
      RoamerGUI_OM_FIND_ITEM = 0xA91A,
      RoamerGUI_OM_FIND_BAR = 0xA8E0,
      RoamerGUI_OM_VIEW_TREE = 0xA8A0,
      RoamerGUI_OM_ATTRIB_BAR = 0xA925,
      RoamerGUI_OM_MESSAGE_BOARD = 0xA8DB,
      RoamerGUI_OM_VP_ORG = 0xA81E,
      RoamerGUI_OM_VIEW_XSECT_THUMBNAIL = 0xA89B,
      RoamerGUI_OM_VIEW_PLAN_THUMBNAIL = 0xA89A,
      RoamerGUI_OM_VIEW_SECTION_BAR = 0xA861,
      RoamerGUI_OM_VIEW_TILT = 0xA84B,
      RoamerGUI_APP_ABOUT = 0xE140,
      RoamerGUI_SPEED_TIME_ANIM = 0xA8D9,
      RoamerGUI_SPEED_BENCHMARK = 0xA8D8,
      RoamerGUI_SPEED_SYSTEM_INFO = 0xA8DA,
      RoamerGUI_HELP_LICENSE = 0xA889,
      RoamerGUI_HELP_WEB = 0xA9C7,
      RoamerGUI_CONTEXT_HELP = 0xE145,
      RoamerGUI_HELP_FINDER = 0xE143,
      RoamerGUI_HELP = 0xE146,
      RoamerGUI_DataTools = 0xAA51,
      RoamerGUI_EDIT_LIGHTING = 0x8043,
      RoamerGUI_OM_SMARTTAGS = 0xA9B9,
      RoamerGUI_OM_HYPERLINK = 0xA8F8,
      RoamerGUI_MODE_DIMENSION = 0xA895,
      RoamerGUI_OM_REDLINE = 0xA8EF,
      RoamerGUI_MSG_DELETE_COMMENT = 0xA8EE,
      RoamerGUI_MSG_EDIT_COMMENT = 0xA9EE,
      RoamerGUI_MSG_ADD_COMMENT = 0xA8ED,
      RoamerGUI_OM_COLLAB_REFRESH = 0xA9D9,
      RoamerGUI_OM_COLLAB_DRIVE = 0xA9D8,
      RoamerGUI_OM_COLLAB_START = 0xA9D7,
      RoamerGUI_OM_TRACKBACK = 0xAA37,
      RoamerGUI_REVIEW_RENUMBER_TAG_IDS = 0xAA36,
      RoamerGUI_REVIEW_RENUMBER_IDS = 0xAA31,
      RoamerGUI_TAGS_MNU_NEXT = 0xA9EA,
      RoamerGUI_TAGS_MNU_PREV = 0xA9E9,
      RoamerGUI_TAGS_MNU_FIND_LAST = 0xA9ED,
      RoamerGUI_TAGS_MNU_FIND_FIRST = 0xA9EC,
      RoamerGUI_TAGS_MNU_CURRENT = 0xA9EB,
      RoamerGUI_TAGS_MNU_FIND = 0xA9E8,
      RoamerGUI_OM_HYPERLINKS_EDIT = 0xA945,
      RoamerGUI_REVIEW_LINKS_ADDLINKS = 0xA968,
      RoamerGUI_OM_MEASURE_TOREDLINE = 0xAA3B,
      RoamerGUI_MEASURE_SHORTESTDIST = 0xAA2D,
      RoamerGUI_OM_MEASURE_NAV = 0xA90F,
      RoamerGUI_OM_MEASURE_TRANSFORM = 0xAA2A,
      RoamerGUI_OM_MEASURE_AREA = 0xA9CA,
      RoamerGUI_OM_MEASURE_ANGLE = 0xA9C9,
      RoamerGUI_OM_MEASURE_ACCUM_PT = 0xA90C,
      RoamerGUI_OM_MEASURE_PT_STRING = 0xA90B,
      RoamerGUI_OM_MEASURE_PT_TO_MANY_PT = 0xA90D,
      RoamerGUI_OM_MEASURE_PT_TO_PT = 0xA909,
      RoamerGUI_REDLINE_ERASE = 0xA8F6,
      RoamerGUI_REDLINE_TEXT = 0xA8F7,
      RoamerGUI_REDLINE_TAG = 0xA8F1,
      RoamerGUI_REDLINE_CLOUD = 0xA8F4,
      RoamerGUI_REDLINE_ELLIPSE = 0xA8F3,
      RoamerGUI_REDLINE_LINE_STRING = 0xA917,
      RoamerGUI_REDLINE_LINE = 0xA8F0,
      RoamerGUI_REDLINE_PEN = 0xA8FB,
      RoamerGUI_OM_VP_ADD_COMMENT = 0xF00D,
      RoamerGUI_OM_VP_SORT = 0xAA39,
      RoamerGUI_OM_VP_COPY_NAME = 0xF00C,
      RoamerGUI_OM_VP_RENAME = 0xA9CF,
      RoamerGUI_OM_VP_DELETE = 0xA8AF,
      RoamerGUI_OM_VP_TRANSFORM = 0xAA50,
      RoamerGUI_OM_VP_ORG_UPDATE = 0xA89E,
      RoamerGUI_OM_VP_ORG_EDIT = 0xA89F,
      RoamerGUI_OM_COPY_VIEW = 0xA8D5,
      RoamerGUI_OM_VP_ADD_CUT = 0xA8D4,
      RoamerGUI_OM_VP_ADD_ANIM = 0xA8B0,
      RoamerGUI_OM_VP_ORG_NEW_FOLDER = 0xA95B,
      RoamerGUI_OM_VP_ORG_NEW = 0xA89D,
      RoamerGUI_OM_ANIM_DROPDOWN = 0xA93D,
      RoamerGUI_OM_ANIM_STEP_FORWARD = 0xA8C1,
      RoamerGUI_OM_ANIM_FFORWARD = 0xA8BC,
      RoamerGUI_OM_ANIM_PLAY = 0xA8B4,
      RoamerGUI_OM_ANIM_RECORD = 0xA8B9,
      RoamerGUI_OM_ANIM_PAUSE = 0xA8B3,
      RoamerGUI_OM_ANIM_STOP = 0xA8BB,
      RoamerGUI_OM_ANIM_REWIND = 0xA8B1,
      RoamerGUI_OM_ANIM_STEP_BACK = 0xA8C2,
      RoamerGUI_OM_ANIM_REVERSE_PLAY = 0xA8B2,
      RoamerGUI_OM_ALIGN_Z = 0xA7FC,
      RoamerGUI_OM_ALIGN_Y = 0xA7FA,
      RoamerGUI_OM_ALIGN_X = 0xA7F9,
      RoamerGUI_OM_STRAIGHTEN = 0xA80F,
      RoamerGUI_OM_THIRD_PERSON = 0xA9DD,
      RoamerGUI_OM_GRAVITY = 0xA9DC,
      RoamerGUI_OM_AUTO_CROUCH = 0xAA24,
      RoamerGUI_OM_COLLISION_DETECTION = 0xA9DB,
      RoamerGUI_OM_PRIMITIVE_TEXT = 0xAA55,
      RoamerGUI_OM_PRIMITIVE_SNAP_POINTS = 0xA9B4,
      RoamerGUI_OM_PRIMITIVE_POINTS = 0xA9A6,
      RoamerGUI_OM_PRIMITIVE_LINES = 0xA9A5,
      RoamerGUI_OM_PRIMITIVE_TRIANGLES = 0xA9A4,
      RoamerGUI_OM_RENDER_WIRE = 0xA80A,
      RoamerGUI_OM_RENDER_SHADED = 0xA809,
      RoamerGUI_OM_RENDER_HLINE = 0xA805,
      RoamerGUI_OM_RENDER_FULL = 0xA807,
      RoamerGUI_OM_LIGHT_FULL = 0xA9CB,
      RoamerGUI_OM_LIGHT_USER = 0xA80D,
      RoamerGUI_OM_LIGHT_HEAD = 0xA80C,
      RoamerGUI_OM_LIGHT_NO = 0xA80B,
      RoamerGUI_OM_VP_EDIT = 0xA86D,
      RoamerGUI_SET_UP_PLUS_Z = 0x802D,
      RoamerGUI_SET_UP_PLUS_Y = 0x802B,
      RoamerGUI_SET_UP_PLUS_X = 0x8029,
      RoamerGUI_SET_UP_MINUS_Z = 0x802E,
      RoamerGUI_SET_UP_MINUS_Y = 0x802C,
      RoamerGUI_SET_UP_MINUS_X = 0x802A,
      RoamerGUI_OM_SET_UP = 0xA81C,
      RoamerGUI_VIEW_SCENE_STATS = 0x8013,
      RoamerGUI_VIEW_STEREO_OPTIONS = 0xAA35,
      RoamerGUI_VIEW_STEREO = 0xAA34,
      RoamerGUI_VIEW_RENDERWND_OPTS = 0xAA2F,
      RoamerGUI_VIEW_FULLSCREEN = 0xAA33,
      RoamerGUI_OM_CAMERA_ORTHOGRAPHIC = 0xA812,
      RoamerGUI_OM_CAMERA_PERSPECTIVE = 0xA811,
      RoamerGUI_OM_HOLD_OBJECT = 0xA8CF,
      RoamerGUI_OM_FOCUS = 0xA86C,
      RoamerGUI_VIEW_SELECTED = 0x801E,
      RoamerGUI_OM_VIEW_ALL = 0xA7F8,
      RoamerGUI_LOOK_FROM_TOP = 0x8022,
      RoamerGUI_LOOK_FROM_RIGHT = 0x8025,
      RoamerGUI_LOOK_FROM_LEFT = 0x8024,
      RoamerGUI_LOOK_FROM_FRONT = 0x8026,
      RoamerGUI_LOOK_FROM_BOTTOM = 0x8023,
      RoamerGUI_LOOK_FROM_BACK = 0x8027,
      RoamerGUI_MODE_SELECT_BOX = 0xA990,
      RoamerGUI_MODE_SELECT = 0x8016,
      RoamerGUI_OM_MODE_ZOOM_BOX = 0xA878,
      RoamerGUI_OM_MODE_ZOOM = 0xA876,
      RoamerGUI_OM_MODE_ORBIT = 0xA877,
      RoamerGUI_OM_MODE_TURNTABLE = 0xA81A,
      RoamerGUI_OM_MODE_SWIVEL = 0xA815,
      RoamerGUI_OM_MODE_FLY = 0xA817,
      RoamerGUI_OM_MODE_PAN = 0xA875,
      RoamerGUI_OM_MODE_EXAMINE = 0xA803,
      RoamerGUI_OM_MODE_WALK = 0xA804,
      RoamerGUI_EDIT_RESET_ALL_MOVED = 0xA8D1,
      RoamerGUI_EDIT_RESET_ALL_HYPERLINKS = 0x8082,
      RoamerGUI_EDIT_RESET_ALL_COLOURS = 0x8042,
      RoamerGUI_EDIT_RESET_MOVED = 0xA8D2,
      RoamerGUI_EDIT_RESET_HYPERLINKS = 0x8081,
      RoamerGUI_EDIT_RESET_COLOUR = 0x8041,
      RoamerGUI_EDIT_OVERRIDE_TRANSFORM = 0xAA2C,
      RoamerGUI_EDIT_OVERRIDE_TRANSPARENCY = 0xA894,
      RoamerGUI_EDIT_OVERRIDE_COLOUR = 0x8040,
      RoamerGUI_SET_SELECTION_RESOLUTION_LAST_UNIQUE = 0xA98A,
      RoamerGUI_SET_SELECTION_RESOLUTION_GEOMETRY = 0xA98C,
      RoamerGUI_SET_SELECTION_RESOLUTION_LAST_OBJECT = 0xA98F,
      RoamerGUI_SET_SELECTION_RESOLUTION_FIRST_OBJECT = 0xA98D,
      RoamerGUI_SET_SELECTION_RESOLUTION_LAYER = 0xA989,
      RoamerGUI_SET_SELECTION_RESOLUTION_FILE = 0xA988,
      RoamerGUI_CONTEXT_FOCUS = 0xAA30,
      RoamerGUI_CONTEXT_SELECT = 0xA938,
      RoamerGUI_EDIT_COPY_NAME = 0xF00B,
      RoamerGUI_EDIT_FILE_TRANSFORM = 0xA93A,
      RoamerGUI_EDIT_SORT = 0xAA38,
      RoamerGUI_EDIT_SELECT_CLASS_NAME = 0xA8CB,
      RoamerGUI_EDIT_SELECT_USER_NAME = 0xA8CA,
      RoamerGUI_EDIT_SELECT_INSTANCES = 0xA8C9,
      RoamerGUI_EDIT_SELECT_INVERT = 0xA8C8,
      RoamerGUI_EDIT_SELECT_NONE = 0x8020,
      RoamerGUI_EDIT_SELECT_ALL = 0xE12A,
      RoamerGUI_EDIT_UNHIDE = 0x801B,
      RoamerGUI_EDIT_UNFORCE = 0x801C,
      RoamerGUI_EDIT_HIDE_UNSELECTED = 0xA918,
      RoamerGUI_EDIT_FORCE = 0x8017,
      RoamerGUI_EDIT_HIDE = 0x801A,
      RoamerGUI_QUICK_FIND_NEXT = 0xA9CD,
      RoamerGUI_QUICK_FIND_DLG = 0xA9CC,
      RoamerGUI_EDIT_REDO = 0xE12C,
      RoamerGUI_EDIT_UNDO = 0xE12B,
      RoamerGUI_EDIT_DELETE = 0x801D,
      RoamerGUI_APP_EXIT = 0xE141,
      RoamerGUI_FILE_PUBLISH = 0x807F,
      RoamerGUI_FILE_PUBLISHMENU = 0x807F,
      RoamerGUI_FILE_MERGE = 0xAA26,
      RoamerGUI_FILE_APPEND = 0x8014,
      RoamerGUI_FILE_OPEN_URL = 0x8080,
      RoamerGUI_FILE_REFRESH = 0xAA25,
      RoamerGUI_FILE_SAVE_AS = 0xE104,
      RoamerGUI_FILE_SAVE = 0xE103,
      RoamerGUI_FILE_SEND_MAIL = 0xE10C,
      RoamerGUI_FILE_OPENSAMPLEFILES = 0x8083,
      RoamerGUI_FILE_OPEN = 0xE101,
      RoamerGUI_FILE_OPENMENU = 0xE101,
      RoamerGUI_FILE_NEW = 0xE100,
      RoamerGUI_FILE_PRINT_SETUP = 0xE106,
      RoamerGUI_FILE_PRINT_PREVIEW = 0xE109,
      RoamerGUI_FILE_PRINT = 0xE107,
      RoamerGUI_FILE_PRINTMENU = 0xE107,
      /// <summary>
      /// As the zero member, this is what default(ECmdId) and an uninitialised field hold.
      /// </summary>
      CommandId_None = 0
    }

    /// <summary>
    /// Each of the four tag-id methods finds the current frame's bars and takes the address of the
    /// embedded m_VPDialogBar. It casts that address to LcOmVPDialogBar before calling Module1.
    /// None of them checks whether there is a current frame.
    /// </summary>
    public unsafe static ulong GetMaxTagId() {
      return Module1.GetMaxTagId((LcOmVPDialogBar*)(&Module1.GetFrameBars(*Module1.CurrentFrame)->m_VPDialogBar));
    }

    public unsafe static ulong GetMinTagId() {
      return Module1.GetMinTagId((LcOmVPDialogBar*)(&Module1.GetFrameBars(*Module1.CurrentFrame)->m_VPDialogBar));
    }

    public unsafe static ulong GetCurrentTagId() {
      return Module1.GetCurrentTagId((LcOmVPDialogBar*)(&Module1.GetFrameBars(*Module1.CurrentFrame)->m_VPDialogBar));
    }

    public unsafe static void SetCurrentTagId(ulong id) {
      Module1.SetCurrentTagId((LcOmVPDialogBar*)(&Module1.GetFrameBars(*Module1.CurrentFrame)->m_VPDialogBar), id);
    }

    /// <summary>
    /// Acts on the current document pointer as it stands.
    /// </summary>
    public unsafe static void QuickFindNext() {
      Module1.QuickFindNext(*Module1.CurrentDoc);
    }

    /// <summary>
    /// Goes from document to partition to units with no null checks. GetPartitionLinearUnitsSafe is
    /// the checked form.
    /// </summary>
    public unsafe static Autodesk.Navisworks.Api.Units GetPartitionLinearUnits() {
      LcOaPartition* partition = Module1.GetPartition((DocState*)*Module1.CurrentDoc);

      return Module1.GetLinearUnits(partition);
    }

    /// <summary>
    /// Returns false and sets into to the default Units value when there is no document or no
    /// partition. Otherwise it returns true with the partition's linear units.
    /// </summary>
    public unsafe static Boolean GetPartitionLinearUnitsSafe(
      out Autodesk.Navisworks.Api.Units into) {

      Doc* doc = *Module1.CurrentDoc;
      if (doc == null) {
        into = default(Autodesk.Navisworks.Api.Units);
        return false;
      }
      LcOaPartition* partition = Module1.GetPartition((DocState*)doc);
      if (partition == null) {
        into = default(Autodesk.Navisworks.Api.Units);
        return false;
      }
      into = Module1.GetLinearUnits(partition);
      return true;
    }

    /// <summary>
    /// Static get/set over s_globalopts_hook, shared by the whole process.
    /// </summary>
    public static GlobalOptionsHook GlobalOptionsHookFunc {
      get { return s_globalopts_hook; }
      set { s_globalopts_hook = value; }
    }

    private static ITooltipCB s_tooltip_cb = null;
    private static long s_last_tooltip_time = 0;
    private unsafe static Int16* s_last_string = null;
    private static GlobalOptionsHook s_globalopts_hook;
  } // class Bridge


  /// <summary>
  /// Help object for the Gui IHelp interface. Subscribers to OverrideHelpEvent can handle a help
  /// request themselves; otherwise ShowHelp falls back to NWHelp.
  /// </summary>
  public class MFCHelp : Autodesk.Navisworks.Gui.Interface.IHelp {
    /// <summary>
    /// The event accessors route through the public add and remove methods. Code that calls those
    /// methods directly has the same effect as += and -=.
    /// </summary>
    public virtual event OverrideHelpHandler OverrideHelpEvent {
      add { this.add(value); }
      remove { this.remove(value); }
    }

    /// <summary>
    /// Delegate.Combine builds a new multicast delegate, so adding the same handler twice makes it
    /// run twice.
    /// </summary>
    public void add(OverrideHelpHandler handler) {
      m_overrideHelpHandler =
      (OverrideHelpHandler)Delegate.Combine(m_overrideHelpHandler, handler);
    }

    /// <summary>
    /// Delegate.Remove takes out the last matching instance, and the field becomes null once no
    /// handlers are left.
    /// </summary>
    public void remove(OverrideHelpHandler handler) {
      m_overrideHelpHandler =
      (OverrideHelpHandler)Delegate.Remove(m_overrideHelpHandler, handler);
    }

    public virtual String HelpID {
      get {
        return m_id;
      }
      set {
        m_id = value;
      }
    }

    /// <summary>
    /// The handler field is copied to a local before the null check, so a removal in between cannot
    /// turn the call into a null invocation. Every handler sees the same args. If any of them sets
    /// Handled, NWHelp is not asked.
    /// </summary>
    public virtual void ShowHelp() { // Display help to the user
      OverrideHelpArgs args = new OverrideHelpArgs();
      OverrideHelpHandler handler = m_overrideHelpHandler;
      if (handler != null) {
        handler(this, args);
      }
      if (!args.Handled) {
        NWHelp.ShowHelp(this);
      }
    }

    /// <summary>
    /// Always returns false here, so this class never handles help for a highlight.
    /// </summary>
    public virtual Boolean TryShowHelpForHighlight()
    {
      return false;
    }

    public virtual Boolean TryShowHelpAtScreenPoint(System.Drawing.Point screenPos)
    {
      return false;
    }

    /// <summary>
    /// Static and forwarded to NWHelp, so setting it affects every instance and not just one.
    /// </summary>
    public static Boolean IgnoreHelpRequest {
      get { return NWHelp.IgnoreHelpRequest; }
      set { NWHelp.IgnoreHelpRequest = value; }
    }

    public virtual String HelpFile {
      get { return m_helpfile; }
      set { m_helpfile = value; }
    }

    /// <summary>
    /// Delegates to the main constructor with an empty help id.
    /// </summary>
    public MFCHelp () : this(""){
    }

    /// <summary>
    /// Each new instance starts with the default help file from ms_default_helpfile and no override
    /// handlers.
    /// </summary>
    public MFCHelp(String help_id) {
      m_overrideHelpHandler = null;
      m_id = help_id;
      m_helpfile = ms_default_helpfile;
    }

    private static String ms_default_helpfile = "placeholder.hlp";
    private OverrideHelpHandler m_overrideHelpHandler = null;
    private String m_id;
    private String  m_helpfile;
  }


  /// <summary>
  /// Leaves only three toolbar commands, the collaboration start, drive and refresh ids, able to be
  /// enabled. It disables every other command it is given.
  /// </summary>
  class NetMeetCommandOverride : Autodesk.Navisworks.Gui.Interface.IOverrideCommandUpdate {
    public virtual void UpdateCommands(IList<Autodesk.Navisworks.Gui.Interface.IToolbarCommand> commands) {
      foreach (Autodesk.Navisworks.Gui.Interface.IToolbarCommand cmd in commands) {
        string s = cmd.Id;
        // Any command whose Id matches none of the three strings is disabled outright.
        if (string.Compare(s, s_netmeeting_str1) != 0 &&
            string.Compare(s, s_netmeeting_str2) != 0 &&
            string.Compare(s, s_netmeeting_str3) != 0) {
          ((Autodesk.Navisworks.Api.Interop.IGUICommand)cmd).Enabled = false;
        } else {
          // A matching command is looked up again by id in CommandManager and cast to
          // IToggleCommand. Its CanExecute result sets both the enabled and the on state of the
          // toolbar entry.
          Autodesk.Navisworks.Gui.Interface.IToggleCommand toggle_cmd = (Autodesk.Navisworks.Gui.Interface.IToggleCommand)
              Autodesk.Navisworks.Gui.Command.CommandManager.FindCommand(s);
          Boolean on = false;
          Int32 reason;
          Boolean can_execute = toggle_cmd.CanExecute(cmd, out on, out reason);
          ((Autodesk.Navisworks.Api.Interop.IGUICommand)cmd).Enabled = can_execute;
          ((Autodesk.Navisworks.Api.Interop.IGUICommand)cmd).On = on;
        }
      }
    }

    private static string s_netmeeting_str1 = "RoamerGUI_OM_COLLAB_START";
    private static string s_netmeeting_str2 = "RoamerGUI_OM_COLLAB_DRIVE";
    private static string s_netmeeting_str3 = "RoamerGUI_OM_COLLAB_REFRESH";
  }

  public partial class MakeFrameModal : IDisposable {
    /// <summary>
    /// Standard dispose pattern: the disposing path runs through Dispose(true), and the finalizer
    /// is then suppressed.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }


  /// <summary>
  /// Startup work goes into Run. The static m_startup field holds one shared instance for the
  /// process.
  /// </summary>
  public abstract class StackOverflowProtectedStartup {
    public abstract void Run();

    public static StackOverflowProtectedStartup m_startup;
  }


  public class SessionSettings {
  }


  /// <summary>
  /// Picture box that draws an optional icon from an image list at the top left. Below the icon it
  /// draws a thin bordered bar whose blue part is Value pixels wide.
  /// </summary>
  public class ProgressCustom : PictureBox {
    public ProgressCustom(Autodesk.Navisworks.Gui.Logic.NWImageList images) {
      m_value = 0;
      m_image_index = -1;
      m_base_image_index = -1;
      m_images = images;
    }

    /// <summary>
    /// The bar's range is in pixels. The width minus the two border pixels is the largest value, so
    /// a 100-pixel-wide control has a Maximum of 98.
    /// </summary>
    public int Maximum {
      get { return Size.Width - borderSizeDouble; }
    }

    public int Minimum {
      get { return 0; }
    }

    /// <summary>
    /// Write-only. It sets the drawn image to the base index plus the offset but does not call
    /// Invalidate, so the change shows only at the next paint.
    /// </summary>
    public int IconOffset {
      set {
        m_image_index = m_base_image_index + value;
      }
    }

    /// <summary>
    /// Changing the base also resets the current image to it and repaints. Setting the same value
    /// does nothing.
    /// </summary>
    public int BaseImageIndex {
      get {
        return m_base_image_index;
      }
      set {
        if (m_base_image_index != value) {
          m_base_image_index = value;
          m_image_index = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Any value is stored here. DoPaint later clamps values above Maximum; negative values are not
    /// clamped.
    /// </summary>
    public int Value {
      get { return m_value; }
      set { m_value = value; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e) {
      DoPaint(e.Graphics);
    }

    /// <summary>
    /// Paints at once through a Graphics made from the window handle, without waiting for a
    /// WM_PAINT message. The Graphics is then disposed.
    /// </summary>
    public void ForcePaint() {
      Graphics graphics = Graphics.FromHwnd(Handle);
      DoPaint(graphics);
      if (graphics != null) {
        graphics.Dispose();
      }
    }

    public static int BarFactor() {
      return 30;
    }

    /// <summary>
    /// Example: a 100×40 control with 16-pixel images and Value 40. The bar top is at y 17, and the
    /// outline is 99 wide and 6 tall. The blue fill covers x 1–40 at y 18, 5 pixels tall. The grey
    /// fill starts at x 41 and is 58 wide, ending at x 98.
    /// </summary>
    private void DoPaint(Graphics graphics) {
      Size size = Size;
      int real_Width = size.Width;
      int real_Height = size.Height;
      int imageBarHeight;

      Autodesk.Navisworks.Gui.Logic.NWImageList images = m_images;
      // With images, the bar sits one pixel below the icon height. The icon is skipped when the
      // index is nullImage (-1).
      if (images != null) {
        imageBarHeight = images.Height + 1;
        int image_index = m_image_index;
        if (image_index != nullImage) {
          m_images.DrawToGraphic(graphics, image_index, 0, 0);
        }
      } else {
        // With no image list, the bar starts halfway down the control.
        imageBarHeight = real_Height / 2;
      }

      int maximum = Maximum;
      // The clamp writes back to m_value, so after a paint, Value reads the clamped number.
      if (m_value > maximum) {
        m_value = maximum;
      }

      graphics.DrawRectangle(ms_black, 0, imageBarHeight, real_Width - 1, 6);

      int progressY = imageBarHeight + 1;
      // 7 minus the two border pixels leaves a 5-pixel fill inside the 6-pixel-high outline.
      int progressHeight = 7 - borderSizeDouble;
      graphics.FillRectangle(ms_pen, borderSize, progressY, m_value, progressHeight);
      int max = real_Width - m_value - borderSizeDouble;
      graphics.FillRectangle(ms_grey, m_value + 1, progressY, max, progressHeight);
    }

    private int m_value;
    private int m_image_index;
    private int m_base_image_index;
    private Autodesk.Navisworks.Gui.Logic.NWImageList m_images;
    /// <summary>
    /// Sentinel image index meaning "draw no icon"; it is also the starting value of both image
    /// index fields.
    /// </summary>
    static Int32 nullImage = -1;
    static Int32 borderSize = 1;
    static Int32 borderSizeDouble = 2;
    static Pen ms_black = new Pen(System.Drawing.Color.Black);
    static Brush ms_pen = new SolidBrush(System.Drawing.Color.Blue);
    static Brush ms_grey = new SolidBrush(System.Drawing.Color.LightGray);
  } // ProgressCustom
} // namespace Autodesk.Navisworks.OdViewDll
