/*
 * A debug menu that stages three champions side by side over a see-through background so their
 * size and position can be checked. Init takes the animation bridge from Root and Destroy drops
 * it, so focus handling works only between those two calls. On each focus it switches the bridge
 * to the inventory room, spawns the same base effect at slots 0, 1 and 2, and puts one fixed
 * character on each slot.
 */
using System;
using UserInterface.Components;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using UserInterface.Bridges.Animation;
using UserInterface.Controls.Background;

namespace UserInterface.Menus.Debug
{
    public class ChampionSizePositionTest : MenuBase, IFastAccess
    {
        private AnimationBridge _animationBridge;

        public ChampionSizePositionTest()
        {
            Name = "menu_championSizePositionTest";
            TitleStrId = "Champion Position Test";
            BackgroundType = BackgroundType.SeeThrough;
        }

        protected override void Init()
        {
            base.Init();

            _animationBridge = Root.GetBridge<AnimationBridge>();
        }
        protected override void Destroy()
        {
            base.Destroy();

            _animationBridge = null;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            _animationBridge.SetCurrentRoom(RoomTypes.Inventory, true);
            _animationBridge.Room.BackgroundType = MainMenuRoomComponent.RoomBackgroundType.Seethrough;

            _animationBridge.Room.ChangeBackgroundScene("default");
            // The effect spawns are started without being awaited, so the characters below are
            // placed without waiting for them.
            _animationBridge.SpawnVFXAt(0, "3d/Menus/Inventory/inventory_base.bdae").FireAndForgetTask();
            _animationBridge.SpawnVFXAt(1, "3d/Menus/Inventory/inventory_base.bdae").FireAndForgetTask();
            _animationBridge.SpawnVFXAt(2, "3d/Menus/Inventory/inventory_base.bdae").FireAndForgetTask();

            _animationBridge.SpawnCharacterAt("archangel_fire", 0);
            _animationBridge.SpawnCharacterAt("rollerderby_water", 1);
            _animationBridge.SpawnCharacterAt("dryad_nature", 2);
        }
    }
}
