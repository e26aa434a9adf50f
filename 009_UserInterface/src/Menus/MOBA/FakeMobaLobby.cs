/*
 * A debug lobby menu that lists rooms from FakeMobaBridge and lets the player create or join one.
 * Each focus-in asks the bridge for the room list; the reply sets the list's item count, and the
 * row handler then reads the bridge's Rooms by index. Selecting a row stores its room id, which
 * Join resolves back to a room at tap time. Create and Join wrap their bridge requests in a named
 * Throbber transaction that the reply handler ends before pushing FakeMobaRoom with the returned
 * room, and popping the lobby calls the bridge's Quit.
 */
namespace UserInterface.Menus.MOBA;

using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.Multiplayer.VO;
using System;
using Ixtarex.Aspects;

public class FakeMobaLobby : MenuBase, IFastAccess
{
    private FakeMobaBridge _mobaBridge;
    /// <summary>
    /// The room id of the last selected row, kept as an id so it can be matched against whatever
    /// room list the bridge holds when Join is tapped.
    /// </summary>
    private string _selectedRoomId;
    private ScrollableListBase list_rooms;
    private Ixtarex.Engine.UI.Flash.Display.Sprite mc_roomsHolder;
    private SimpleButton btn_create;
    private SimpleButton btn_join;
    private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    public FakeMobaLobby()
    {
        this.Name = "menu_mobaLobby";
        this.TitleStrId = "Debug Moba Lobby";
        this.Mockup = "";
        this.ShowMinimizedChat = true;
    }

    protected override void Init()
    {
        base.Init();

        // Every handler and RefreshData go through this one bridge reference.
        this._mobaBridge = this.Root.GetBridge<FakeMobaBridge>();

        this.list_rooms = new ScrollableListBase(ListStrategies.VERTICAL_NO_PAGING, typeof(FakeMobaRoomItem), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 2048, 700), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 2048, 700), 1f, 5, 30, 30);
        this.list_rooms.Name = "list_rooms";
        this.list_rooms.X = 128f;
        this.list_rooms.Y = 200f;
        this.AddChild(this.list_rooms);

        this.btn_create = new SimpleButton(commonButton.btn_large);
        this.btn_create.Name = "btn_create";
        this.btn_create.Label = "Create";
        this.btn_create.X = 1180f;
        this.btn_create.Y = 1000f;
        this.AddChild(this.btn_create);

        this.btn_join = new SimpleButton(commonButton.btn_large);
        this.btn_join.Name = "btn_join";
        this.btn_join.Label = "Join";
        this.btn_join.X = 1600f;
        this.btn_join.Y = 1000f;
        this.AddChild(this.btn_join);
    }

    protected override void RegisterBaseListeners()
    {
        base.RegisterBaseListeners();

        // Each subscription here has a matching removal in UnregisterBaseListeners; keep the two
        // lists in step so that no handler stays attached after unregistering.
        this.list_rooms.ItemData += RoomsItemDataHandler;
        this.list_rooms.ItemSelect += RoomsItemSelectHandler;
        this.list_rooms.ItemDeselect += RoomsItemDeselectHandler;

        this.btn_create.TouchEnd += CreateTouchEndHandler;
        this.btn_join.TouchEnd += JoinTouchEndHandler;

    }

    protected override void UnregisterBaseListeners()
    {
        base.UnregisterBaseListeners();

        this.list_rooms.ItemData -= RoomsItemDataHandler;
        this.list_rooms.ItemSelect -= RoomsItemSelectHandler;
        this.list_rooms.ItemDeselect -= RoomsItemDeselectHandler;

        this.btn_create.TouchEnd -= CreateTouchEndHandler;
        this.btn_join.TouchEnd -= JoinTouchEndHandler;
    }

    protected override void OnFocusIn(object sender, EventArgs e)
    {
        base.OnFocusIn(sender, e);
        // The room list is refetched on every focus-in, not only when IsDataUpToDate is false; the
        // flag is just raised afterwards.
        this.RefreshData();

        if (this.IsDataUpToDate == false)
        {
            this.IsDataUpToDate = true;
        }
    }

    protected override void OnPop(object sender, EventArgs e)
    {
        base.OnPop(sender, e);
        // The bridge's Quit runs after the base pop handling has finished.
        this._mobaBridge.Quit();
    }

    private void OnTick(ITween tween, object param)
    {
        this.RefreshData();
    }

    #region Methods
    private void OnGetRoomListHandler()
    {
        // A reply that arrives after the menu has left the stage or lost its root does not touch
        // the list.
        if (this.Stage != null && this.Root != null)
        {
            // The row handler indexes the same Rooms collection, so the count has to come from it;
            // with 3 rooms, rows 0 to 2 read Rooms[0] to Rooms[2].
            this.list_rooms.ItemCount = this._mobaBridge.Rooms.Count;
        }
    }
    #endregion
    #region Handlers
    private void RoomsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
        FakeMobaRoomItem item = e.DisplayItem as FakeMobaRoomItem;
        // ItemIndex is cast to int and used directly, so it stays in range only while Rooms has
        // not shrunk since ItemCount was set.
        item.RoomVo = this._mobaBridge.Rooms[(int)e.ItemIndex];
        // Restores the selection mark on the row whose room matches the stored id, so the
        // highlight follows the room rather than the row position.
        if (this._selectedRoomId == item.RoomVo.RoomId)
        {
            item.IsSelected = true;
        }
        item.RefreshData();
    }

    private void RoomsItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
        FakeMobaRoomItem item = e.DisplayItem as FakeMobaRoomItem;
        this._selectedRoomId = item.RoomVo.RoomId;
        item.IsSelected = true;
    }

    private void RoomsItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
        FakeMobaRoomItem item = e.DisplayItem as FakeMobaRoomItem;
        // Only the row's mark is cleared; _selectedRoomId keeps its value, so Join still targets
        // the last selected room.
        item.IsSelected = false;
    }

    private void JoinTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
    {
        // The selected room is looked up by its stored id; when no room in the current list has
        // that id, the tap does nothing.
        int roomIndex = -1;
        for (int i = 0; i < this._mobaBridge.Rooms.Count; i++)
        {
            if (this._mobaBridge.Rooms[i].RoomId == this._selectedRoomId)
            {
                roomIndex = i;
                break;
            }
        }

        if (roomIndex >= 0)
        {
            var roomVo = this._mobaBridge.Rooms[roomIndex];
            // Capacity is checked against the player count in the last fetched room list; a full
            // room shows an alert and sends no request.
            if (roomVo.Players.Count >= roomVo.Capacity)
            {
                this.Root.GetControl<GenericAlert>().Alert("Full", "Warning", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                return;
            }
            // This transaction is ended in OnRoomJoinedHandler under the same name, so the two
            // strings must match.
            this.Root.GetControl<Throbber>().TransactionBegin("FakeMobbaJoinRoom");
            this._mobaBridge.JoinRoomRequest(roomVo.RoomId, OnRoomJoinedHandler);
        }

    }

    private void OnRoomJoinedHandler(MobaRoomVO roomVo)
    {
        this.Root.GetControl<Throbber>().TransactionEnd("FakeMobbaJoinRoom");
        // On a null reply the throbber is still ended and the lobby stays in place.
        if (roomVo != null)
        {
            MenuStack.Push(typeof(FakeMobaRoom), roomVo);
        }
    }
    private void CreateTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
    {
        this.Root.GetControl<Throbber>().TransactionBegin("FakeMobbaCreateRoom");
        this._mobaBridge.CreateRoomRequest(OnRoomCreatedHandler);
    }

    private void OnRoomCreatedHandler(MobaRoomVO roomVo)
    {
        // This follows the join flow: the same transaction name ends here, and a non-null room
        // becomes the push parameter that FakeMobaRoom.OnPush reads as its MobaRoomVO.
        this.Root.GetControl<Throbber>().TransactionEnd("FakeMobbaCreateRoom");
        if (roomVo != null)
        {
            MenuStack.Push(typeof(FakeMobaRoom), roomVo);
        }
    }
    #endregion

    #region Misc
    private void RefreshData()
    {
        // Only the request is sent here; the list changes later, in OnGetRoomListHandler. OnTick
        // also calls this method.
        this._mobaBridge.GetRoomListRequest(OnGetRoomListHandler);
    }
    #endregion

    /// <summary>
    /// Level counts how many classes up the hierarchy the token belongs to. Nonzero levels go to
    /// the base with one less, and level zero maps tokens 1 to 6 onto this class's fields, casting
    /// the value to each field's type; an unknown token throws FastAccessException.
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
                #line 7 "FakeMobaLobby.cs"
                case 1:
                #line hidden
                this._mobaBridge = ((global::UserInterface.Bridges.MOBA.FakeMobaBridge)value);
                break;

                #line 8 "FakeMobaLobby.cs"
                case 2:
                #line hidden
                this._selectedRoomId = ((global::System.String)value);
                break;

                #line 10 "FakeMobaLobby.cs"
                case 3:
                #line hidden
                this.list_rooms = ((global::UserInterface.Components.ScrollableListBase)value);
                break;

                #line 11 "FakeMobaLobby.cs"
                case 4:
                #line hidden
                this.mc_roomsHolder = ((global::Ixtarex.Engine.UI.Flash.Display.Sprite)value);
                break;

                #line 12 "FakeMobaLobby.cs"
                case 5:
                #line hidden
                this.btn_create = ((global::UserInterface.Controls.CommonButtons.SimpleButton)value);
                break;

                #line 13 "FakeMobaLobby.cs"
                case 6:
                #line hidden
                this.btn_join = ((global::UserInterface.Controls.CommonButtons.SimpleButton)value);
                break;

                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    /// <summary>
    /// This mirrors SetFastValue, with the same level routing and token numbers, but it returns the
    /// field instead of assigning it.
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
                return this._mobaBridge;

                case 2:
                #line hidden
                return this._selectedRoomId;

                case 3:
                #line hidden
                return this.list_rooms;

                case 4:
                #line hidden
                return this.mc_roomsHolder;

                case 5:
                #line hidden
                return this.btn_create;

                case 6:
                #line hidden
                return this.btn_join;

                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }

    /// <summary>
    /// The name-to-token map is built on the first call, numbered as SetFastValue and GetFastValue
    /// switch on. A found token gets the level shifted into bits 24 and up, so list_rooms at level
    /// 2 gives 3 | (2 &lt;&lt; 24) = 33554435. A key that is not found goes to MenuBase.bad with
    /// level + 1.
    /// </summary>
    protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
    {
        if (__FastAccessMap == null)
        {
            __FastAccessMap = new global::System.Collections.Generic.Dictionary<
                                                                               Ixtarex.Aspects.FastTokenKey,    
                                                                               int>(6);
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaLobby", "_mobaBridge")] = 1; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaLobby", "_selectedRoomId")] = 2; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaLobby", "list_rooms")] = 3; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaLobby", "mc_roomsHolder")] = 4; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaLobby", "btn_create")] = 5; 
            __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.FakeMobaLobby", "btn_join")] = 6; 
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
