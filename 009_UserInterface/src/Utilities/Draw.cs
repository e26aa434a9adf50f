/*
 * Draws vector shapes into a Sprite's Graphics: filled, outlined and rounded rectangles, circles,
 * filled or bitmap-textured arcs, and single lines. It can also rasterise any display object into
 * a bitmap. Most methods take an optional target sprite, create a new one when it is null, and
 * return the sprite they drew on, so one sprite can be reused or built up over several calls.
 * Overloads that take loose coordinates build a Rectangle or pass the origin and forward to one
 * method per shape. The rectangle, outline and arc methods add to whatever the target already
 * holds, while the circle methods clear it first.
 */
using System;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Components;

namespace UserInterface.Utilities
{
    public class Draw
    {
        public static Sprite DrawRectangle(float width, float height, uint color = uint.MinValue, Sprite target = null)
        {
            return DrawRectangle(new Rectangle(0f, 0f, width, height), color, target);
        }

        public static Sprite DrawRectangle(float x, float y, float width, float height, uint color = uint.MinValue, Sprite target = null)
        {
            return DrawRectangle(new Rectangle(x, y, width, height), color, target);
        }

        /// <summary>
        /// The color is passed to BeginFill as it is, without the Color32.FromARGB conversion used
        /// by the outlined variants.
        /// </summary>
        public static Sprite DrawRectangle(Rectangle bounds, uint color = uint.MinValue, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            target.Graphics.BeginFill(color);
            target.Graphics.DrawRect(bounds);
            target.Graphics.EndFill();

            return target;
        }

        public static Sprite DrawRectangleWithOutline(float x, float y, float width, float height, uint color = uint.MinValue, uint lineColor = uint.MinValue, float lineThickness = 1f,
                                                                                                                                        bool enableAntiAliasing = true, Sprite target = null)
        {
            return DrawRectangleWithOutline(new Rectangle(x, y, width, height), color, lineColor, lineThickness, enableAntiAliasing, target);
        }

        public static Sprite DrawRectangleWithOutline(Rectangle bounds, uint color = uint.MinValue, uint lineColor = uint.MinValue, float lineThickness = 1f, bool enableAntiAliasing = true, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            Graphics graphics = target.Graphics;

            // Both the fill and the line colors are read as packed ARGB values through
            // Color32.FromARGB before they are applied.
            graphics.EnableAntiAliasing = enableAntiAliasing;
            graphics.BeginFill(Ixtarex.Engine.Color32.FromARGB(color));
            graphics.LineStyle(Ixtarex.Engine.Color32.FromARGB(lineColor), lineThickness);
            graphics.DrawRect(bounds);
            graphics.EndFill();

            return target;
        }

        public static Sprite DrawRoundRectangle(float width, float height, float ellipse = 30f, uint color = uint.MinValue, Sprite target = null)
        {
            return DrawRoundRectangle(new Rectangle(0f, 0f, width, height), ellipse, color, target);
        }

        public static Sprite DrawRoundRectangle(float x, float y, float width, float height, float ellipse = 30f, uint color = uint.MinValue, Sprite target = null)
        {
            return DrawRoundRectangle(new Rectangle(x, y, width, height), ellipse, color, target);
        }

        public static Sprite DrawRoundRectangle(Rectangle bounds, float ellipse = 30f, uint color = uint.MinValue, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            // Anti-aliasing is always on here. A 1-pixel line in the fill color is traced around
            // the shape, so the edge matches the fill.
            target.Graphics.EnableAntiAliasing = true;
            target.Graphics.BeginFill(color);
            target.Graphics.LineStyle(color, 1);
            target.Graphics.DrawRoundRect(bounds, ellipse, -1);
            target.Graphics.EndFill();

            return target;
        }

        public static Sprite DrawOutline(float width, float height, float ellipse, uint color = uint.MinValue, float lineThickness = 1, Sprite target = null)
        {
            return DrawOutline(new Rectangle(0f, 0f, width, height), ellipse, color, lineThickness, target);
        }

        public static Sprite DrawOutline(Rectangle bounds, float ellipse, uint color = uint.MinValue, float lineThickness = 1, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            // The frame is built from four filled strips instead of a line style. The top and
            // bottom strips are inset by lineThickness on each side so they do not overlap the
            // full-height side strips. For bounds of 100×50 at X=0 with thickness 2, the top strip
            // spans x 2–98 with width 96, and the side strips are 2 wide and 50 tall at x 0 and x
            // 98.
            target.Graphics.BeginFill(color);
            target.Graphics.DrawRect(bounds.X + lineThickness, bounds.Y, bounds.Width - lineThickness * 2.0f, lineThickness);
            target.Graphics.DrawRect(bounds.X, bounds.Y, lineThickness, bounds.Height);
            target.Graphics.DrawRect(bounds.Right - lineThickness, bounds.Y, lineThickness, bounds.Height);
            target.Graphics.DrawRect(bounds.X + lineThickness, bounds.Bottom - lineThickness, bounds.Width - lineThickness * 2.0f, lineThickness);
            target.Graphics.EndFill();
            return target;
        }

        public static Sprite DrawCircle(float radius, uint color = uint.MinValue, Sprite target = null)
        {
            return DrawCircle(0f, 0f, radius, color, target);
        }

        public static Sprite DrawCircle(float x, float y, float radius, uint color = uint.MinValue, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            // Clearing first means a reused target shows only this circle and none of its earlier
            // drawing.
            target.Graphics.Clear();
            target.Graphics.BeginFill(color);
            target.Graphics.DrawCircle(x, y, radius);
            target.Graphics.EndFill();

            return target;
        }

        public static Sprite DrawCircleWithOutline(float radius, uint color = 0xFF000000, uint lineColor = 0xFF000000, float lineThickness = 1f, bool enableAntiAliasing = true, Sprite target = null)
        {
            return DrawCircleWithOutline(0f, 0f, radius, color, lineColor, lineThickness, enableAntiAliasing, target);
        }

        public static Sprite DrawCircleWithOutline(float x, float y, float radius, uint color = 0xFF000000, uint lineColor = 0xFF000000, float lineThickness = 1f, bool enableAntiAliasing = true, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            target.Graphics.Clear();
            target.Graphics.EnableAntiAliasing = enableAntiAliasing;
            target.Graphics.BeginFill(Ixtarex.Engine.Color32.FromARGB(color));
            target.Graphics.LineStyle(Ixtarex.Engine.Color32.FromARGB(lineColor), lineThickness);
            target.Graphics.DrawCircle(x, y, radius);
            target.Graphics.EndFill();

            return target;
        }

        public static Sprite DrawArc(float radius, float startAngle, float endAngle, uint color = 0xFF000000, uint lineColor = 0xFF000000, float lineThickness = 0f, bool enableAntiAliasing = true, float drawingDist = 1f, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            Graphics graphics = target.Graphics;

            graphics.EnableAntiAliasing = enableAntiAliasing;
            graphics.BeginFill(Ixtarex.Engine.Color32.FromARGB(color));
            graphics.LineStyle(Ixtarex.Engine.Color32.FromARGB(lineColor), lineThickness);

            // Both angles are converted from degrees to radians, and the step is drawingDist
            // degrees, also in radians.
            double angle = startAngle * Math.PI / 180;
            double angleEnd = endAngle * Math.PI / 180;

            float radians = drawingDist * (float)Math.PI / 180;

            // With startAngle 0, endAngle 90 and drawingDist 1, the loop places roughly 91 points
            // on the circle of the given radius around the origin. Because the step is added
            // repeatedly, the last point can fall short of endAngle by less than one step. When
            // startAngle is greater than endAngle, no points are drawn.
            for (double i = angle; i <= angleEnd; i += radians)
            {
                graphics.LineTo((float)(radius * Math.Cos(i)), (float)(radius * Math.Sin(i)));
            }

            graphics.EndFill();

            return target;
        }

        public static Sprite DrawArc(BitmapData source, float radius, float startAngle, float endAngle, bool enableAntiAliasing = true, float drawingDist = 1f, Sprite target = null)
        {
            if (target == null)
            {
                target = new Sprite();
            }

            Graphics graphics = target.Graphics;

            graphics.EnableAntiAliasing = enableAntiAliasing;
            // The texture is shifted by half its size so that its centre lines up with the origin,
            // which is also the centre of the arc.
            graphics.BeginBitmapFill(source, Matrix.TranslationMatrix(new Ixtarex.Engine.Vector3(-source.Width * 0.5f, -source.Height * 0.5f, 0)), false);

            double angle = startAngle * Math.PI / 180;
            double angleEnd = endAngle * Math.PI / 180;

            float radians = drawingDist * (float)Math.PI / 180;

            for (double i = angle; i <= angleEnd; i += radians)
            {
                graphics.LineTo((float)(radius * Math.Cos(i)), (float)(radius * Math.Sin(i)));
            }

            graphics.EndFill();

            return target;
        }

        public static Sprite DrawLine(float lineWidth = 0, float lineHeight = 0, int lineThickness = 1, uint lineColor = uint.MinValue)
        {
            // A new sprite is always created here, and the line starts at its origin.
            Sprite drawRepresentation = new Sprite();
            drawRepresentation.Graphics.LineStyle(lineColor, lineThickness);
            drawRepresentation.Graphics.MoveTo(0, 0);

            // Only one direction is drawn, and a positive lineWidth takes priority over
            // lineHeight. If both are zero or less, the sprite holds only the MoveTo.
            if (lineWidth > 0)
            {
                drawRepresentation.Graphics.LineTo(lineWidth, 0);
            }
            else if (lineHeight > 0)
            {
                drawRepresentation.Graphics.LineTo(0, lineHeight);
            }

            return drawRepresentation;
        }

        /// <summary>
        /// The source's content is rendered into a transparent bitmap and wrapped in a BitmapBase,
        /// which is placed so that it sits over the original.
        /// </summary>
        public static BitmapBase ConvertToBitmap(DisplayObject source)
        {
            BitmapBase bitmapBase = new BitmapBase();
            // Content whose local bounds start at negative coordinates is shifted to the bitmap's
            // top-left corner. For example, LocalBounds.X of -10 is drawn 10 pixels to the right.
            Matrix targetMatrix = Matrix.TranslationMatrix(new Ixtarex.Engine.Vector3(-source.LocalBounds.X, -source.LocalBounds.Y, 0f));

            // The pixel size is Width and Height cut down to whole numbers, so any fractional part
            // is lost.
            var bitmapData = new BitmapData((int)source.Width, (int)source.Height, true);

            bitmapData.Draw(source, targetMatrix);

            bitmapBase.Bitmap.BitmapData = bitmapData;
            // The opposite offset moves the bitmap back, so in the example above the image sits at
            // x -10, where the original content began.
            bitmapBase.Bitmap.Matrix = Matrix.TranslationMatrix(new Ixtarex.Engine.Vector3(source.LocalBounds.X, source.LocalBounds.Y, 0f));

            return bitmapBase;
        }
    }
}
