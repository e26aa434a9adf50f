/*
 * Finds the characters that may lie inside a targeting shape; the result is only a candidate set,
 * not an exact shape test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.TargetingShapes;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game
{
    static class GridComponentShapeExtension
    {
        public static IEnumerable<CharacterComponent> FindPotentialCharactersForShape(this GridComponent grid, BaseTargetingShape shape, Vector3 dir, Vector3 basePosition, Func<CharacterComponent, bool> testFunction = null)
        {
            // With a grid, only characters in cells overlapping the shape's bounding box are
            // searched; without one, every character is checked, and a null test function lets all
            // of them through.
            if (grid.HasGrid)
            {
                return grid.FindCharactersInCellsOverlappingAABB(shape.GetAABB(dir, basePosition), testFunction);
            }
            
            return grid.GetAllCharacters().Where(c => testFunction?.Invoke(c) ?? true);
        }
    }
}
