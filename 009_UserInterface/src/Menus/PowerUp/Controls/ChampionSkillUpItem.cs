using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
namespace UserInterface.Menus.PowerUp.Controls { internal class ChampionSkillUpItem : Sprite{private Sprite mc_content;private TextBase tf_skillName;private Sprite mc_amountHolder;private TextBase tf_amount;private ChampionInventorySkillItem mc_skillItem;private BitmapBase mc_ring;public ChampionSkillUpItem(SkillVO originalVo, SkillVO leveledUpVo){mc_content=new Sprite();mc_content.Name="mc_content";AddChild(mc_content);tf_skillName=new TextBase();tf_skillName.Name="tf_skillName";tf_skillName.Width=300f;tf_skillName.X=-50f;tf_skillName.Y=210f;tf_skillName.FontName="Roboto-Bold";tf_skillName.FontSize=30;tf_skillName.TextColor=15396086u;tf_skillName.UseDefaultShadow=false;tf_skillName.IsUpperCase=true;mc_content.AddChild(tf_skillName);mc_amountHolder=new Sprite();mc_amountHolder.Name="mc_amountHolder";mc_amountHolder.X=235f;mc_amountHolder.Y=100f;mc_content.AddChild(mc_amountHolder);tf_amount=new TextBase();tf_amount.Name="tf_amount";tf_amount.Width=150f;tf_amount.X=-40f;tf_amount.Y=-20f;tf_amount.FontName="BebasNeue";tf_amount.FontSize=100;tf_amount.TextColor=15396086u;tf_amount.UseDefaultShadow=false;tf_amount.Align=TextFormatAlign.Left;tf_amount.IsUpperCase=true;tf_amount.Text="+1";if(originalVo!=null){tf_amount.Text=string.Format("+{0}",leveledUpVo.Level-originalVo.Level);}mc_amountHolder.Alpha=0f;mc_amountHolder.AddChild(tf_amount);mc_skillItem=new ChampionInventorySkillItem();mc_skillItem.Name="mc_skillItem";mc_skillItem.SkillVO=leveledUpVo;mc_ring=new BitmapBase(UserInterface.Assets.menuMain.fx_circle_falloff);mc_ring.Name="mc_ring";mc_ring.Center();Colorize.Tint(mc_ring,16646007u,100);mc_ring.ScaleX=0.1f;mc_ring.ScaleY=0.1f;mc_ring.X=mc_skillItem.Width*0.5f;mc_ring.Y=mc_skillItem.Height*0.5f;mc_content.AddChild(mc_ring);mc_content.AddChild(mc_skillItem);tf_skillName.StringID=leveledUpVo.LocId;}public void PlayAnimation(SoundBridge soundBridge){mc_amountHolder.ScaleX=5f;mc_amountHolder.ScaleY=5f;TweenDelegate del=delegate(ITween tween,object param){soundBridge.PlaySFX("sfx_ui_skill_level_increased");};TweenMax.To(mc_amountHolder,200,new{delay=400,alpha=1f,scaleX=1f,scaleY=1f,ease=new EaseDelegate(Back.EaseOut),onComplete=del});TweenMax.To(mc_ring,450,new{delay=500,alpha=0f,scaleX=5f,scaleY=5f});}}
}
