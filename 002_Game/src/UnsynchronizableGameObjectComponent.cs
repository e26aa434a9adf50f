/*
 * Empty component type registered as Network/UnsynchronizableGameObject; its attributes alone
 * define its behaviour.
 */
using Ixtarex.Engine;

namespace Game
{
    [Ixtarex.Engine.Component("Network/UnsynchronizableGameObject", editorInstantiation: false)]
    [KeepInHeadlessMode(true)]
    public class UnsynchronizableGameObjectComponent : Component
    {
    }
}
