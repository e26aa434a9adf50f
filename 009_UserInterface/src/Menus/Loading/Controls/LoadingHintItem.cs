/*
 * Builds a loading-screen hint panel from a subtitle, a body text block and an image, all laid out
 * around a horizontal center at x = 0. The panel exposes its content through string-ID and
 * image-path properties. Setting ImagePath stores the path and starts an asynchronous load that
 * re-centers the image once it succeeds. The IFastAccess members read and write the same fields
 * and properties by integer token. GetFastToken turns a type/member key into that token, and both
 * accessors pass any nonzero level on to the base class.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls
{
    public class LoadingHintItem : Sprite, IFastAccess
    {
        private string _imagePath;
        private TextBase tf_subTitle;
        private TextBase tf_text;
        private ImageLoaderBase mc_image;
        /// <summary>
        /// Shared by all instances; it is filled on the first GetFastToken call and holds the seven
        /// member tokens of this class.
        /// </summary>
        private static Dictionary<FastTokenKey, Int32> __FastAccessMap;

        public string SubtitleStrId
        {
            get => tf_subTitle.StringID;
            set => tf_subTitle.StringID = value;
        }

        public string TextStrId
        {
            get => tf_text.StringID;
            set => tf_text.StringID = value;
        }

        public string ImagePath
        {
            get => _imagePath;
            // Every assignment starts a new load, even when the path is the same.
            set
            {
                _imagePath = value;
                LoadImage();
            }
        }

        /// <summary>
        /// The children are placed around x = 0: both text fields start at -310 and are 620 wide,
        /// so they span -310 to 310. The image sits at (0, 450) until a load re-centers it.
        /// </summary>
        public LoadingHintItem()
        {
            mc_image = new ImageLoaderBase();
            mc_image.Name = "mc_image";
            mc_image.X = 0.0f;
            mc_image.Y = 450.0f;
            AddChild(mc_image);
            
            tf_text = new TextBase();
            tf_text.Name = nameof(tf_text);
            tf_text.X = -310.0f;
            tf_text.Y = 50.0f;
            tf_text.Width = 620.0f;
            tf_text.Height = 190.0f;
            tf_text.FontName = "Roboto";
            tf_text.FontSize = 35;
            tf_text.TextColor = 0x9698f4;
            tf_text.Multiline = true;
            tf_text.VAlign = TextFormatVAlign.BOTTOM;
            tf_text.AntiSpillType = AntiSpillType.Edge;
            AddChild(tf_text);
            
            tf_subTitle = new TextBase();
            tf_subTitle.Name = "tf_subTitle_0";
            tf_subTitle.X = -310.0f;
            tf_subTitle.Y = 0.0f;
            tf_subTitle.Width = 620.0f;
            tf_subTitle.FontName = "BebasNeue";
            tf_subTitle.FontSize = 80;
            tf_subTitle.TextColor = 0xeaecf6;
            AddChild(tf_subTitle);
        }

        private async void LoadImage()
        {
            ImageLoadingResult result = await mc_image.Load(_imagePath);
            // If the load fails, the image keeps whatever position it had before.
            if (result.Success)
            {
                // Centers the loaded image on (0, 450); for example, a 200 by 100 image ends at X
                // = -100, Y = 400.
                mc_image.X = mc_image.Width * -0.5f;
                mc_image.Y = 450.0f - (mc_image.Height * 0.5f);
            }
        }

        void IFastAccess.SetFastValue(Int32 token, Int32 level, Object value)
        {
            // A nonzero level addresses a base-class member, so the call goes to the base with the
            // level lowered by one.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
            else
            {
                // Tokens 1 to 4 write fields directly, so token 1 changes the path without loading
                // anything. Tokens 5 to 7 go through the property setters, so token 7 does load
                // the image.
                switch (token)
                {
                    case 0x00000001:
                        _imagePath = (String)value;
                        break;
                    case 0x00000002:
                        tf_subTitle = (TextBase)value;
                        break;
                    case 0x00000003:
                        tf_text = (TextBase)value;
                        break;
                    case 0x00000004:
                        mc_image = (ImageLoaderBase)value;
                        break;
                    case 0x00000005:
                        SubtitleStrId = (String)value;
                        break;
                    case 0x00000006:
                        TextStrId = (String)value;
                        break;
                    case 0x00000007:
                        ImagePath = (String)value;
                        break;
                    default:
                        // At level 0, any token outside 1 to 7 throws.
                        throw new FastAccessException(token);
                }
            }
        }
        
        Object IFastAccess.GetFastValue(Int32 token, Int32 level)
        {
            // Uses the same token numbering and level rule as SetFastValue.
            return level != 0
                ? base.__n7e112281d370f3d69a0cd4d1(token, level - 1)
                : token switch {
                    0x00000001 => _imagePath,
                    0x00000002 => tf_subTitle,
                    0x00000003 => tf_text,
                    0x00000004 => mc_image,
                    0x00000005 => SubtitleStrId,
                    0x00000006 => TextStrId,
                    0x00000007 => ImagePath,
                    _ => throw new FastAccessException(token)
                };
        }
        
        /// <summary>
        /// Synchronized locks the static method for the whole call, so concurrent first callers
        /// cannot build the map twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static Int32 GetFastToken(FastTokenKey fastTokenKey, Int32 level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, Int32>(7)
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "_imagePath"), 0x00000001 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "tf_subTitle"), 0x00000002 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "tf_text"), 0x00000003 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "mc_image"), 0x00000004 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "SubtitleStrId"), 0x00000005 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "TextStrId"), 0x00000006 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Loading.Controls.LoadingHintItem", "ImagePath"), 0x00000007 }
                };
            }
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out Int32 token))
            {
                // A key not found here is looked up through Sprite with the level raised by one.
                token = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // A key of this class gets its level stored in the top byte; the tf_text key at
                // level 2 yields 3 | (2 << 24) = 0x02000003.
                token |= level << 24;
            }
            return token;
        }
    }
}
