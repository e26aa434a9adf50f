/*
 * Draws a dotted line from one point to another by tiling the line bitmap with 10 pixel gaps along
 * a holder sprite. It then rotates the whole sprite toward the end point and clips the tiles with
 * a 5 tall mask exactly as long as the distance. Setting IsEnemi swaps the holder's colour
 * transform, which tints every tile at once.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Assets;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	#region Using Directives

    using Math = System.Math;

	#endregion
	
	internal class MultiplayerMapYourLine : Sprite
    {
        #region Fields

        private Sprite _holder;
        private BitmapBase _line1;
        private Sprite _mask;
        private bool _isEnemi;
        
        #endregion

        #region Properties

        /// <summary>
        /// Only the holder's colour transform changes here, so the rotation, tiles and mask are
        /// left as the constructor built them.
        /// </summary>
        public bool IsEnemi
        {
            get { return _isEnemi; }
            set
            {
                this._isEnemi = value;
                // The enemy tint keeps only red and alpha; setting false restores the original colours.
                _holder.ColorTransform = value
                    ? new ColorTransform(new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(1, 0))
                    : new ColorTransform(new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 0));
            }
        }
        #endregion

        #region Constructors

		public MultiplayerMapYourLine(Vector2 startingPoint, Vector2 endingPoint)
		{
			#region Argument Validation


            #endregion

            #region Set Fields

            _holder = new Sprite();
            _holder.Name = "holder";
            AddChild(_holder);

            // Taking the square root of the squared distance gives the length the tiles and the
            // mask must cover.
            var distance = Math.Sqrt(startingPoint.DistanceSq(endingPoint));
            // Atan only returns angles from -90 to 90 degrees, so it cannot tell a line going
            // right from one going left on its own.
            RotationZ = (float)(Math.Atan((endingPoint.Y - startingPoint.Y) / (endingPoint.X - startingPoint.X)) * 180 / Math.PI);
            
            // When the end lies left of the start, adding 180 turns the line around; from (0,0) to
            // (-10,0), Atan gives 0 and RotationZ becomes 180.
            if (endingPoint.X-startingPoint.X < 0)
            {
                RotationZ += 180;
            }

            _line1 = new BitmapBase(debug.MultiplayerMapYourLine);
            _line1.Name = "line1";
            _holder.AddChild(_line1);

            // With a distance of 250 and a tile width of 100, count is 3, so the loop adds tiles 2
            // and 3 at X 110 and 220 after the first at 0.
            var count = Math.Ceiling((distance / _line1.Width));

            var X = _line1.Width + 10;

            // The loop starts at 1 because the first tile is already placed at X 0, so count tiles
            // exist in all.
            for (var i = 1; i < count; ++i)
            {
                var line = new BitmapBase(debug.MultiplayerMapYourLine);
                line.Name = "line" + (i + 1);
                line.X = X;
                _holder.AddChild(line);

                X += _line1.Width + 10;
            }

            // The tiles can run past the distance (the example ends at 320), so this rectangle,
            // distance long and 5 tall, trims them to the exact length.
            _mask = Draw.DrawRectangle((float)distance, 5, 0, null);
            _mask.Name = "mask";
            // The mask is a child of the rotated sprite, so it turns with the tiles and stays
            // lined up with them.
            AddChild(_mask);

            _holder.Mask = _mask;

			#endregion
			
			#region Epilogue

			#endregion
		}

        #endregion
	}
}
