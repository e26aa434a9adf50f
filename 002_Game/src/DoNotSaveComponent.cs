/*
 * Runs the base creation step, then sets its game object's CanSave to false.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    internal class DoNotSaveComponent : Ixtarex.Engine.Component
    {
        protected override void OnCreate()
        {
            base.OnCreate();

            this.GameObject.CanSave = false;
        }
    }
}
