/*
 * A list control that removes leftover item displays after each redraw and joins the IFastAccess
 * token scheme without declaring any fast-access fields of its own. DisplayList runs the base
 * drawing first and then removes the surplus children. The fast-access members only route by
 * level: nonzero levels go to the base class, and level zero has no tokens, so it throws
 * FastAccessException.
 */
namespace UserInterface.Menus.HUD.Controls;

using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Assets;
using Ixtarex.Aspects;

public class HudHealthBarBuffList : ListBase, IFastAccess
{
    private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

    #region Overrides of ListBase

    public override void DisplayList()
    {
        base.DisplayList();
        //if item count is smaller than number of children, children must be removed from display
        //list to prevent problems, like flickering when swapping menus
        for (int idx = this.holder.NumChildren - 1; idx >= this.itemCount && idx >= 0; idx--)
        {
            // The loop walks from the last child down to index itemCount, so a removal never
            // shifts an index still to be visited; with 5 children and itemCount 3, children 4 and
            // then 3 are removed.
            this.holder.RemoveChildAt(idx);
        }
    }

    #endregion

    void IFastAccess.SetFastValue(int token, int level, object value)
    {
        if (level != 0)
        {
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
        }
        else
        {
            switch (token)
            {
                //no fast access field to set
                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    object IFastAccess.GetFastValue(int token, int level)
    {
        if (level != 0)
        {
            return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
        }
        else
        {
            switch (token)
            {
                //no fast access field to return
                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
    {
        if (__FastAccessMap == null)
        {
            __FastAccessMap = new global::System.Collections.Generic.Dictionary<
                                                                               Ixtarex.Aspects.FastTokenKey,    
                                                                               int>(0);
        }
        int ret;
        // The map is created empty, so every key misses and goes to ListBase.bag with level + 1; a
        // hit would carry the level in bits 24 and above.
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out ret)) {
            ret = UserInterface.Components.ListBase.bag(fastTokenKey, level+1);
        } 
        else
        {
            ret |= level << 24;
        }
        return ret;
    }
}
