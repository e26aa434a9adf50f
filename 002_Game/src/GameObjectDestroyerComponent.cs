/*
 * Adds a scriptable Destroy method that destroys the game object holding this component.
 */
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    internal class GameObjectDestroyerComponent : Ixtarex.Engine.Component
    {
        [Scriptable]
        public void Destroy()
        {
            this.GameObject.Destroy();
        }
    }
}
