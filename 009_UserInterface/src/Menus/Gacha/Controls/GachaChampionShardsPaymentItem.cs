/*
 * Builds a slanted gacha tile for a summon paid in champion shards, and shows whether the player
 * can afford it. The constructor lays out the background, portrait, joker shard icon, amount text,
 * summon button and red dot. Assigning GachaVO runs RefreshData, which loads the hero portrait
 * asynchronously and recomputes the text, colours, icon visibility, red dot and button state.
 * JokerShardNeeded, JokerShardAmount and MaxUseableJokerShards are only read during that refresh,
 * so set them before GachaVO. A summon press raises the static OnChampionShardsSummon event, or
 * shows an alert once matchmaking has reached queue start.
 */
namespace UserInterface.Menus.Gacha.Controls {
	using Game;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Geom;
	using System;
	using System.Linq;
	using UserInterface.Assets;
	using UserInterface.Bridges.Gacha.VO;
	using UserInterface.Bridges.Multiplayer;
	using UserInterface.Components;
	using UserInterface.Components.Interfaces;
	using UserInterface.Config;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.CommonMisc;
	using UserInterface.Controls.GenericAlert;
	using UserInterface.Managers;
	using UserInterface.Utilities;

	public class GachaChampionShardsPaymentItem : Sprite, IHasRedDot {
		private Rectangle _bounds;
		private GachaVO _gachaVO;

		private NewsIcon mc_newsIcon;
		private Sprite mc_background;
		private Sprite mc_portrait;
		private BitmapBase mc_labelBg;
		private BitmapBase mc_portraitFrame;
		private AssetBase mc_sagaBorder;
		private ImageLoaderBase mc_portraitLoader;
		private Sprite mc_portraitCanvas;
		private TextBase tf_amount;
		private SimpleButton btn_summon;
		private BitmapBase mc_JokerShardIcon;

		public delegate void GachaChampionShardsSummonDelegate(GachaChampionShardsPaymentItem item);

		/// <summary>
		/// Static, so one subscription hears every tile; the handler receives the tile that was
		/// pressed.
		/// </summary>
		internal static event GachaChampionShardsSummonDelegate OnChampionShardsSummon;

		/// <summary>
		/// Every assignment refreshes the tile, even when the same object is assigned again.
		/// </summary>
		public GachaVO GachaVO { get { return _gachaVO; } set { _gachaVO = value; this.RefreshData(); } }
		public NewsIcon AssetRedDot { get { return mc_newsIcon; } set { mc_newsIcon = value; } }
		public int JokerShardNeeded { get; set; }
		public int JokerShardAmount { get; set; }
		public int MaxUseableJokerShards { get; internal set; }
		public bool ShowRedDot {
			get { return mc_newsIcon.Visible; }
			// The animation follows visibility: it plays when the dot is shown and is released
			// when it is hidden.
			set {
				mc_newsIcon.Visible = value;
				if (mc_newsIcon.Visible) {
					mc_newsIcon.PlayAnimation();
				} else {
					mc_newsIcon.ReleaseAnimation();
				}
			}
		}

		public GachaChampionShardsPaymentItem() {
			this.mc_background = Utilities.Draw.DrawRectangleWithOutline(0, 0, 220, 220, 0x11000000, 0x22ffffff);
			this.mc_background.Name = "mc_background";
			this.mc_background.MouseChildren = false;
			this.mc_background.MouseEnabled = false;
			// tan(-4.5°) is about -0.079, giving a shear of roughly 17 px across the 220 px width.
			// The mask below gets the same value so the two shapes line up.
			float skewY = (float)Math.Tan(-4.5f * Math.PI / 180.0f);
			var m = this.mc_background.Matrix;
			m.M12 = skewY;
			this.mc_background.Matrix = m;
			this.AddChild(this.mc_background);
			// Slightly smaller than the background and offset by 2 px. It becomes the label band's
			// mask further down.
			var mask = Utilities.Draw.DrawRectangleWithOutline(0, 0, 213, 220, 0xffffffff, 0xffffffff, 1.0f);
			mask.Name = "mc_mask";
			mask.X = 2;
			mask.Y = 2;
			m = mask.Matrix;
			m.M12 = skewY;
			mask.Matrix = m;
			this.AddChild(mask);


			this.mc_portrait = new Sprite();
			this.mc_portrait.Name = "mc_portrait";
			this.mc_portrait.MouseChildren = false;
			this.mc_portrait.MouseEnabled = false;
			this.AddChild(this.mc_portrait);
			this.mc_portraitLoader = new ImageLoaderBase(160, 160);
			this.mc_portraitLoader.Name = "mc_portraitLoader";
			this.mc_portraitCanvas = new Sprite();
			this.mc_portraitCanvas.Name = "mc_portraitCanvas";
			this.mc_portraitCanvas.MouseChildren = false;
			this.mc_portraitCanvas.MouseEnabled = false;
			// Empty until RefreshData draws the clipped portrait into it.
			this.mc_portraitCanvas.X = 20;
			this.mc_portraitCanvas.Y = 18;
			this.mc_portrait.AddChild(this.mc_portraitCanvas);

			this.mc_portraitFrame = new BitmapBase(uiHeroPortrait.portrait_shard_bg);
			this.mc_portraitFrame.Name = "mc_portraitFrame";
			this.mc_portraitFrame.MouseChildren = false;
			this.mc_portraitFrame.MouseEnabled = false;
			this.mc_portraitFrame.ScaleX = 0.7f;
			this.mc_portraitFrame.ScaleY = 0.7f;
			this.mc_portraitFrame.X = 22;
			this.mc_portraitFrame.Y = 14;
			this.mc_portrait.AddChild(this.mc_portraitFrame);
			
			//joker shard
			this.mc_JokerShardIcon = new BitmapBase(_loaded.JokerShard);
			this.mc_JokerShardIcon.Name = "mc_JokerShardIcon";
			this.mc_JokerShardIcon.MouseChildren = false;
			this.mc_JokerShardIcon.MouseEnabled = false;
			this.mc_JokerShardIcon.ScaleX = 0.3f;
			this.mc_JokerShardIcon.ScaleY = 0.3f;
			this.mc_JokerShardIcon.X = 115;
			this.mc_JokerShardIcon.Y = 0;
			this.AddChild(this.mc_JokerShardIcon);
			
			this.mc_sagaBorder = new AssetBase(uiHeroPortrait.portrait_shard_saga_bg);
			this.mc_sagaBorder.Name = "mc_sagaBorder";
			this.mc_sagaBorder.ScaleX = 0.7f;
			this.mc_sagaBorder.ScaleY = 0.68f;
			this.mc_sagaBorder.X = 15;
			this.mc_sagaBorder.Y = 5;
			// Stays hidden until RefreshData finds that the hero belongs to a saga.
			this.mc_sagaBorder.Visible = false;
			this.mc_portrait.AddChild(this.mc_sagaBorder);

			this.mc_labelBg = new BitmapBase(commonMisc.gradientMap_alpha_50);
			this.mc_labelBg.Name = "mc_labelBg";
			// A negative width mirrors the gradient. With X at 224 it reaches back to -16, and the
			// skewed mask trims whatever falls outside the tile.
			this.mc_labelBg.Width = -240;
			this.mc_labelBg.Height = 54;
			this.mc_labelBg.MouseChildren = false;
			this.mc_labelBg.MouseEnabled = false;
			this.mc_labelBg.X = 224;
			// Puts the band 4 px above the bottom of the background's bounds.
			this.mc_labelBg.Y = this.mc_background.Height - this.mc_labelBg.Height - 4;
			Colorize.Tint(this.mc_labelBg, 0xff000000);
			this.mc_labelBg.Alpha = 0.5f;
			this.mc_labelBg.Mask = mask;
			this.AddChild(this.mc_labelBg);

			this.tf_amount = new TextBase();
			this.tf_amount.Name = "tf_amount";
			this.tf_amount.FontName = "BebasNeue";
			this.tf_amount.FontSize = 50;
			this.tf_amount.TextColor = 0x65fa23;
			this.tf_amount.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
			this.tf_amount.Width = 205;
			this.tf_amount.X = -10;
			this.tf_amount.Y = 189;
			this.AddChild(this.tf_amount);

			this.btn_summon = new SimpleButton(commonButton.btn_large, true);
			this.btn_summon.Name = "btn_summon";
			this.btn_summon.LabelID = "menu.summon_title";
			this.btn_summon.ScaleX = 0.6f;
			this.btn_summon.ScaleY = 0.6f;
			this.btn_summon.X = 90;
			// Sits below the 220 px background. The 80 px added to the bounds at the end of the
			// constructor covers it.
			this.btn_summon.Y = 265;
			this.AddChild(this.btn_summon);

			mc_newsIcon = new NewsIcon(NewsIconType.New); // red dot
			mc_newsIcon.Name = "mc_newsIcon";
			mc_newsIcon.X = 209;
			mc_newsIcon.Y = 12;
			mc_newsIcon.ScaleX = 1;
			mc_newsIcon.ScaleY = 1;
			mc_newsIcon.Visible = false;
			AddChild(mc_newsIcon);

			// Computed once and returned unchanged by UpdateLocalBounds, so layout never follows
			// later child changes.
			this._bounds = this.mc_background.GetBounds(this);
			this._bounds.Height += 80;
			this.btn_summon.TouchEnd += this.SummonBtnTouchEnd;
		}

		/// <summary>
		/// Detaches the button handler when the tile is finalized.
		/// </summary>
		~GachaChampionShardsPaymentItem() {
			this.btn_summon.TouchEnd -= this.SummonBtnTouchEnd;
		}

		private void SummonBtnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
			RootManager root = this.Stage.GetChildByName(Global.RootName) as RootManager;
			// Summoning is allowed only in states ordered before QueueStart.
			if (root.GetBridge<MultiplayerBridge>().CurrentMobaState < UserInterface.Bridges.Multiplayer.MobaStates.QueueStart) {
				OnChampionShardsSummon?.Invoke(this);
			} else {
				root.GetControl<GenericAlert>().Alert("coop.error_not_while_queued_body", "coop.error_not_while_queued_title",
							                                    	"menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
			}
		}

		public override Rectangle UpdateLocalBounds() {
			return this._bounds;
		}

		private async void RefreshData() {
			// Disabled first, so the button stays inert while the portrait loads, and permanently
			// if GachaVO is null.
			this.btn_summon.MouseEnabled = false;
			if (this._gachaVO != null) {
				var heroData = RootManager.RootInstance.GameDataBase.GetHeroData(this._gachaVO.PrimaryCurrencyId);
				string path = "";
				if (heroData != null && heroData.Saga != Saga.None) {
					// For saga heroes, the lowercase saga name is removed from the id. For
					// example, id "abcfoo" with saga Foo loads "heroPortraits/abc.png".
					path = "heroPortraits/" + this._gachaVO.PrimaryCurrencyId.Replace(heroData.Saga.ToString().ToLower(), "") + ".png";
					this.mc_sagaBorder.Visible = true;
				} else {
					path = "heroPortraits/" + this._gachaVO.PrimaryCurrencyId + ".png";
					this.mc_sagaBorder.Visible = false;
				}
				// On a failed load the canvas is left untouched, so any earlier portrait remains.
				var result = await this.mc_portraitLoader.Load(path);
				if (result.Success) {
					var g = this.mc_portraitCanvas.Graphics;
					// At 0.77 scale, the 160 px loader image covers about 123 px. The six points
					// that follow outline the hexagon the portrait is clipped to.
					g.BeginBitmapFill(this.mc_portraitLoader.Bitmap.BitmapData, Matrix.ScaleMatrix(new Ixtarex.Engine.Vector3(0.77f, 0.77f, 1.0f)), false);
					g.MoveTo(6, 55);
					g.LineTo(80, 6);
					g.LineTo(150, 34);
					g.LineTo(148, 123);
					g.LineTo(97, 160);
					g.LineTo(34, 140);
					g.EndFill();
				}
				// The text is green when owned shards alone cover the cost, or when owned plus
				// joker shards cover it and JokerShardNeeded is within MaxUseableJokerShards;
				// otherwise it is grey. Example: owned 30, cost 50, jokers 25, needed 20, max 20
				// gives 55 ≥ 50 and 20 ≤ 20, so green.
				this.tf_amount.TextColor = (uint)((this._gachaVO.CurrencyAmount >= this._gachaVO.PrimaryCurrencyQty || (this._gachaVO.CurrencyAmount + JokerShardAmount >= this._gachaVO.PrimaryCurrencyQty && JokerShardNeeded <= MaxUseableJokerShards))? 0x65fa23 : 0x5a646a);

				// Jokers appear as a purple addition of min(needed, owned jokers). With the
				// numbers above this reads "30 +20 / 50".
				tf_amount.Text = this._gachaVO.CurrencyAmount + ((JokerShardNeeded > 0 && JokerShardNeeded <= MaxUseableJokerShards && JokerShardAmount > 0) ? "<font color='#e744f6'> +" + Math.Min(JokerShardNeeded, JokerShardAmount) + "</font>" : "") + " / " + this._gachaVO.PrimaryCurrencyQty;
				mc_JokerShardIcon.Visible = JokerShardNeeded > 0 && JokerShardNeeded <= MaxUseableJokerShards && JokerShardAmount > 0;
				// The affordability test from the colour line also decides the red dot and whether
				// the button accepts input.
				this.ShowRedDot = this.btn_summon.MouseEnabled = ( _gachaVO.CurrencyAmount >= _gachaVO.PrimaryCurrencyQty || (_gachaVO.CurrencyAmount + JokerShardAmount >= _gachaVO.PrimaryCurrencyQty && JokerShardNeeded <= MaxUseableJokerShards));
			}
		}
	}
}
