/*
 * Draws a filled, outlined rounded rectangle with a triangular pointer on one side onto its own
 * Graphics. SetProperties stores size, corner, colour and pointer settings. Draw traces the
 * outline clockwise from the top-left corner, inserts the pointer on the chosen edge and records
 * its tip in PivotX and PivotY. The parameterless constructor draws nothing, so SetProperties and
 * then Draw must be called before anything appears.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;

namespace UserInterface.Controls.Background
{
    [AddINotifyPropertyChangedInterface]
    [AddFastAccess]
    public class TooltipBackground : Sprite
    {
        /// <summary>
        /// Selects the edge that carries the pointer; Draw runs only the helper for that edge.
        /// </summary>
        public enum Pivot : int
        {
            TOP,
            RIGHT,
            BOTTOM,
            LEFT
        }

        #region > PROPERTIES ---------------------------------------------------------------

        /// <summary>
        /// Tip of the pointer in local coordinates, updated only when Draw runs and 0 before that.
        /// </summary>
        public float PivotX
        {
            get { return _pivotX; }
            private set { _pivotX = value; }
        }
        public float PivotY
        {
            get { return _pivotY; }
            private set { _pivotY = value; }
        }

        #endregion

        #region > DECLARATIONS -------------------------------------------------------------

        protected float _pivotX, _pivotY, _pivotSizeX, _pivotSizeY, _pivotRatio;
        protected Pivot _pivot;

        protected Color32 _color, _lineColor;
        protected float _lineThickness;
        protected float _width;
        protected float _height;
        protected float _ellipseWidth;
        protected float _ellipseHeight;

        protected Sprite _canvas;

        #endregion

        #region > METHODS ------------------------------------------------------------------

        public TooltipBackground()
        {
            this._canvas = this;
        }

        public TooltipBackground(float width, float height, float ellipseWidth, float ellipseHeight,
                                 uint color = 0xFFFFFFFF, uint lineColor = 0xFF000000, float lineThickness = 2,
                                 Pivot pivot = Pivot.TOP, float pivotSizeX = 20, float pivotSizeY = 20, float pivotRatio = .25f)
        {
            this._canvas = this;

            // The constructor's pivotRatio default is .25, while SetProperties called alone
            // defaults to .5, so the pointer lands at a quarter or at the middle of its edge
            // depending on the entry point.
            this.SetProperties(width, height, ellipseWidth, ellipseHeight, color, lineColor, lineThickness, pivot, pivotSizeX, pivotSizeY, pivotRatio);

            Draw();
        }

        public void Clear()
        {
            _canvas.Graphics.Clear();
        }

        public void SetProperties(float width, float height, float ellipseWidth, float ellipseHeight, uint color = 0xFFFFFFFF, uint lineColor = 0xFF000000, float lineThickness = 2, Pivot pivot = Pivot.TOP, float pivotSizeX = 20, float pivotSizeY = 20, float pivotRatio = .5f)
        {
            _pivot = pivot;
            // Colours are packed ARGB, so the defaults are an opaque white fill and an opaque
            // black outline.
            _color = Ixtarex.Engine.Color32.FromARGB(color);
            _lineColor = Ixtarex.Engine.Color32.FromARGB(lineColor);
            _lineThickness = lineThickness;
            _width = width;
            _height = height;
            _ellipseWidth = ellipseWidth;
            _ellipseHeight = ellipseHeight;
            _pivotSizeX = pivotSizeX;
            _pivotSizeY = pivotSizeY;
            _pivotRatio = pivotRatio;

            _canvas.Graphics.EnableAntiAliasing = true;
        }

        public void Draw()
        {
            float baseX = 0;
            float baseY = 0;

            Graphics tool = _canvas.Graphics;

            tool.Clear();

            tool.BeginFill(_color);
            tool.LineStyle(_lineColor, _lineThickness);

            // Only corner A moves the pen; every later segment continues the same path, which
            // EndFill then fills as one shape.
            DrawEllipseRegion(baseX, baseY, _ellipseWidth, _ellipseHeight, 180, 270);   // A

            // Each pointer is drawn right after the corner that begins its edge, so its vertices
            // follow the clockwise direction of travel.
            if (_pivot == Pivot.TOP)
                DrawTopPivot(tool);

            // ellipseWidth and ellipseHeight are the full corner sizes, so the radius is half of
            // each: with ellipseWidth 20, corner A is centred at (10, 10) and ends on the top edge
            // at (10, 0).
            tool.LineTo(baseX + _width - _ellipseWidth, baseY);

            DrawEllipseRegion(baseX + _width - _ellipseWidth, baseY, _ellipseWidth, _ellipseHeight, 270, 360, false);    // B

            if (_pivot == Pivot.RIGHT)
                DrawRightPivot(tool);

            tool.LineTo(baseX + _width, baseY + _height - _ellipseHeight);

            DrawEllipseRegion(baseX + _width - _ellipseWidth, baseY + _height - _ellipseHeight, _ellipseWidth, _ellipseHeight, 0, 90, false); // C

            if (_pivot == Pivot.BOTTOM)
                DrawBottomPivot(tool);

            tool.LineTo(baseX + _ellipseWidth, baseY + _height);

            DrawEllipseRegion(baseX, baseY + _height - _ellipseHeight, _ellipseWidth, _ellipseHeight, 90, 180, false);   // D

            if (_pivot == Pivot.LEFT)
                DrawLeftPivot(tool);

            tool.LineTo(baseX, baseY + _ellipseHeight);

            tool.EndFill();
        }

        private void DrawTopPivot(Graphics tool)
        {
            // With width 200 and ratio .25 the base centre is 50, the base spans x 40 to 60 on y
            // 0, and the tip is at (50, -20) for the default size.
            float baseXPos = _width * _pivotRatio;

            tool.LineTo(baseXPos - (_pivotSizeX * .5f), 0);
            tool.LineTo(baseXPos, -_pivotSizeY);
            tool.LineTo(baseXPos + (_pivotSizeX * .5f), 0);

            PivotX = baseXPos;
            PivotY = -_pivotSizeY;
        }

        private void DrawBottomPivot(Graphics tool)
        {
            float baseXPos = _width * _pivotRatio;

            // Vertices run right to left because the bottom edge is traced that way; the left and
            // right helpers likewise follow the upward and downward edges.
            tool.LineTo(baseXPos + _pivotSizeX * .5f, _height);
            tool.LineTo(baseXPos, _height + _pivotSizeY);
            tool.LineTo(baseXPos - _pivotSizeX * .5f, _height);

            PivotX = baseXPos;
            PivotY = _height + _pivotSizeY;
        }

        private void DrawLeftPivot(Graphics tool)
        {
            float baseYPos = _height * _pivotRatio;

            tool.LineTo(0, baseYPos + _pivotSizeY * .5f);
            tool.LineTo(-_pivotSizeX, baseYPos);
            tool.LineTo(0, baseYPos - _pivotSizeY * .5f);

            PivotX = -_pivotSizeX;
            PivotY = baseYPos;
        }

        private void DrawRightPivot(Graphics tool)
        {
            float baseYPos = _height * _pivotRatio;

            tool.LineTo(_width, baseYPos - _pivotSizeY * .5f);
            tool.LineTo(_width + _pivotSizeX, baseYPos);
            tool.LineTo(_width, baseYPos + _pivotSizeY * .5f);

            PivotX = _width + _pivotSizeX;
            PivotY = baseYPos;
        }

        private void DrawEllipseRegion(float x, float y, float width, float height, float startAngleDeg, float endAngleDeg, bool moveTo = true)
        {
            Graphics tool = _canvas.Graphics;

            // Angles are in degrees with y pointing down, so 270 is the top of the ellipse and 90
            // the bottom.
            double startAngle = startAngleDeg * Math.PI / 180;
            double endAngle = endAngleDeg * Math.PI / 180;

            float halfWidth = width / 2;
            float halfHeight = height / 2;

            float cx = x + halfWidth;
            float cy = y + halfHeight;

            // Each corner is approximated by straight segments every 5 degrees, which is 18 steps
            // for a 90-degree arc.
            float samplingAngle = (float)(5.0f * Math.PI / 180);

            if (moveTo)
                tool.MoveTo((float)(cx + halfWidth * Math.Cos(startAngle)), (float)(cy + halfHeight * Math.Sin(startAngle)));

            // The step is added up in floating point, so the sample at endAngle itself can be
            // skipped if the sum overshoots slightly; the next LineTo in Draw then joins from the
            // previous sample. If startAngle exceeds endAngle, no segment is drawn.
            for (double i = startAngle; i <= endAngle; i += samplingAngle)
                tool.LineTo((float)(cx + halfWidth * Math.Cos(i)), (float)(cy + halfHeight * Math.Sin(i)));
        }

        #endregion
    }
}
