/*
 * A debug room menu that shows the players of one MobaRoomVO in a list, with a versus icon and
 * Leave and Start buttons. The room passed on push is stored first. On a focus-in with stale data
 * the menu asks FakeMobaBridge for the player list under a Throbber transaction, and the reply
 * replaces the stored room and sets the list's item count, after which rows read players from that
 * room by index. Leave asks the bridge to leave the room and pops the menu when it answers, while
 * Start pushes MobaChampionSelection.
 */
namespace UserInterface.Menus.MOBA;

using UserInterface.Bridges.MOBA;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.Multiplayer.VO;
using System;
using Ixtarex.Aspects;

public class FakeMobaRoom : MenuBase, IFastAccess
{
    /// <summary>
    /// This is set from the push parameter and replaced by each non-null player-list reply; the row
    /// handler reads its Players.
    /// </summary>
    private MobaRoomVO _roomVo;
    private BitmapBase mc_vs;
    private SimpleButton btn_start;
    private SimpleButton btn_leave;
    private ScrollableListBase list_players;
    private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    public FakeMobaRoom()
    {
        this.Name = "menu_mobaRoom";
        this.TitleStrId = "Debug Moba Room";
        this.Mockup = "";
        this.ShowMinimizedChat = true;
    }

    protected override void Init()
    {
        base.Init();

        this.mc_vs = new BitmapBase(menuTeamSelection.icon_vs);
        this.mc_vs.Name = "mc_vs";
        this.mc_vs.Center();
        this.mc_vs.X = (float)1024;
        this.mc_vs.Y = (float)530;
        this.mc_vs.ScaleX = .5f;
        this.mc_vs.ScaleY = .5f;
        this.AddChild(this.mc_vs);

        this.list_players = new ScrollableListBase(ListStrategies.VERTICAL_NO_PAGING, typeof(FakeMobaPlayerItem), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 1024, 512), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 1024, 512), 1f, 2, 50, 200);
        this.list_players.Name = "list_players";
        this.list_players.X = 440f;
        this.list_players.Y = 384f;
        this.AddChild(this.list_players);


        this.btn_leave = new SimpleButton(commonButton.btn_large);
        this.btn_leave.Name = "btn_create";
        this.btn_leave.Label = "Leave";
        this.btn_leave.X = 1180f;
        this.btn_leave.Y = 1000f;
        this.AddChild(this.btn_leave);

        this.btn_start = new SimpleButton(commonButton.btn_large);
        this.btn_start.Name = "btn_start";
        this.btn_start.Label = "Start";
        this.btn_start.X = 1600f;
        this.btn_start.Y = 1000f;
        this.AddChild(this.btn_start);
    }

    protected override void OnPush(object sender, MenuEventArgs e)
    {
        base.OnPush(sender, e);
        // The `as` cast yields null when the parameter is missing or of another type, and _roomVo
        // then stays null until a player-list reply arrives.
        this._roomVo = e.Param as MobaRoomVO;
    }

    protected override void RegisterBaseListeners()
    {
        base.RegisterBaseListeners();

        this.list_players.ItemData += PlayersItemDataHandler;
        this.btn_leave.TouchEnd += LeaveTouchEndHandler;
        this.btn_start.TouchEnd += StartTouchEndHandler;
    }

    protected override void UnregisterBaseListeners()
    {
        base.UnregisterBaseListeners();

        this.list_players.ItemData -= PlayersItemDataHandler;

        this.btn_leave.TouchEnd -= LeaveTouchEndHandler;
        this.btn_start.TouchEnd -= StartTouchEndHandler;
    }

    protected override void OnFocusIn(object sender, EventArgs e)
    {
        base.OnFocusIn(sender, e);

        // The data is fetched only when it is stale, unlike the lobby, which refetches on every
        // focus-in.
        if (this.IsDataUpToDate == false)
        {
            Throbber throbber = this.Root.GetControl<Throbber>();
            throbber.TransactionBegin("FakeMobaFetchData");
            // The throbber was taken into a local first, so the callback can still end the
            // transaction when this.Root is null.
            this.Root.GetBridge<FakeMobaBridge>().GetPlayerListRequest(roomVo =>
            {
                // When the menu is off stage, the transaction is ended here and the flag is reset
                // so that the next focus-in fetches again; OnPlayerListHandler still runs but does
                // nothing in that case.
                if (this.Root == null || this.Stage == null)
                {
                    throbber.TransactionEnd("FakeMobaFetchData");
                    this.IsDataUpToDate = false;
                }
                OnPlayerListHandler(roomVo);
            });
            // The flag is raised as soon as the request is sent, and only the off-stage branch of
            // the callback lowers it again.
            this.IsDataUpToDate = true;
        }
    }

    #region Methods
    private void OnPlayerListHandler(MobaRoomVO roomVo)
    {
        // If the menu has left the stage, the reply is ignored here; the request's callback ends
        // the transaction and marks the data as stale.
        if (this.Root != null && this.Stage != null)
        {
            this.Root.GetControl<Throbber>().TransactionEnd("FakeMobaFetchData");
            // A null reply ends the transaction but keeps the previous room and row count.
            if (roomVo != null)
            {
                this._roomVo = roomVo;
                this.list_players.ItemCount = this._roomVo.Players.Count;
            }
        }
    }

    #endregion
    #region Handlers
    private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
    {
        FakeMobaPlayerItem item = e.DisplayItem as FakeMobaPlayerItem;
        // The index stays in range because ItemCount was set from this same _roomVo.Players, and
        // it holds only while _roomVo is unchanged.
        item.PlayerVo = this._roomVo.Players[(int)e.ItemIndex];
        item.RefreshData();
    }

    private void StartTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
    {
        // Champion selection is pushed with no parameter, so the room is not handed on.
        MenuStack.Push(typeof(MobaChampionSelection), null);
    }

    private void LeaveTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
    {
        // The menu pops only after the bridge calls back with OnRoomLeavedHandler.
        this.Root.GetBridge<FakeMobaBridge>().LeaveRoomRequest(OnRoomLeavedHandler);
    }

    private void OnRoomLeavedHandler()
    {
        MenuStack.Pop();
    }

    #endregion

    /// <summary>
    /// This uses the same level routing as the other menus, with tokens 1 to 5 numbered as in
    /// GetFastToken's map.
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
                #line 9 "FakeMobaRoom.cs"
                case 1:
                #line hidden
                this._roomVo = ((global::UserInterface.Bridges.Multiplayer.VO.MobaRoomVO)value);
                break;

                #line 10 "FakeMobaRoom.cs"
                case 2:
                #line hidden
                this.mc_vs = ((global::UserInterface.Components.BitmapBase)value);
                break;

                #line 12 "FakeMobaRoom.cs"
                case 3:
                #line hidden
                this.btn_start = ((global::UserInterface.Controls.CommonButtons.SimpleButton)value);
                break;

                #line 13 "FakeMobaRoom.cs"
                case 4:
                #line hidden
                this.btn_leave = ((global::UserInterface.Controls.CommonButtons.SimpleButton)value);
                break;

                #line 15 "FakeMobaRoom.cs"
                case 5:
                #line hidden
                this.list_players = ((global::UserInterface.Components.ScrollableListBase)value);
                break;

                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    /// <summary>
    /// This returns the field for the same token numbers that SetFastValue assigns, and an unknown
    /// token throws.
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
                return this._roomVo;

                case 2:
                #line hidden
                return this.mc_vs;

                case 3:
                #line hidden
                return this.btn_start;

                case 4:
                #line hidden
                return this.btn_leave;

                case 5:
                #line hidden
                return this.list_players;

                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    /// <summary>
    /// The five-entry map is built lazily. btn_leave found at level 0 returns 4 unchanged, at level
    /// 1 it returns 16777220, and a key not in the map goes to MenuBase.bad with level + 1.
    /// </summary>
    protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
    {
        if (__FastAccessMap == null)
        {
            __FastAccessMap = new global::System.Collections.Generic.Dictionary<
                                                                               Ixtarex.Aspects.FastTokenKey,    
                                                                               int>(5);
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaRoom", "_roomVo")] = 1; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaRoom", "mc_vs")] = 2; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaRoom", "btn_start")] = 3; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaRoom", "btn_leave")] = 4; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaRoom", "list_players")] = 5; 
        }
        int ret;
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out ret)) {
            ret = UserInterface.Components.MenuBase.bad(fastTokenKey, level+1);
        } 
        else
        {
            ret |= level << 24;
        }
        return ret;
    }
}
