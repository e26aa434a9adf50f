/*
 * A button that shows a currency icon beside a formatted amount, plus the inherited label text,
 * over either a bitmap or a generated rounded-rectangle background. Both constructors create the
 * background first and then call Init, which sizes and places the icon and value field from the
 * background's height and bounds. Setting CurrencyValue or LabelPosition reruns RefreshDisplay,
 * which places the label, icon and value for the chosen layout. Init does not call it, so no
 * layout is applied until one of those setters is used. The IFastAccess members read and write the
 * same fields and properties by numeric token, and dqk resolves those tokens.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
    // UserInterface.Controls.CommonButtons.CurrencyButton
    public class CurrencyButton : ButtonBase, Ixtarex.Aspects.IFastAccess
    {
        // Fields
        private LabelPositions _labelPosition;
        /// <summary>
        /// Backing value for CurrencyValue. Writing it directly, as SetFastValue token 2 does,
        /// leaves the shown text unchanged.
        /// </summary>
        private int _currencyValue;
        /// <summary>
        /// Created in Init. Its width drives the horizontal centring in RefreshDisplay.
        /// </summary>
        private CurrencyIcon mc_icon;
        private TextBase tf_value;
        /// <summary>
        /// Its bounds define the hit area and the content bounds, and its position and size are the
        /// base for every layout position.
        /// </summary>
        protected Sprite mc_background;
        /// <summary>
        /// Filled on the first call to dqk, mapping member-name keys to tokens 1 to 12.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        // Properties
        public TextBase ValueTextField
        {
            get { return this.tf_value; }
        }

        public CurrencyIcon IconAsset
        {
            get { return this.mc_icon; }
        }

        public LabelPositions LabelPosition
        {
            get { return this._labelPosition; }
            set
            {
                this._labelPosition = value;
                // Relayout so the label and value move to the new arrangement.
                this.RefreshDisplay();
            }
        }

        public string CurrencyIconPath
        {
            get { return this.mc_icon.IconPath; }
            set { this.mc_icon.IconPath = value; }
        }

        public int CurrencyValue
        {
            get { return this._currencyValue; }
            set
            {
                this._currencyValue = value;
                // The text is set before RefreshDisplay so that the icon centring there measures
                // the new TextWidth.
                this.tf_value.Text = TextUtilities.FormatNumber(this._currencyValue, 4, 2, 1);
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Added to the Y of the value field and icon in the Top and Bottom layouts, as
        /// LabelPosOffset is to the label. The Left layout uses neither, and changing either one
        /// does not relayout by itself.
        /// </summary>
        public float ValuePosOffest { get; set; }

        public float LabelPosOffset { get; set; }

        // Constructors
        public CurrencyButton(string backgroundPath)
        {
            this.mc_background = new BitmapBase(backgroundPath);
            mc_background.Name = "mc_background";
            // Inserted at index 0 so the background draws beneath the icon and value field that
            // Init adds later.
            mc_content.AddChildAt(mc_background, 0);
            // Init reads mc_background's size and bounds, so the background must be created before
            // this call.
            this.Init();
        }

        public CurrencyButton(float width = 412f, float height = 140f, uint color = 13853440u)
        {
            // Fills the background with a generated rounded rectangle of the given size and color.
            this.mc_background = Draw.DrawRoundRectangle(width, height, 30f, color, null);
            mc_background.Name = "mc_background";
            mc_content.AddChildAt(mc_background, 0);
            this.Init();
        }

        // Methods
        private void Init()
        {
            float iconSide = 70f;

            // The icon stays 70 square unless the background is shorter than twice that. For
            // example, a 140-high background keeps 70, while a 100-high one gives 50.
            if (mc_background.Height < iconSide * 2f)
            {
                iconSide = mc_background.Height * 0.5f;
            }

            // The inherited label starts at the background's left edge and vertical middle and
            // spans its full width.
            Textfield.X = mc_background.X;
            Textfield.Y = mc_background.Y + mc_background.Height * 0.5f;
            Textfield.Width = mc_background.Width;
            this.mc_icon = new CurrencyIcon();
            mc_icon.Name = "mc_icon";
            // The bounds are centred on the icon's origin, so its X and Y later mark its centre.
            // With a side of 70 the rectangle is (-35, -35, 70, 70).
            this.mc_icon.Bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(iconSide * -0.5f, iconSide * -0.5f, iconSide, iconSide);
            // Starts with the icon for "Soft". CurrencyIconPath can replace it afterwards.
            this.mc_icon.IconPath = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath("Soft");
            mc_content.AddChild(mc_icon);
            this.tf_value = new TextBase();
            tf_value.Name = "tf_value";
            this.tf_value.TextColor = 15396086u;
            this.tf_value.Align = 0;
            this.tf_value.VAlign = ((TextFormatVAlign)3);
            mc_content.AddChild(tf_value);
            // Set on the field, not the property, so RefreshDisplay does not run here.
            this._labelPosition = LabelPositions.Top;
            // The hit area and content bounds both come from the background, measured in this
            // button's own coordinate space.
            this.HitRect = mc_background.GetBounds(this);
            this.mc_content.ContentBounds = new System.Nullable<Ixtarex.Engine.UI.Flash.Geom.Rectangle>(mc_background.GetBounds(this));
        }

        protected override void SetDisabledState()
        {
            // Drops to 0.4 opacity while mouse input is off and returns to full opacity otherwise.
            this.Alpha = this.MouseEnabled ? 1f : 0.4f;
        }

        private void RefreshDisplay()
        {
            // Bottom and the enum value 0 share this branch. Any value other than these and Left
            // leaves every position unchanged.
            if (this.LabelPosition == LabelPositions.Bottom || LabelPosition == 0)
            {
                tf.Width = mc_background.Width - 10f;
                tf.X = mc_background.X + 5f;
                tf_value.Width = mc_background.Width - mc_icon.Width - 10f;
                // Centres the icon-plus-text block. For example, background X 0, width 412, icon
                // width 70 and text width 100 put the icon centre at 35 + (412 - 180) / 2 = 151.
                // The value then starts at 151 + 35 + 5 = 191.
                mc_icon.X = mc_background.X + mc_icon.Width / 2f + (mc_background.Width - (mc_icon.Width + this.ValueTextField.TextWidth + 10f)) / 2f;
                tf_value.X = mc_icon.X + mc_icon.Width / 2f + 5f;

                if (this.LabelPosition == LabelPositions.Bottom)
                {
                    // The label sits 2.75 quarters down the background and the value and icon one
                    // quarter down. For a height of 140 these are 96.25 and 35, before the offsets
                    // are added.
                    tf.Y = mc_background.Y + mc_background.Height / 4f * 2.75f + this.LabelPosOffset;
                    tf_value.Y = mc_background.Y + mc_background.Height / 4f + this.ValuePosOffest;
                    mc_icon.Y = mc_background.Y + mc_background.Height / 4f + this.ValuePosOffest;
                }
                else
                {
                    // Mirror of the Bottom case: the label goes on the upper line and the value
                    // and icon on the lower one.
                    tf.Y = mc_background.Y + mc_background.Height / 4f + this.LabelPosOffset;
                    tf_value.Y = mc_background.Y + mc_background.Height / 4f * 2.75f + this.ValuePosOffest;
                    mc_icon.Y = mc_background.Y + mc_background.Height / 4f * 2.75f + this.ValuePosOffest;
                }
            }
            else if (this.LabelPosition == LabelPositions.Left)
            {
                // The label starts 55 in from the left. The value field spans the width minus 59
                // from X 0, the icon is placed at that width minus its own, and all are centred
                // vertically.
                tf.Width = mc_background.Width - 55f;
                tf.X = 55f;
                tf.Y = mc_background.Height * 0.5f;
                this.tf.Align = 0;
                tf_value.Width = mc_background.Width - 59f;
                this.tf_value.Align = ((TextFormatAlign)1);
                tf_value.Y = mc_background.Height * 0.5f;
                tf_value.X = 0f;
                mc_icon.X = tf_value.Width - mc_icon.Width;
                mc_icon.Y = mc_background.Y + mc_background.Height * 0.5f;
            }
        }

        /// <summary>
        /// Writes a member by token at this class's level. A non-zero level passes the call to the
        /// base class with the level reduced by one.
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
                // Tokens 6 and 7 name get-only properties, so writing them does nothing.
                case 6: { break; }
                case 7: { break; }
                // Tokens 1 to 5 set fields directly, with no text update or relayout. Tokens 8 to
                // 12 go through the property setters, so 8 and 10 also refresh the display.
                case 1: { this._labelPosition = ((LabelPositions)value); break; }

                case 2: { this._currencyValue = ((int)value); break; }

                case 3: { this.mc_icon = ((CurrencyIcon)value); break; }

                case 4:
                {
                    this.tf_value = ((TextBase)value);
                    break;
                }

                case 5: { this.mc_background = ((Sprite)value); break; }

                case 8: { this.LabelPosition = ((LabelPositions)value); break; }

                case 9: { this.CurrencyIconPath = ((string)value); break; }

                case 10: { this.CurrencyValue = ((int)value); break; }

                case 11: { this.ValuePosOffest = ((float)value); break; }

                case 12: { this.LabelPosOffset = ((float)value); break; }
                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads by token and forwards levels the same way SetFastValue does. Tokens 1 to 5 return
        /// fields and 6 to 12 return property values.
        /// </summary>
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            switch (token)
            {
                case 1: return this._labelPosition;
                case 2: return this._currencyValue;
                case 3: return this.mc_icon;
                case 4: return this.tf_value;
                case 5: return this.mc_background;
                case 6: return this.ValueTextField;
                case 7: return this.IconAsset;
                case 8: return this.LabelPosition;
                case 9: return this.CurrencyIconPath;
                case 10: return this.CurrencyValue;
                case 11: return this.ValuePosOffest;
                case 12: return this.LabelPosOffset;
                default:
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Resolves a (type, member) key to a token. As a synchronized static method, it runs the
        /// one-time map creation and every lookup under a single lock shared by all callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int dqk(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(12)
                {
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "_labelPosition")] = 1,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "_currencyValue")] = 2,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "mc_icon")] = 3,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "tf_value")] = 4,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "mc_background")] = 5,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "ValueTextField")] = 6,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "IconAsset")] = 7,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "LabelPosition")] = 8,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "CurrencyIconPath")] = 9,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "CurrencyValue")] = 10,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "ValuePosOffest")] = 11,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.CurrencyButton", "LabelPosOffset")] = 12,
                };
            }

            int token;

            // A key not found here goes to ButtonBase.dte with the level increased by one.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = ButtonBase.dte(fastTokenKey, level + 1);
            }
            else
            {
                // The level is packed from bit 24 upward. For example, CurrencyValue at level 1
                // gives 10 | (1 << 24) = 16777226.
                token |= level << 24;
            }

            return token;
        }
    }
}
