/*
 * Gives integer-token read and write access to six members of GearPresets, so other code can get
 * or set a field by number instead of by name. cve builds a static map on first call from a key
 * (assembly-qualified type name plus member name) to a local token from 1 to 6. Keys not in the
 * map go to PopUpMenu.dsr with level+1, and keys that are found get the level packed into bits 24
 * and above. SetFastValue and GetFastValue take a token and a level and handle level 0 here.
 */
using Ixtarex.Aspects;
using System; 

namespace UserInterface.Menus.Debug
{
  public partial class GearPresets : IFastAccess
  {
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      // A nonzero level is handed to a base-class member with level-1, so only level 0 is resolved
      // by the switch below.
      if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value); return; }
      // Token numbers here must match the numbers assigned in the cve map.
      switch (token)
      {
        // Each cast throws InvalidCastException if the value has another type, while null is
        // stored as is.
        case 1: CheatComponent = (Game.DebugGearCheatComponent)value; break;
        case 2: list_gearSets = (UserInterface.Components.ScrollableListBase)value; break;
        case 3: btn_confirm = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
        case 4: btn_cancel = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
        case 5: mc_background = (UserInterface.Components.NineSliceBase)value; break;
        case 6: GearSets = (System.Collections.Generic.List<System.String>)value; break;
        // Tokens outside 1 to 6 throw FastAccessException.
        default: throw new FastAccessException(token);
      }
    }

    object IFastAccess.GetFastValue(int token, int level)
    {
      if (level != 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level-1); }
      switch (token)
      {
        case 1: return CheatComponent;
        case 2: return list_gearSets;
        case 3: return btn_confirm;
        case 4: return btn_cancel;
        case 5: return mc_background;
        case 6: return GearSets;
        default: throw new FastAccessException(token);
      }
    }


    /// <summary>
    /// Stays null until the first cve call and is then shared by every instance.
    /// </summary>
    private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Synchronized on a static method lets only one thread run it at a time, so the map is built
    /// once.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    protected static int cve(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
    {
      if (__FastAccessMap == null)
      {
        __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(6)
        {
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.GearPresets", @"CheatComponent")] = 1,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.GearPresets", @"list_gearSets")] = 2,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.GearPresets", @"btn_confirm")] = 3,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.GearPresets", @"btn_cancel")] = 4,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.GearPresets", @"mc_background")] = 5,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.GearPresets", @"GearSets")] = 6,
        };
      }
      int localToken;
      // A key this class does not declare is passed up to the parent resolver with one more level.
      if(!__FastAccessMap.TryGetValue(fastTokenKey, out localToken))
      {
        localToken = UserInterface.Components.PopUpMenu.dsr(fastTokenKey, level+1);
      }
      else
      {
        // For example, btn_confirm (3) at level 1 becomes 3 | 1<<24 = 16777219, and at level 0 it
        // stays 3.
        localToken |= level << 24;
      }
      return localToken;
    }

  }
}
