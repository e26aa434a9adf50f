/*
 * Draws a connection-state indicator: a small colored dot whose color follows the client's
 * connected state, next to a scaled logo throbber that Show and Hide start and stop. The
 * constructor adds both children hidden. SetState stores the state, redraws the dot into the same
 * sprite at a larger radius, and then decides the dot's visibility and alpha. GetStateColor reads
 * the State property, so SetState must assign State before it redraws, which it does.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;

namespace UserInterface.Controls.Throbber
{
    public class ConnectivityThrobber : ControlBase
    {
        public LogoThrobber mc_throbber;
        public Sprite mc_state;

        public Game.GameClientComponent.ClientConnectedState State { get; set; }

        public ConnectivityThrobber()
            : base()
        {
            // The dot is first drawn at radius 5 with the color for whatever State holds at
            // construction; SetState later redraws it at radius 15.
            this.mc_state = Draw.DrawCircleWithOutline(5, GetStateColor(), 0xFF000000);
            this.mc_state.Name = "mc_state";
            this.mc_state.Visible = false;
            this.AddChild(this.mc_state);

            this.mc_throbber = new LogoThrobber();
            this.mc_throbber.Name = "mc_throbber";
            this.mc_throbber.X = -150;
            this.mc_throbber.Y = -120;
            this.mc_throbber.ScaleX = this.mc_throbber.ScaleY = 0.65f;
            this.mc_throbber.Visible = false;
            this.AddChild(this.mc_throbber);
        }

        /// <summary>
        /// This is calculated manually for each Control at the time of initialization.
        /// This does not account for child controls
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {

            float localBoundsX = mc_throbber.X;
            float localBoundsY = mc_throbber.Y;
            // Width and height run from the throbber's offset back to the origin, plus 5; with X =
            // -150 and Y = -120 the result is (-150, -120, 155, 125).
            float localBoundsWidth = (this.mc_throbber.X * -1) + 5;
            float localBoundsHeight = (this.mc_throbber.Y * -1) + 5;

            return new Rectangle(localBoundsX, localBoundsY, localBoundsWidth, localBoundsHeight);
        }

        public override void Show()
        {
            this.mc_throbber.Visible = true;

            this.mc_throbber.StartAnimation();
        }

        public override void Hide()
        {
            this.mc_throbber.Visible = false;
            // Hiding also clears the throbber's tween, so the animation started in Show does not
            // keep running while invisible.
            this.mc_throbber.ClearTween();
        }

        public void SetState(Game.GameClientComponent.ClientConnectedState state)
        {
            State = state;
            // Passing mc_state as the last argument redraws into the sprite added in the
            // constructor, so no new child is created.
            Draw.DrawCircleWithOutline(15, GetStateColor(), 0xFF000000, 1F, true, mc_state);
            
            // The dot is shown only when the control is on a stage whose world reports dev; with
            // no stage it stays hidden.
            mc_state.Visible = Stage?.World.IsDev() ?? false;
            // Alpha 0 keeps the dot unseen during video capture display even when Visible is true.
            mc_state.Alpha = UserInterface.Managers.RootManager.VideoCaptureDisplay ? 0f : 1f;
        }

        private uint GetStateColor()
        {
            // Unknown states show as white.
            int result = 0xFFFFFF;
            switch (State)
            {
                case Game.GameClientComponent.ClientConnectedState.Connected:
                    result = 0x00FF00;
                    break;
                case Game.GameClientComponent.ClientConnectedState.TryingToReachServer:
                    result = 0xFF8800;
                    break;
                case Game.GameClientComponent.ClientConnectedState.Disconnected:
                    result = 0x0000FF;
                    break;
                case Game.GameClientComponent.ClientConnectedState.Reconnecting:
                    result = 0xFF00F8;
                    break;

                case Game.GameClientComponent.ClientConnectedState.Unknown:
                default:
                    result = 0xFFFFFF;
                    break;
            }

            // Adds full alpha to the RGB value; for example, Connected gives 0xFF00FF00.
            return (uint)(0xFF000000 | result);
        }
    }
}
