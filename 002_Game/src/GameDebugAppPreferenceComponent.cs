/*
 * Holds the game's debug preferences as a settings component. Each preference is exposed two ways:
 * to a preferences editor through text box, check box, slider and combo box attributes, and to a
 * settings export through ExportSettingsAttribute, which uses the same file type and file id on
 * every property. DumpToJObject turns the current values into a JObject through TObject.
 * SyncFromJToken pushes JSON back onto the component through a template while keeping its current
 * Template. For number-based access, phk maps a FastTokenKey naming one of the 31 properties to a
 * token from 1 to 31, with the level packed into bits 24 and up, and GetFastValue and SetFastValue
 * switch on that token, so a property's token must agree in all three places.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;

namespace Game
{
/// <summary>
/// Every property below carries an editor attribute and an export attribute, and both name the
/// property with a string equal to its identifier; renaming a property means changing those
/// strings, its FastTokenKey in phk, and its cases in both switches together.
/// </summary>
[global::Ixtarex.Engine.AppPreferencesClassAttribute(true)]
[global::Ixtarex.Engine.ComponentAttribute("Util/Game Debug App Preference", false)]
public class GameDebugAppPreferenceComponent : global::Ixtarex.Engine.AbstractSettingsComponent, global::Ixtarex.Aspects.IFastAccess
{
  /// <summary>
  /// Shared by all instances, this map is null until the first phk call, which fills it once with
  /// the 31 property keys and never replaces it. Only phk writes it, and phk is synchronized, so
  /// two phk calls cannot both see null and build it twice.
  /// </summary>
  private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
  /// <summary>
  /// The string properties here start as empty strings, matching the empty default given to their
  /// text box attributes, so a fresh component reads "" rather than null for them.
  /// </summary>
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "ClientIdVersion")]
  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("ClientIdVersion", "ClientIdVersion", "")]
  public string ClientIdVersion { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("Silo", "Silo", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "Silo")]
  public string Silo { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("Credential", "Credential", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "Credential")]
  public string Credential { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("DeviceId", "DeviceId", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "DeviceId")]
  public string DeviceId { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("FriendCode", "FriendCode", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "FriendCode")]
  public string FriendCode { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("GWMatchupClanName", "GWMatchupClanName", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "GWMatchupClanName")]
  public string GWMatchupClanName { get; set; } = "";

  /// <summary>
  /// The slider attribute carries 0, 0 and 5 as its numeric arguments, but the setter applies no
  /// bounds, so any float can be stored here. Through SetFastValue this needs a boxed float: a
  /// boxed double such as 1.5 throws InvalidCastException when unboxed.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesSliderPropertyAttribute("ServerTransactionDelay", 0.0f, 0.0f, 5f, "", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "ServerTransactionDelay")]
  public float ServerTransactionDelay { get; set; }

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("LB_NoExpirationCheck", "LB_NoExpirationCheck", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "LB_NoExpirationCheck")]
  public bool LB_NoExpirationCheck { get; set; }

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("SkipTutorial", "SkipTutorial", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "SkipTutorial")]
  public bool SkipTutorial { get; set; }

  /// <summary>
  /// The initializer sets this to true, so a newly constructed component has it on until a loaded
  /// value or a setter turns it off.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("EnableCrashlogGeneration", "EnableCrashlogGeneration", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "EnableCrashlogGeneration")]
  public bool EnableCrashlogGeneration { get; set; } = true;

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("OverrideClientIdVersion", "OverrideClientIdVersion", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "OverrideClientIdVersion")]
  public string OverrideClientIdVersion { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("OverrideDLCSlot", "OverrideDLCSlot", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "OverrideDLCSlot")]
  public string OverrideDLCSlot { get; set; } = "";

  /// <summary>
  /// The labels and values arrays hold the same four strings with the empty string first, which is
  /// also the property's starting value. The setter accepts any string, so SetFastValue with token
  /// 13 can store a value outside this list.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesComboBoxPropertyAttribute("OverrideSilo", "OverrideSilo", "", new string[] { "", "mdc", "hdc", "bdc" }, new object[] { "", "mdc", "hdc", "bdc" })]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "OverrideSilo")]
  public string OverrideSilo { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("OverrideCredential", "OverrideCredential", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "OverrideCredential")]
  public string OverrideCredential { get; set; } = "";

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("OverridePassword", "OverridePassword", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "OverridePassword")]
  public string OverridePassword { get; set; } = "";

  /// <summary>
  /// Like the other check box properties without an initializer, this starts false.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("ResetProfile", "ResetProfile", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "ResetProfile")]
  public bool ResetProfile { get; set; }

  /// <summary>
  /// The eight choices are the empty string followed by single letters A through G; the property
  /// starts at the empty first choice.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesComboBoxPropertyAttribute("TutorialVersion", "TutorialVersion", "", new string[] { "", "A", "B", "C", "D", "E", "F", "G" }, new object[] { "", "A", "B", "C", "D", "E", "F", "G" })]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "TutorialVersion")]
  public string TutorialVersion { get; set; } = "";

  /// <summary>
  /// The initializer repeats the attribute's default text, so the editor default and a fresh
  /// component's value agree.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("MOBAGameServerIP", "MOBAGameServerIP", "192.168.1.123")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "MOBAGameServerIP")]
  public string MOBAGameServerIP { get; set; } = "192.168.1.123";

  /// <summary>
  /// Two choices are offered, and the property starts at the second, "Online".
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesComboBoxPropertyAttribute("MOBAClientMode", "MOBAClientMode", "", new string[] { "Remote", "Online" }, new object[] { "Remote", "Online" })]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "MOBAClientMode")]
  public string MOBAClientMode { get; set; } = "Online";

  /// <summary>
  /// Both the check box default and the initializer are true, so a new component starts with this
  /// on.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("IgnoreElo", "IgnoreElo", true)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "IgnoreElo")]
  public bool IgnoreElo { get; set; } = true;

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("IsDevBuild", "IsDevBuild", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "IsDevBuild")]
  public bool IsDevBuild { get; set; }

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("StartTalrolinProfiler", "StartTalrolinProfiler", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "StartTalrolinProfiler")]
  public bool StartTalrolinProfiler { get; set; }

  /// <summary>
  /// The property starts at "Undefined", the first of the four choices and the attribute's default.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesComboBoxPropertyAttribute("ClientMode", "ClientMode", "Undefined", new string[] { "Undefined", "QuickLaunch", "Embedded", "Remote" }, new object[] { "Undefined", "QuickLaunch", "Embedded", "Remote" })]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "ClientMode")]
  public string ClientMode { get; set; } = "Undefined";

  /// <summary>
  /// This has no initializer, so unlike the strings around it, it starts as null, and GetFastValue
  /// with token 24 returns null until something is set.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("RemoteIp", "RemoteIp", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "RemoteIp")]
  public string RemoteIp { get; set; }

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("CommandArguments", "CommandArguments", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "CommandArguments")]
  public string CommandArguments { get; set; } = "";

  /// <summary>
  /// The slider's bounds are floats (0 to 18), but the property is an int, and SetFastValue token
  /// 26 unboxes value as int; a boxed 3f passed there throws InvalidCastException, while a boxed 3
  /// works.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesSliderPropertyAttribute("OverwriteAge", 0.0f, 0.0f, 18f, "", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "OverwriteAge")]
  public int OverwriteAge { get; set; }

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("SimulateChinaBuild", "SimulateChinaBuild", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "SimulateChinaBuild")]
  public bool SimulateChinaBuild { get; set; }

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("SimulateBigView", "SimulateBigView", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "SimulateBigView")]
  public bool SimulateBigView { get; set; }

  [global::Ixtarex.Engine.AppPreferencesCheckBoxPropertyAttribute("IsPTRU", "IsPTRU", false)]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "IsPTRU")]
  public bool IsPTRU { get; set; }

  [global::Ixtarex.Engine.AppPreferencesTextBoxPropertyAttribute("PTRUCredToImport", "PTRUCredToImport", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "PTRUCredToImport")]
  public string PTRUCredToImport { get; set; } = "";

  /// <summary>
  /// Same int-with-float-slider pairing as OverwriteAge, here with 9999 as the largest slider
  /// argument; token 31 must be given a boxed int.
  /// </summary>
  [global::Ixtarex.Engine.AppPreferencesSliderPropertyAttribute("VersionPTRU", 0.0f, 0.0f, 9999f, "", "")]
  [global::Ixtarex.Engine.AbstractSettingsComponent.ExportSettingsAttribute((global::Ixtarex.Engine.ExporterSettingsComponent.FileType)1, (global::Ixtarex.Engine.ExporterSettingsComponent.FileId)4, "VersionPTRU")]
  public int VersionPTRU { get; set; }

  /// <summary>
  /// Builds the dump in two stages: TObject.FromObject reads this component into a template object,
  /// which is written as text with the "j" format.
  /// </summary>
  public JObject DumpToJObject() {
    // JObject.Parse throws a JsonReaderException unless that text is a single JSON object, so the
    // dump only succeeds when TObject emits an object.
    return JObject.Parse(global::Ixtarex.Templates.TObject.FromObject(this).ToString("j"));
  }

  /// <summary>
  /// Accepts any JToken, including the JObject from DumpToJObject; a null data throws
  /// NullReferenceException at data.ToString() before anything on the component changes.
  /// </summary>
  public void SyncFromJToken(JToken data) {
    // The context comes from this component's World, so World must be set before this is called.
    TemplateContext templateContext = this.World.CreateTemplateContext();
    // The JSON text is read as template source under the name "AppPreference.tx", and its default
    // template becomes the values to apply.
    TObject example = TemplateReader.FromString(data.ToString(), "AppPreference.tx").ReadDefaultTemplate();
    // The current Template is captured before applying and written back right after, so after
    // ApplyTo, the component's Template is the same object as before the call.
    TObject template = this.Template;
    // Applies the parsed values onto this component using option value 3 and the context created
    // above.
    example.ApplyTo(this, (ApplyOptions)3, templateContext);
    ((ITemplatable)this).Template = template;
  }

  /// <summary>
  /// At level 0, sets one property by token. Each case casts value to the property's exact type: a
  /// string case accepts null, a bool, float or int case given null throws NullReferenceException,
  /// and a boxed value of another type throws InvalidCastException.
  /// </summary>
  void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
    // A nonzero level is not handled here: the request is passed on with the level lowered by one,
    // so level 2 arrives there as level 1 and only level 0 reaches the switch.
    if (level != 0)
      this.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
    else {
      // Tokens follow declaration order, 1 for ClientIdVersion through 31 for VersionPTRU, the
      // same numbering as phk and GetFastValue.
      switch (token) {
        case 1:
          this.ClientIdVersion = (string)value;
          break;
        case 2:
          this.Silo = (string)value;
          break;
        case 3:
          this.Credential = (string)value;
          break;
        case 4:
          this.DeviceId = (string)value;
          break;
        case 5:
          this.FriendCode = (string)value;
          break;
        case 6:
          this.GWMatchupClanName = (string)value;
          break;
        case 7:
          // The unbox needs exactly a boxed float; a boxed double or int throws
          // InvalidCastException.
          this.ServerTransactionDelay = (float)value;
          break;
        case 8:
          this.LB_NoExpirationCheck = (bool)value;
          break;
        case 9:
          this.SkipTutorial = (bool)value;
          break;
        case 10:
          this.EnableCrashlogGeneration = (bool)value;
          break;
        case 11:
          this.OverrideClientIdVersion = (string)value;
          break;
        case 12:
          this.OverrideDLCSlot = (string)value;
          break;
        case 13:
          this.OverrideSilo = (string)value;
          break;
        case 14:
          this.OverrideCredential = (string)value;
          break;
        case 15:
          this.OverridePassword = (string)value;
          break;
        case 16:
          this.ResetProfile = (bool)value;
          break;
        case 17:
          this.TutorialVersion = (string)value;
          break;
        case 18:
          this.MOBAGameServerIP = (string)value;
          break;
        case 19:
          this.MOBAClientMode = (string)value;
          break;
        case 20:
          this.IgnoreElo = (bool)value;
          break;
        case 21:
          this.IsDevBuild = (bool)value;
          break;
        case 22:
          this.StartTalrolinProfiler = (bool)value;
          break;
        case 23:
          this.ClientMode = (string)value;
          break;
        case 24:
          // This is the one string property without an initializer; setting null here restores its
          // starting state.
          this.RemoteIp = (string)value;
          break;
        case 25:
          this.CommandArguments = (string)value;
          break;
        case 26:
          // This needs exactly a boxed int, even though the editor control is a float slider.
          this.OverwriteAge = (int)value;
          break;
        case 27:
          this.SimulateChinaBuild = (bool)value;
          break;
        case 28:
          this.SimulateBigView = (bool)value;
          break;
        case 29:
          this.IsPTRU = (bool)value;
          break;
        case 30:
          this.PTRUCredToImport = (string)value;
          break;
        case 31:
          this.VersionPTRU = (int)value;
          break;
        default:
          // Any token outside 1 to 31, for example 0 or 32, throws FastAccessException carrying
          // that token, and no property is changed.
          throw new global::Ixtarex.Aspects.FastAccessException(token);
      }
    }
  }

  /// <summary>
  /// At level 0, returns one property by token. Bool, float and int properties come back boxed, for
  /// example token 7 as a boxed float and token 26 as a boxed int, so callers must unbox to those
  /// exact types.
  /// </summary>
  object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) {
    // As in SetFastValue, a nonzero level is handed on with one subtracted, and that result is
    // returned unchanged.
    if (level != 0)
      return this.__n7e112281d370f3d69a0cd4d1(token, level - 1);
    // The case numbers must stay in step with SetFastValue and the phk map; a mismatch would make
    // a get and a set for the same key reach different properties.
    switch (token) {
      case 1:
        return ClientIdVersion;
      case 2:
        return Silo;
      case 3:
        return Credential;
      case 4:
        return DeviceId;
      case 5:
        return FriendCode;
      case 6:
        return GWMatchupClanName;
      case 7:
        return ServerTransactionDelay;
      case 8:
        return LB_NoExpirationCheck;
      case 9:
        return SkipTutorial;
      case 10:
        return EnableCrashlogGeneration;
      case 11:
        return OverrideClientIdVersion;
      case 12:
        return OverrideDLCSlot;
      case 13:
        return OverrideSilo;
      case 14:
        return OverrideCredential;
      case 15:
        return OverridePassword;
      case 16:
        return ResetProfile;
      case 17:
        return TutorialVersion;
      case 18:
        return MOBAGameServerIP;
      case 19:
        return MOBAClientMode;
      case 20:
        return IgnoreElo;
      case 21:
        return IsDevBuild;
      case 22:
        return StartTalrolinProfiler;
      case 23:
        return ClientMode;
      case 24:
        // This can return null, since RemoteIp starts without a value.
        return RemoteIp;
      case 25:
        return CommandArguments;
      case 26:
        return OverwriteAge;
      case 27:
        return SimulateChinaBuild;
      case 28:
        return SimulateBigView;
      case 29:
        return IsPTRU;
      case 30:
        return PTRUCredToImport;
      case 31:
        return VersionPTRU;
      default:
        // An unknown token throws instead of returning null, so a null result always means a
        // string property held null.
        throw new global::Ixtarex.Aspects.FastAccessException(token);
    }
  }

  /// <summary>
  /// The Synchronized option locks on the type for the whole call, so the lazy map creation and the
  /// lookup run one thread at a time across all instances.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  protected static int phk(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) {
    // The map is built on the first call only. The capacity of 31 equals the number of entries, so
    // filling it needs no resize.
    if (GameDebugAppPreferenceComponent.__FastAccessMap == null)
      GameDebugAppPreferenceComponent.__FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(31)
      {
        {
          // Every key pairs the same assembly-and-type string with one property name; the values 1
          // to 31 are the tokens both switches use.
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "ClientIdVersion"),
          1
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "Silo"),
          2
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "Credential"),
          3
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "DeviceId"),
          4
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "FriendCode"),
          5
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "GWMatchupClanName"),
          6
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "ServerTransactionDelay"),
          7
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "LB_NoExpirationCheck"),
          8
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "SkipTutorial"),
          9
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "EnableCrashlogGeneration"),
          10
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "OverrideClientIdVersion"),
          11
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "OverrideDLCSlot"),
          12
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "OverrideSilo"),
          13
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "OverrideCredential"),
          14
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "OverridePassword"),
          15
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "ResetProfile"),
          16
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "TutorialVersion"),
          17
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "MOBAGameServerIP"),
          18
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "MOBAClientMode"),
          19
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "IgnoreElo"),
          20
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "IsDevBuild"),
          21
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "StartTalrolinProfiler"),
          22
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "ClientMode"),
          23
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "RemoteIp"),
          24
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "CommandArguments"),
          25
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "OverwriteAge"),
          26
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "SimulateChinaBuild"),
          27
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "SimulateBigView"),
          28
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "IsPTRU"),
          29
        },
        {
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "PTRUCredToImport"),
          30
        },
        {
          // The last entry, token 31, is the highest token any switch case here handles.
          new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameDebugAppPreferenceComponent", "VersionPTRU"),
          31
        }
      };
    // The result holds the token in its low bits and the level from bit 24 up; tokens 1 to 31 fit
    // in five bits, so the two parts never overlap.
    int num;
    // If a key names one of this class's properties, the level is packed in, so "Silo" at level 0
    // gives 2, and at level 1 gives 2 | (1 << 24) = 16777218. If the key is unknown, it is passed
    // on with level + 1 and that result is used as it comes back. A level of 128 or more shifts
    // into the sign bit and gives a negative result.
    if (!GameDebugAppPreferenceComponent.__FastAccessMap.TryGetValue(fastTokenKey, out num))
      num = GameDebugAppPreferenceComponent.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
    else
      num |= level << 24;
    // The caller receives one int; GetFastValue and SetFastValue take token and level as separate
    // arguments rather than this packed form.
    return num;
  }
}
}
