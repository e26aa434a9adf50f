/*
 * Loads shop icons from a file path, discards stale results and centres the image on the control's
 * origin. Load remembers the path, awaits the file, then sizes, resizes and centres the bitmap
 * before clearing the graphics.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopItemIcon : ImageLoaderBase, IFastAccess
    {
        /// <summary>
        /// The folder of the shop's icons under the loaded assets, which an icon's name follows.
        /// </summary>
        public string PrefixPath { get; set; } = "shop/";

        public ShopItemIcon(float width, float height) : base(width, height)
        {
            Graphics.Clear();
        }

        public override async Task<ImageLoadingResult> Load(string imgPath = "")
        {
            // An empty argument reloads the last remembered path.
            if (imgPath != "")
            {
                _imagePath = imgPath;
            }

            string requestedPath = _imagePath;
            BitmapData bData = await BitmapData.FromFileAsync(requestedPath);

            // If another Load changed the path during the await, this result is dropped and the
            // previous success flag is returned. This keeps an older, slower load from overwriting
            // a newer image.
            if (_imagePath != requestedPath)
                return new ImageLoadingResult(LastLoadingSucceeded);

            LastLoadingSucceeded = (bData != null);

            if (LastLoadingSucceeded)
            {
                bitmap.Width = bData.Width;
                bitmap.Height = bData.Height;
                bitmap.BitmapData = bData;

                Resize();
                Center();

                this.Graphics.Clear();
                
                return new ImageLoadingResult(true);
            }
            else
            {
                return new ImageLoadingResult(false);
            }
        }

        public void Center()
        {
            // Offsetting by half the size puts the origin at the bitmap's middle, so a 200 by 100
            // bitmap moves to (-100, -50).
            Bitmap.X = Bitmap.Width * -0.5f;
            Bitmap.Y = Bitmap.Height * -0.5f;
        }
    }
}
