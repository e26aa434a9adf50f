/*
 * One row of the room's player list: a 200 by 150 background with the player id and the name
 * stacked as text on top. FakeMobaRoom's row handler assigns PlayerVo and then calls RefreshData,
 * which writes the two strings into the text fields. That order matters because RefreshData reads
 * PlayerVo without a null check. The IFastAccess members expose the four instance fields by token
 * and route other levels to Sprite.
 */
namespace UserInterface.Menus.MOBA;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using Ixtarex.Aspects;

public class FakeMobaPlayerItem : Ixtarex.Engine.UI.Flash.Display.Sprite, IFastAccess
{
    public PlayerVO PlayerVo;
    private Ixtarex.Engine.UI.Flash.Display.Sprite mc_background;
    private TextBase tf_playerId;
    private TextBase tf_playerName;
    private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    public FakeMobaPlayerItem()
    {
            // The background is added first, so it sits beneath the two text fields added after
            // it.
            this.mc_background = Draw.DrawRectangle(200f, 150f, 0, null);
            this.mc_background.Name = "mc_background";
            this.AddChild(this.mc_background);

            this.tf_playerId = new TextBase();
            this.tf_playerId.Name = "tf_playerId";
            this.tf_playerId.TextColor = 0xEAECF6;
            // The width matches the 200-wide background, and the name line sits 40 below the id
            // line, both inside the 150 height.
            this.tf_playerId.Width = 200f;
            this.tf_playerId.Y = 40f;
            this.AddChild(this.tf_playerId);

            this.tf_playerName = new TextBase();
            this.tf_playerName.Name = "tf_playerName";
            this.tf_playerName.TextColor = 0xEAECF6;
            this.tf_playerName.Width = 200f;
            this.tf_playerName.Y = 80f;
            this.AddChild(this.tf_playerName);
    }

    public void RefreshData()
    {
        // With PlayerVo unset this throws NullReferenceException, so the field must be assigned
        // before each call.
        this.tf_playerName.Text = this.PlayerVo.PlayerName;
        this.tf_playerId.Text = this.PlayerVo.FedId;
    }

    /// <summary>
    /// Tokens 1 to 4 follow the entries in GetFastToken's map. Level zero assigns with a cast, and
    /// other levels go to the Sprite base with the level reduced by one.
    /// </summary>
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
                #line 14 "FakeMobaPlayerItem.cs"
                case 1:
                #line hidden
                this.PlayerVo = ((global::UserInterface.Bridges.PlayerProfile.VO.PlayerVO)value);
                break;

                #line 15 "FakeMobaPlayerItem.cs"
                case 2:
                #line hidden
                this.mc_background = ((global::Ixtarex.Engine.UI.Flash.Display.Sprite)value);
                break;

                #line 16 "FakeMobaPlayerItem.cs"
                case 3:
                #line hidden
                this.tf_playerId = ((global::UserInterface.Components.TextBase)value);
                break;

                #line 17 "FakeMobaPlayerItem.cs"
                case 4:
                #line hidden
                this.tf_playerName = ((global::UserInterface.Components.TextBase)value);
                break;

                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    /// <summary>
    /// This returns the field for the same token numbers that SetFastValue assigns.
    /// </summary>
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
                case 1:
                #line hidden
                return this.PlayerVo;

                case 2:
                #line hidden
                return this.mc_background;

                case 3:
                #line hidden
                return this.tf_playerId;

                case 4:
                #line hidden
                return this.tf_playerName;

                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    /// <summary>
    /// The four-entry map is built lazily. A hit ORs in level &lt;&lt; 24, so tf_playerName at
    /// level 1 yields 4 | 16777216 = 16777220, and a miss goes to
    /// Sprite.__ne3d4c169e652bd281002979e with level + 1.
    /// </summary>
    protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
    {
        if (__FastAccessMap == null)
        {
            __FastAccessMap = new global::System.Collections.Generic.Dictionary<
                                                                               Ixtarex.Aspects.FastTokenKey,    
                                                                               int>(4);
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaPlayerItem", "PlayerVo")] = 1; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaPlayerItem", "mc_background")] = 2; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaPlayerItem", "tf_playerId")] = 3; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaPlayerItem", "tf_playerName")] = 4; 
        }
        int ret;
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out ret)) {
            ret = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level+1);
        } 
        else
        {
            ret |= level << 24;
        }
        return ret;
    }
}
