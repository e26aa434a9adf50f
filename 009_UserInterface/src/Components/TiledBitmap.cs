/*
 * Draws a horizontal bar from three images under BasePath: a left cap, a middle tile repeated
 * across the centre, and a right cap. SetImage loads the files and rounds the requested width up
 * to the two caps plus a whole number of tiles. The centre rectangle is then built from those
 * results, and Draw paints the three parts. The parameterless constructor draws nothing, and
 * LoadBitmap runs the same steps later.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;

namespace UserInterface.Components
{
    internal class TiledBitmap : Control
    {
        public string BasePath { get; set; } = "./Menus/assets/png/";

        string _beginImagePath, _tiledImagePath, _endImagePath;

        float _resizedWidth, _resizedHeight;

        BitmapData _leftBitmapData, _tiledBitmap, _rightBitmapData;

        int _originalWidth, _originalHeight;

        float _centerSize;
        Rectangle _centerRect;

        public TiledBitmap(string firstImage, string tiledImage, string endImage, int width, int height)
        {
            _beginImagePath = firstImage;
            _tiledImagePath = tiledImage;
            _endImagePath = endImage;

            _resizedWidth = width;
            _resizedHeight = height;

            SetImage(_beginImagePath, _tiledImagePath, _endImagePath);
            // Built after SetImage, since it needs the cap width and centre size that SetImage
            // works out.
            _centerRect = new Rectangle(_originalWidth, 0, _centerSize, _originalHeight);

            Draw();
        }

        public TiledBitmap()
        {

        }

        void SetImage(string filename1, string filename2, string filename3)
        {
            _leftBitmapData = BitmapData.FromFile (BasePath + filename1);
            _originalWidth = _leftBitmapData.Width;
            _originalHeight = _leftBitmapData.Height;

            _tiledBitmap = BitmapData.FromFile(BasePath + filename2);

            _rightBitmapData = BitmapData.FromFile(BasePath + filename3);

            // Tiles needed, at least one: with 300 requested, 40-wide caps and a 50-wide tile,
            // (300 - 80) / 50 = 4.4 rounds up to 5, giving a width of 330 and a centre of 250.
            double multiply = Math.Max(1, Math.Ceiling((_resizedWidth - _originalWidth * 2) / (_tiledBitmap.Width)));

            // Work out width
            _resizedWidth = (_originalWidth * 2) + (float)multiply * _tiledBitmap.Width;
            _centerSize = Math.Max(_tiledBitmap.Width, (int)(_tiledBitmap.Width * multiply));
        }

        void Draw()
        {
            Graphics.Clear();
            float resizedWidth = _resizedWidth <= 0 ? _resizedWidth = _originalWidth : _resizedWidth;
            float resizedHeight = _resizedHeight <= 0 ? _resizedHeight = _originalHeight : _resizedHeight;

            float scaleAmount = resizedWidth - (_originalWidth * 2);
            // SetImage sized both values from the same tile count, so this is normally 1 (250 /
            // 250 in the example above); a zero result is also taken as 1.
            float leftScaleX = (scaleAmount / _centerRect.Width) == 0 ? 1 : (scaleAmount / _centerRect.Width);

            float leftTranslateX = (leftScaleX - 1.0f) * _originalWidth * -0.5f;

            Matrix matrix = new Matrix();
            float x = 0;
            float y = 0;
            float x1 = _leftBitmapData.Width;

            float x2 = _originalWidth;
            float y2 = 0;
            float sizeX = _centerSize;

            // The right cap starts right after the centre: 40 + 250 = 290 in the example above.
            // Both caps are drawn at the left image's size.
            float x3 = x1 + sizeX;
            float y3 = 0;

            Graphics.BeginBitmapFill(_leftBitmapData, new Matrix(), false, false);
            Graphics.DrawRect(x, y, _originalWidth, _originalHeight);

            matrix = Matrix.ScaleTranslationMatrix(new Vector3(leftScaleX, 1, 1), new Vector3(leftTranslateX, 0, 0));

            // Repeat is on, so the tile fills the whole centre width.
            Graphics.BeginBitmapFill(_tiledBitmap, matrix, true, false);
            Graphics.DrawRect(x2, y2, sizeX, _originalHeight);

            // The fill is moved to x3 so the image starts at the rectangle's left edge rather than
            // at the origin.
            Graphics.BeginBitmapFill(_rightBitmapData, Matrix.TranslationMatrix(new Vector3(x3, y3, 0)), false, false);
            Graphics.DrawRect(x3, y3, _originalWidth, _originalHeight);
            Graphics.EndFill();
        }

        public void LoadBitmap(string firstImage, string tiledImage, string endImage, int width, int height)
        {
            _beginImagePath = firstImage;
            _tiledImagePath = tiledImage;
            _endImagePath = endImage;

            _resizedWidth = width;
            _resizedHeight = height;

            SetImage(_beginImagePath, _tiledImagePath, _endImagePath);
            _centerRect = new Rectangle(_originalWidth, 0, _centerSize, _originalHeight);

            Draw();
        }
    }
}
