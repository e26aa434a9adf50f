using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Config;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;
namespace UserInterface.Menus.PowerUp.Controls { internal class UpgradeGearItem : GearFullInfoItem{public bool HasNews{get{return mc_newsIcon.Visible;}set{mc_newsIcon.Visible=value;if(value){mc_newsIcon.PlayAnimation();}}}public UpgradeGearItem(){if(mc_newsIcon!=null&&mc_newsIcon.Parent!=null){mc_newsIcon.Parent.RemoveChild(mc_newsIcon);}mc_newsIcon=new NewsIcon(NewsIconType.Upgrade);mc_newsIcon.Name="mc_news";mc_newsIcon.X=150f;mc_newsIcon.Y=5f;mc_newsIcon.Visible=false;mc_newsIcon.MouseChildren=false;mc_newsIcon.MouseEnabled=false;Content.AddChild(mc_newsIcon);}protected override void Init(){base.Init();base.TouchHold+=TouchHoldHandler;}protected override void Destroy(){base.TouchHold-=TouchHoldHandler;base.Destroy();}private void TouchHoldHandler(object sender, TouchEventArgs touchEvent){RootManager rootManager=(RootManager)base.Stage.GetChildByName(Global.RootName);if(rootManager==null){return;}rootManager.MenuStack.Push(typeof(ShopGearDetailPopUp), GearVO);}}
}
