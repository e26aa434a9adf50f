/*
 * Describes a selectable target by its shape (a near-circular test and a radius), its transform
 * and game object, and whether it can be selected at all or by a given character.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Define an interface for selectable object
    /// </summary>
    public interface ISelectable
    {
        bool IsNearlyCircular();
        float GetRadius();

        TransformComponent Transform { get; }
        GameObject GameObject { get; }
        bool CanBeSelected { get; }

        bool CanBeSelectedBy(CharacterComponent character, bool mustSee);     
    }
}
