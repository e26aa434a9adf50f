/*
 * Writes random vertex colours into the active meshes of the owning game object when the Randomize
 * verb runs. The four Replace flags become a channel bit mask that is passed to the mesh, so only
 * the selected channels change. Mode decides how often a new colour is drawn: once for the whole
 * object, once per mesh, or once per vertex. Each channel is drawn between the matching components
 * of MinColor and MaxColor and then clamped to 0..1.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.Linq;

namespace Game.Components.VFX
{
    class VertexColorRandomizerComponent : Component, IFastAccess
    {
        public enum ColoringMode
        {
            ByObject = 0,
            ByMesh, 
            ByVertex,
        };

        [Category("001.Mask")]
        public bool ReplaceRed { get; set; } = false;

        [Category("001.Mask")]
        public bool ReplaceGreen { get; set; } = false;
        
        [Category("001.Mask")]
        public bool ReplaceBlue { get; set; } = false;
        
        [Category("001.Mask")]
        public bool ReplaceAlpha { get; set; } = false;        

        [Category("002.Range")]
        public Vector4 MinColor { get; set; } = new Vector4(0f, 0f, 0f, 0f);

        [Category("002.Range")]
        public Vector4 MaxColor { get; set; } = new Vector4(1f, 1f, 1f, 1f);
                
        [Category("003.Mode")]
        public ColoringMode Mode { get; set; } = ColoringMode.ByObject;

        public VertexColorRandomizerComponent() : base() {}

        [Verb("Randomize")]
        public void Randomize()
        {
            // Bit mask with red 1, green 2, blue 4 and alpha 8; for example, red plus alpha gives
            // 9.
            int replaceFlags = 0;
            replaceFlags += ReplaceRed ? 1 : 0;
            replaceFlags += ReplaceGreen ? 2 : 0;
            replaceFlags += ReplaceBlue ? 4 : 0;
            replaceFlags += ReplaceAlpha ? 8 : 0;

            // Each of the three modes assigns color before it is stored, so this initial black
            // never reaches a mesh.
            Color32 color = Color32.Black;

            if (Mode == ColoringMode.ByObject)
            {
                color = GetRandomColor();
            }

            IEnumerable<MeshComponent> meshComponents = GameObject.AllActiveComponents.OfType<MeshComponent>();
            foreach (MeshComponent mesh in meshComponents)
            {
                if (mesh.Active)
                {
                    // The vertex count comes from the position array, so the colour array has
                    // exactly one entry per vertex.
                    int vertexCount = mesh.GetAllVertexPositions().Length;
                    Color32[] colorArray = new Color32[vertexCount];

                    if (Mode == ColoringMode.ByMesh)
                    {
                        color = GetRandomColor();
                    }

                    for (int i = 0; i < vertexCount; ++i)
                    {
                        if (Mode == ColoringMode.ByVertex)
                        {
                            color = GetRandomColor();
                        }
                        colorArray[i] = color;
                    }

                    // Both colour attribute sets are unshared on this mesh and then written with
                    // the same array and mask.
                    mesh.UnsharedVertexAttribute(VertexAttributes.Color0 | VertexAttributes.Color1);
                    mesh.SetAllVertexColors(colorArray, replaceFlags, VertexAttributes.Color0 | VertexAttributes.Color1);
                    // The mesh's scene node is marked dirty after the write.
                    mesh.SetTransformSceneNodePulseDirty(true);
                }
            }
        }

        private Color32 GetRandomColor()
        {
            // Clamping pins out-of-range draws; for example, a channel range of -0.5 to 0.5 yields
            // exactly 0 for any draw below zero.
            float red = GameMath.Clamp01(GameRandom.NonDeterministic.NextFloatInRange(MinColor.X, MaxColor.X));
            float green = GameMath.Clamp01(GameRandom.NonDeterministic.NextFloatInRange(MinColor.Y, MaxColor.Y));
            float blue = GameMath.Clamp01(GameRandom.NonDeterministic.NextFloatInRange(MinColor.Z, MaxColor.Z));
            float alpha = GameMath.Clamp01(GameRandom.NonDeterministic.NextFloatInRange(MinColor.W, MaxColor.W));

            // The clamped floats become a Color object, which is then converted to the Color32
            // type the mesh API takes.
            return (Color32)(new Color(red, green, blue, alpha));
        }

        public override void OnStart()
        {
        }
    }
}
