/*
 * Gives integer-token read and write access to nine members of LoadingHintsTests, so other code
 * can get or set a field by number. cvd builds a static map on first call from a key
 * (assembly-qualified type name plus member name) to a local token from 1 to 9. Keys not in the
 * map go to MenuBase.dsl with level+1, and keys that are found get the level packed into bits 24
 * and above. SetFastValue and GetFastValue handle level 0 here and pass any other level to
 * base-class members with level-1.
 */
using Ixtarex.Aspects;

namespace UserInterface.Menus.Debug
{
  public partial class LoadingHintsTests : IFastAccess
  {
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      // A nonzero level is handed to a base-class member with one level removed.
      if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value); return; }
      switch (token)
      {
        case 1: _loadingHintsBridge = (UserInterface.Bridges.Lore.LoadingHintsBridge)value; break;
        // Writes the backing field directly, so no redraw happens. Unboxing needs a boxed int: any
        // other type throws InvalidCastException and null throws NullReferenceException.
        case 2: _currentHint = (int)value; break;
        case 3: btn_back = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
        case 4: tf_hintId = (UserInterface.Components.TextBase)value; break;
        case 5: btn_previous = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
        case 6: btn_next = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
        case 7: mc_loadingHint = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
        // Stores the count without clamping or redrawing.
        case 8: LoadingHintCount = (int)value; break;
        // Goes through the CurrentHint setter, which calls RefreshDisplay, so unlike token 2 this
        // clamps the index and redraws.
        case 9: CurrentHint = (int)value; break;
        // Tokens outside 1 to 9 throw FastAccessException.
        default: throw new FastAccessException(token);
      }
    }

    object IFastAccess.GetFastValue(int token, int level)
    {
      if (level != 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level-1); }
      switch (token)
      {
        case 1: return _loadingHintsBridge;
        // Token 2 and token 9 return the same value, one from the field and one through the
        // property.
        case 2: return _currentHint;
        case 3: return btn_back;
        case 4: return tf_hintId;
        case 5: return btn_previous;
        case 6: return btn_next;
        case 7: return mc_loadingHint;
        case 8: return LoadingHintCount;
        case 9: return CurrentHint;
        default: throw new FastAccessException(token);
      }
    }


    /// <summary>
    /// Stays null until the first cvd call and is then shared by every instance.
    /// </summary>
    private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Synchronized on a static method lets only one thread run it at a time, so the map is built
    /// once.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    protected static int cvd(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
    {
      if (__FastAccessMap == null)
      {
        __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(9)
        {
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"_loadingHintsBridge")] = 1,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"_currentHint")] = 2,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"btn_back")] = 3,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"tf_hintId")] = 4,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"btn_previous")] = 5,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"btn_next")] = 6,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"mc_loadingHint")] = 7,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"LoadingHintCount")] = 8,
          [new FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.Debug.LoadingHintsTests", @"CurrentHint")] = 9,
        };
      }
      int localToken;
      if(!__FastAccessMap.TryGetValue(fastTokenKey, out localToken))
      {
        // A key this class does not declare is passed up to the parent resolver with one more
        // level.
        localToken = UserInterface.Components.MenuBase.dsl(fastTokenKey, level+1);
      }
      else
      {
        // For example, CurrentHint (9) at level 2 becomes 9 | 2<<24 = 33554441.
        localToken |= level << 24;
      }
      return localToken;
    }

  }
}
