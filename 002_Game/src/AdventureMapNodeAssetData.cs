/*
 * Describes one asset drawn on an adventure map node: whether it is 2D or 3D, its kind, the node
 * condition and difficulty it applies to, its offset, scale and rotation, the path it loads from,
 * and whether it sits on the icon and loops its animation. It holds plain settable properties and
 * has no behaviour.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Util;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Ixtarex.Engine.Math;

namespace Game
{
    public class AdventureMapNodeAssetData
    {
        public enum NodeAssetGraphic
        {
            Graphic2D,
            Graphic3D
        }
        public enum NodeAssetCategory
        {
            ChampionPortrait,
            BossPortrait,
            ChampionCharacter,
            IconImage,
            VFX
        }
        public enum NodeAssetTrigger
        {
            Completed,
            Unlocked,
            Locked
        }

        public NodeAssetGraphic GraphicType { get; set; }
        public NodeAssetCategory AssetType { get; set; }
        public NodeAssetTrigger ConditionType { get; set; }
        public Difficulty DifficultyType { get; set; }

        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public float Scale { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public string AssetPath { get; set; }
        public bool IsOnIcon { get; set; }
        public bool AnimationLoop { get; set; }

    }
}
