/*
 * Builds one row of the gacha payment panel from a frame bitmap, a right-aligned caption naming
 * the currency, a hidden count line, a currency icon and a GachaButton. Assigning GachaVO drives
 * the content through RefreshData, which localizes the captions, hands the VO to the button and
 * starts loading the icon. Touch handlers are attached only while the item is on stage. A tap on
 * the button raises the static OnGachaPurchase event with the item itself, and a tap on the icon
 * asks the root's PlayerProfileBridge to preview the primary currency. The IFastAccess members
 * read and write fields and properties by integer token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaPaymentItem : Sprite, IFastAccess
	{
		/// <summary>
		/// Handlers receive the item that was tapped, because one static event serves every
		/// instance.
		/// </summary>
		public delegate void GachaPurchaseDelegate(GachaPaymentItem item);

		private Rectangle _bounds;

		private GachaVO _gachaVO;

		private BitmapBase mc_background;

		private TextBase tf_currency;

		private TextBase tf_currencyCount;

		private ImageLoaderBase icon_currency;

		private GachaButton btn_gacha;

		private static Dictionary<FastTokenKey, int> FastAccessMap;

		/// <summary>
		/// Static, so subscribers hear purchases from every GachaPaymentItem and tell them apart by
		/// the item argument.
		/// </summary>
		internal static event GachaPurchaseDelegate OnGachaPurchase;

		public GachaVO GachaVO
		{
			get
			{
				return _gachaVO;
			}
			set
			{
				_gachaVO = value;
				// Any assignment, even of the same VO again, reruns RefreshData and reloads the
				// icon.
				RefreshData();
			}
		}

		public GachaButton ButtonGacha
		{
			get
			{
				return btn_gacha;
			}
		}

		public GachaPaymentItem()
		{
			mc_background = new BitmapBase(menuGacha.gacha_img_common_frame);
			mc_background.Name = "mc_background";
			mc_background.MouseEnabled = false;
			mc_background.X = 118f;
			AddChild(mc_background);
			tf_currency = new TextBase();
			tf_currency.MouseEnabled = false;
			tf_currency.Name = "tf_currency";
			tf_currency.X = 360f;
			tf_currency.Y = 40f;
			tf_currency.FontName = "BebasNeue";
			tf_currency.FontSize = 50;
			tf_currency.TextColor = 15396086u;
			tf_currency.Width = 480f;
			tf_currency.Align = TextFormatAlign.RIGHT;
			AddChild(tf_currency);
			tf_currencyCount = new TextBase();
			tf_currencyCount.MouseEnabled = false;
			tf_currencyCount.Name = "tf_currencyCount";
			tf_currencyCount.X = 540f;
			tf_currencyCount.Y = 80f;
			tf_currencyCount.FontName = "Roboto";
			tf_currencyCount.FontSize = 26;
			tf_currencyCount.TextColor = 8023476u;
			tf_currencyCount.Width = 300f;
			tf_currencyCount.Align = TextFormatAlign.RIGHT;
			// Starts hidden; RefreshData fills in its text but never changes Visible.
			tf_currencyCount.Visible = false;
			AddChild(tf_currencyCount);
			icon_currency = new ImageLoaderBase(210f, 210f);
			icon_currency.Name = "icon_currency";
			icon_currency.X = 170f;
			icon_currency.Y = -10f;
			AddChild(icon_currency);
			btn_gacha = new GachaButton();
			btn_gacha.Name = "btn_gacha";
			btn_gacha.X = 475f;
			btn_gacha.Y = 75f;
			btn_gacha.Label = "";
			AddChild(btn_gacha);
			// Touch handlers are wired on stage entry rather than here, so they are live only
			// while the item is displayed.
			AddedToStage += AddedFromStageHandler;
			// Bounds come from the frame alone, in this sprite's coordinates, and are fixed here.
			// The icon at Y = -10 and any later content does not widen what UpdateLocalBounds
			// reports.
			_bounds = mc_background.GetBounds(this);
		}

		~GachaPaymentItem()
		{
			AddedToStage -= AddedFromStageHandler;
		}

		private void AddedFromStageHandler(object sender, EventArgs e)
		{
			// Each stage entry adds both touch handlers and a removal handler.
			// RemovedFromStageHandler undoes all three, so repeated add and remove cycles never
			// stack duplicate subscriptions.
			btn_gacha.TouchEnd += GachaBtnTouchEnd;
			icon_currency.TouchEnd += CurrencyTouchEndHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			btn_gacha.TouchEnd -= GachaBtnTouchEnd;
			icon_currency.TouchEnd -= CurrencyTouchEndHandler;
			RemovedFromStage -= RemovedFromStageHandler;
		}

		private void GachaBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Copying the static event to a local before the null test stops a concurrent
			// unsubscribe from clearing it between the check and the call.
			GachaPurchaseDelegate onGachaPurchase = GachaPaymentItem.OnGachaPurchase;
			if (onGachaPurchase != null)
			{
				onGachaPurchase(this);
			}
		}

		private void CurrencyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Resolves the bridge through the display root at tap time and previews whichever
			// currency the current _gachaVO names.
			DisplayObjectUtilities.GetRoot(this).GetBridge<PlayerProfileBridge>().ShowCurrencyPreview(_gachaVO.PrimaryCurrencyId);
		}

		public override Rectangle UpdateLocalBounds()
		{
			return _bounds;
		}

		private async void RefreshData()
		{
			// Shard currencies use a plural localization key, and the match ignores case: a loc id
			// such as item_Shard becomes item_Shard_pl.
			string locId = CurrencyData.GetCurrencyLocId(_gachaVO.PrimaryCurrencyId);
			if (!string.IsNullOrEmpty(locId) && locId.ToLower().Contains("shard"))
			{
				locId = $"{locId}_pl";
			}
			// A missing loc id puts a single space into the caption in place of an empty name.
			string formattedItemName = (string.IsNullOrEmpty(locId) ? " " : Managers.LocalizationManager.FromStringID(locId));
			tf_currency.Text = Managers.LocalizationManager.ParseStringID("menu.summon_summon_using", new Dictionary<string, object>
			{
				{ "item_or_currency_name", formattedItemName }
			});
			tf_currencyCount.Text = Managers.LocalizationManager.ParseStringID("menu.summon_you_can_summon", new Dictionary<string, object>
			{
				{
					"number",
					TextUtilities.FormatNumber(_gachaVO.ChanceNum, 4, 2, 1)
				}
			});
			btn_gacha.GachaVO = _gachaVO;
			// Shard ids and any unrecognized id get their icon path from CurrencyData. Only ids
			// equal to "hard" or "soft", ignoring case, use the fixed shop icons.
			string path = "";
			string primaryCurrencyId = _gachaVO.PrimaryCurrencyId.ToLower();
			if (primaryCurrencyId.Contains("shard"))
			{
				path = CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
			}
			else if (primaryCurrencyId == "hard")
			{
				path = "shop/icon_hard.png";
			}
			else if (primaryCurrencyId == "soft")
			{
				path = "shop/icon_soft.png";
			}
			else
			{
				path = CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
			}
			// Ids containing EventCurrency or EventEnergy load with an empty base path, so their
			// path is used as returned. Every other path is resolved under the loaded-assets
			// folder. This check is case-sensitive, unlike the ones above.
			icon_currency.BasePath = ((_gachaVO.PrimaryCurrencyId.Contains("EventCurrency") || _gachaVO.PrimaryCurrencyId.Contains("EventEnergy")) ? "" : "./Menus/assets/png/_loaded/");
			// RefreshData is async void, so the GachaVO setter returns before the icon has loaded.
			await icon_currency.Load(path);
		}

		/// <summary>
		/// Writes by token from ctw's map. A level above zero means the token belongs to an
		/// ancestor, so the call is passed up with the level reduced by one.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				int num = token;
				// Token 9 is ButtonGacha, which has no setter, so a write to it falls through and
				// is ignored instead of throwing.
				if (num != 9)
				{
					switch (num)
					{
					case 1:
						_bounds = (Rectangle)value;
						return;
					case 2:
						// Token 2 sets the field without a refresh, while token 8 goes through the
						// property and reruns RefreshData.
						_gachaVO = (GachaVO)value;
						return;
					case 3:
						mc_background = (BitmapBase)value;
						return;
					case 4:
						tf_currency = (TextBase)value;
						return;
					case 5:
						tf_currencyCount = (TextBase)value;
						return;
					case 6:
						icon_currency = (ImageLoaderBase)value;
						return;
					case 7:
						btn_gacha = (GachaButton)value;
						return;
					case 8:
						GachaVO = (GachaVO)value;
						return;
					}
					throw new FastAccessException(token);
				}
			}
			else
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}

		/// <summary>
		/// Lazily builds the name-to-token map under a type-wide lock. A known name returns its
		/// token with the level in bits 24 and up: _gachaVO at level 1 gives 2 | 1 &lt;&lt; 24 =
		/// 16777218. An unknown name is looked up through Sprite with level + 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int ctw(FastTokenKey fastTokenKey, int level)
		{
			if (FastAccessMap == null)
			{
				FastAccessMap = new Dictionary<FastTokenKey, int>(9)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "_bounds"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "_gachaVO"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "mc_background"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "tf_currency"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "tf_currencyCount"),
						5
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "icon_currency"),
						6
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "btn_gacha"),
						7
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "GachaVO"),
						8
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaPaymentItem", "ButtonGacha"),
						9
					}
				};
			}
			if (!FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				value = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				value |= level << 24;
			}
			return value;
		}

		/// <summary>
		/// Mirrors SetFastValue, except that token 9 is readable here and returns the button.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					return _bounds;
				case 2:
					return _gachaVO;
				case 3:
					return mc_background;
				case 4:
					return tf_currency;
				case 5:
					return tf_currencyCount;
				case 6:
					return icon_currency;
				case 7:
					return btn_gacha;
				case 8:
					return GachaVO;
				case 9:
					return ButtonGacha;
				default:
					throw new FastAccessException(token);
				}
			}
			return __n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
	}
}
