/*
 * A freemium-bar button showing a currency icon and its amount, with a refill countdown panel that
 * can be toggled. The constructor builds the background, icon, label and a hidden panel holding a
 * TimerText. It then sets CurrencyValue to 0 and EnergyRefillTime to zero, so the text and timer
 * start in a known state. When MaxEnergyValue is positive the amount reads as current/max, and a
 * tap fades the panel in or hides it. Init and Destroy attach and detach the touch and
 * timer-complete handlers, and a finished countdown pulls the next refill time from the root's
 * PlayerProfileBridge.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
    // UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton
    public class FreemiumBarCurrencyButton : ButtonBase, Ixtarex.Aspects.IFastAccess
    {
        // Fields
        private Tween _tween;
        /// <summary>
        /// Backing value for Currency. It is also the argument used to ask the profile bridge for
        /// the next refill time.
        /// </summary>
        private string _currency;
        private int _currencyValue;
        /// <summary>
        /// Above zero, the button acts as a capped counter: the text shows current/max and taps
        /// toggle the refill panel.
        /// </summary>
        private int _maxEnergyValue;
        protected CurrencyIcon mc_currency;
        /// <summary>
        /// Panel holding the refill timer. It is added to the button itself rather than to
        /// mc_content, and an Alpha of exactly 0 marks it as hidden for CurrencyTouchEndHandler.
        /// </summary>
        protected Sprite mc_refillHolder;
        protected TimerText mc_refillTimer;
        protected BitmapBase mc_background;
        /// <summary>
        /// Filled on the first call to dql, mapping member-name keys to tokens 1 to 13.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        // Properties
        public string IconPath
        {
            get { return this.mc_currency.IconPath; }
            set { this.mc_currency.IconPath = value; }
        }

        public string Currency
        {
            get { return this._currency; }
            set
            {
                this._currency = value;
                // Forwarded to the icon so it displays that currency. This needs mc_currency to
                // exist already.
                this.mc_currency.Currency = this._currency;
            }
        }

        public int CurrencyValue
        {
            get { return this._currencyValue; }
            set
            {
                this._currencyValue = value;
                this.RefreshDisplay();
            }
        }

        public int MaxEnergyValue
        {
            get { return this._maxEnergyValue; }
            set
            {
                this._maxEnergyValue = value;
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Write-only. Zero stops the countdown and shows the localized "menu.common_maxed" text.
        /// Any other time is loaded into the timer and the countdown resumes.
        /// </summary>
        public Ixtarex.Engine.Time EnergyRefillTime
        {
            set
            {
                if (value == Time.Zero)
                {
                    this.mc_refillTimer.StopTimer();
                    this.mc_refillTimer.Textfield.Text = LocalizationManager.FromStringID("menu.common_maxed");
                }
                else
                {
                    this.mc_refillTimer.Timer = value;
                    this.mc_refillTimer.ResumeTimer();
                }
            }
        }

        // Constructors
        public FreemiumBarCurrencyButton() : this("")
        {
        }

        public FreemiumBarCurrencyButton(string currency)
        {
            this.mc_background = new BitmapBase(Assets.uiFreemiumBar.background_currency);
            mc_background.Alpha = 0.7f;
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);
            this.mc_currency = new CurrencyIcon();
            mc_currency.Name = "mc_currency";
            mc_currency.X = -42f;
            mc_currency.Y = -16f;
            this.mc_currency.Bounds = new Rectangle(0f, 0f, 90f, 90f);
            // Set only after the icon is created, because the Currency setter writes through to
            // it.
            this.Currency = currency;
            mc_content.AddChild(mc_currency);
            // The label is a single line, centred, 130 wide, and starts 18 from the button's
            // origin.
            Textfield.X = 18f;
            Textfield.Y = 25f;
            this.Textfield.FontName = "LatinTitle";
            this.Textfield.Align = TextFormatAlign.Center;
            this.Textfield.FontSize = 40;
            this.Textfield.TextColor = 15396086u;
            Textfield.Width = 130f;
            this.Textfield.Multiline = false;
            mc_content.AddChild(tf);
            this.mc_refillHolder = new Sprite();
            mc_refillHolder.Name = "mc_refillHolder";
            mc_refillHolder.X = -40f;
            mc_refillHolder.Y = 30f;
            // The panel starts fully transparent and ignores mouse input, so it neither shows nor
            // catches touches until it is faded in.
            mc_refillHolder.Alpha = 0f;
            mc_refillHolder.MouseEnabled = false;
            this.AddChild(mc_refillHolder);
            NineSliceBase nineSliceBase = new NineSliceBase(menuTutorial.tutorial_bark, 240f, 100f, 2f);
            nineSliceBase.Name = "mc_background";
            nineSliceBase.Alpha = 0.6f;
            mc_refillHolder.AddChild(nineSliceBase);
            this.mc_refillTimer = new TimerText();
            mc_refillTimer.Name = "mc_refill";
            mc_refillTimer.X = 5f;
            mc_refillTimer.Y = 30f;
            // With X at 5 and a width 10 less than the 240-wide panel, the timer text is 230 wide
            // with a 5-unit margin on each side.
            mc_refillTimer.Textfield.Width = nineSliceBase.Width - 10f;
            this.mc_refillTimer.Textfield.FontName = "Roboto";
            this.mc_refillTimer.Textfield.FontSize = 30;
            this.mc_refillTimer.Textfield.TextColor = 16768374u;
            // Set to count down, halt at zero and stay stopped until EnergyRefillTime supplies a
            // time.
            this.mc_refillTimer.IsRewinding = true;
            this.mc_refillTimer.StopsAtZero = true;
            this.mc_refillTimer.StopTimer();
            mc_refillHolder.AddChild(mc_refillTimer);
            // The hit area is taken from the local bounds only after every child has been added.
            this.HitRect = this.LocalBounds;
            this.PressAnimationScale = 0.85f;
            // These setters run last because they need the label and timer already built. They
            // produce the initial amount text and the maxed message.
            this.CurrencyValue = 0;
            this.EnergyRefillTime = Time.Zero;
            this.AnimationEnabled = false;
            this.SfxTouchEnd = null;
        }

        // Methods
        protected override void Init()
        {
            // Handlers are attached after the base set-up. Destroy removes exactly these two, so
            // any new subscription here needs a matching removal there.
            base.Init();
            this.TouchEnd += this.CurrencyTouchEndHandler;
            this.mc_refillTimer.TimerComplete += this.RefillTimerCompleteHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();
            this.TouchEnd -= this.CurrencyTouchEndHandler;
            this.mc_refillTimer.TimerComplete -= this.RefillTimerCompleteHandler;
        }

        private void RefreshDisplay()
        {
            this.tf.Text = " ";

            // A positive maximum gives current/max, both formatted the same way. Otherwise only
            // the amount is shown, formatted with 4 instead of 3 as the second argument.
            if (this.MaxEnergyValue > 0)
            {
                this.tf.Text = TextUtilities.FormatNumber(this._currencyValue, 3, 2, 1) + "/" + TextUtilities.FormatNumber(this.MaxEnergyValue, 3, 2, 1);
            }
            else
            {
                this.tf.Text = TextUtilities.FormatNumber(this._currencyValue, 4, 2, 1);
            }
        }

        private void CurrencyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Taps change nothing unless a maximum is set.
            if (this.MaxEnergyValue > 0)
            {
                // Only a fully transparent panel is faded in. At any other alpha, including
                // partway through the fade-in, a tap hides it.
                if (mc_refillHolder.Alpha == 0f)
                {
                    // Fades Alpha to 1 over 350 and keeps the tween so HideRefillTimer can stop
                    // it.
                    this._tween = Tween.To(this.mc_refillHolder, 350f, new { Alpha = 1 }, null);
                }
                else
                {
                    this.HideRefillTimer();
                }
            }
        }

        private void RefillTimerCompleteHandler(object sender, object param)
        {
            // With no root, nothing happens and the timer gets no new time.
            RootManager root = DisplayObjectUtilities.GetRoot(this);

            if (root != null)
            {
                // The fetched time goes back through the setter. It either restarts the countdown
                // or, when zero, shows the maxed text.
                this.EnergyRefillTime = root.GetBridge<PlayerProfileBridge>().GetEnergyRefillTime(this.Currency);
            }
        }

        /// <summary>
        /// Stops any running fade and hides the panel at once, whatever its current alpha.
        /// </summary>
        public void HideRefillTimer()
        {
            if (this._tween != null)
            {
                this._tween.Kill(false);
            }

            mc_refillHolder.Alpha = 0f;
        }

        /// <summary>
        /// Writes by token at this class's level. Non-zero levels go to the base with the level
        /// reduced by one.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch (token)
            {
                // Tokens 1 to 8 write fields directly. Token 2 therefore changes the currency
                // without updating the icon, and tokens 3 and 4 leave the text as it was.
                case 1:
                {
                    this._tween = ((Tween)value);
                    break;
                }

                case 2: { this._currency = ((string)value); break; }

                case 3: { this._currencyValue = ((int)value); break; }

                case 4: { this._maxEnergyValue = ((int)value); break; }

                case 5: { this.mc_currency = ((CurrencyIcon)value); break; }

                case 6:
                {
                    this.mc_refillHolder = ((Sprite)value);
                    break;
                }

                case 7:
                {
                    this.mc_refillTimer = ((TimerText)value);
                    break;
                }

                case 8: { this.mc_background = ((BitmapBase)value); break; }

                // Tokens 9 to 13 go through the property setters and carry their side effects: the
                // icon update, the text refresh, or the timer stop or restart.
                case 9: { this.IconPath = ((string)value); break; }

                case 10: { this.Currency = ((string)value); break; }

                case 11: { this.CurrencyValue = ((int)value); break; }

                case 12: { this.MaxEnergyValue = ((int)value); break; }

                case 13: { this.EnergyRefillTime = ((Ixtarex.Engine.Time)value); break; }
                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads by token, forwarding non-zero levels to the base the same way SetFastValue does.
        /// </summary>
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            switch (token)
            {
                case 1: return this._tween;
                case 2: return this._currency;
                case 3: return this._currencyValue;
                case 4: return this._maxEnergyValue;
                case 5: return this.mc_currency;
                case 6: return this.mc_refillHolder;
                case 7: return this.mc_refillTimer;
                case 8: return this.mc_background;
                case 9: return this.IconPath;
                case 10: return this.Currency;
                case 11: return this.CurrencyValue;
                case 12: return this.MaxEnergyValue;
                // EnergyRefillTime has no getter, so token 13 always reads as null.
                case 13: return null;
                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized static lookup. It builds the 13-entry map once under the type's lock and
        /// resolves a (type, member) key to a token.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int dql(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(13)
                {
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "_tween")] = 1,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "_currency")] = 2,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "_currencyValue")] = 3,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "_maxEnergyValue")] = 4,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "mc_currency")] = 5,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "mc_refillHolder")] = 6,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "mc_refillTimer")] = 7,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "mc_background")] = 8,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "IconPath")] = 9,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "Currency")] = 10,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "CurrencyValue")] = 11,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "MaxEnergyValue")] = 12,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton", "EnergyRefillTime")] = 13,
                };
            }

            int token;

            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Keys not found here go to ButtonBase.dte one level further up.
                token = ButtonBase.dte(fastTokenKey, level + 1);
            }
            else
            {
                // The level is packed from bit 24 upward. For example, EnergyRefillTime at level 2
                // is 13 | (2 << 24) = 33554445.
                token |= level << 24;
            }

            return token;
        }
    }
}
