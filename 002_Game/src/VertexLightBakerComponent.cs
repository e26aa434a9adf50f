/*
 * Applies baked per-vertex light colours to static geometry batches, reading one file per batch.
 * Each file name is built from the static geometry path, the last segment of the active light rig
 * path and the batch index. Loading runs on the Load verb and after every static batch reload
 * while the component is started. OnStart subscribes to that event and OnStop unsubscribes.
 * Constructor and finalizer share a locked reference count that keeps the second vertex colour
 * stream requested while any instance is alive. MaxLightIntensity is mirrored into a global shader
 * parameter. The component also offers cinematic clips as bake choices and helpers that
 * temporarily enable disabled objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using glitch.graphics;
using System.ComponentModel;
using System.IO;
using glitch.scene;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Component("Lighting/Vertex Light Baker", false)]
    public class VertexLightBakerComponent : Component, IBakeable
    {
        /// <summary>
        /// Records objects that SetAllGameObjectsEnable switched on, so
        /// RestoreGameObjectsEnableState can switch exactly those back off.
        /// </summary>
        List<GameObject> GameObjectsToDisable = new List<GameObject>();
        /// <summary>
        /// Must equal the first Int32 of a colour file for its data to be applied.
        /// </summary>
        static readonly int FileVersion = 2;

        private bool useBaseFileName;

        /// <summary>
        /// Counter and lock are shared by all instances; the lock is needed because finalizers run
        /// on a separate thread from constructors.
        /// </summary>
        static readonly object vertexColorStreamLock = new object();
        static int vertexColorStreamUsers;

        public VertexLightBakerComponent()
        {
            // Requests the second vertex colour stream for the component's lifetime; the finalizer
            // of the last live instance turns it off again.
            lock (vertexColorStreamLock)
            {
                vertexColorStreamUsers++;
                ColladaFactory.SetNeedVertexColor1Stream(true);
            }
            if (MainLoop.IsEditor)
                ColladaFactory.SetCustomHardwareTransformFeedbackeffect("TransformSceneNode.bdae");
        }

        ~VertexLightBakerComponent()
        {
            lock (vertexColorStreamLock)
            {
                // Only the instance that brings the count to zero turns the stream off.
                if (--vertexColorStreamUsers == 0)
                    ColladaFactory.SetNeedVertexColor1Stream(false);
            }
        }

        protected override void OnCreate()
        {
            // Pushes the current intensity on creation so the shader parameter exists even if the
            // property is never set.
            Ixtarex.Engine.Material.AddGlobalParameter("maxLightIntensity", typeof(float)).SetValue(MaxLightIntensity);
        }

        public override void OnStart()
        {
            base.OnStart();

            if (World.StaticBatchingComponent != null)
            {
                // Re-applies colours after each batch reload; OnStop removes the same handler so
                // repeated start/stop cycles do not stack subscriptions.
                World.StaticBatchingComponent.OnPostReloadBatch += InitMeshVertexColor;
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            if (World.StaticBatchingComponent != null)
            {
                World.StaticBatchingComponent.OnPostReloadBatch -= InitMeshVertexColor;
            }
        }

        void InitMeshVertexColor()
        {
            if (ActiveLightRig != null)
                LoadVertexColors();
        }

        public void Save()
        {

        }

        [Verb("Load")]
        public void Load()
        {
            if (ActiveLightRig != null)
                LoadVertexColors();
        }

        /// <summary>
        /// With StaticGeoFilePath "levels/a", rig path "Root/Rigs/Day" and i = 3, this gives
        /// "levels/a_Day_3.vcbin".
        /// </summary>
        string GetSaveFilePath(int i)
        {
            if (World.StaticBatchingComponent != null && ActiveLightRig != null)
                return string.Format("{0}_{1}_{2}.vcbin", World.StaticBatchingComponent.StaticGeoFilePath, ActiveLightRig.Path.Split('/').Last(), i);
            return "";
        }

        public void SaveVertexColors()
        {

        }

        /// <summary>
        /// Walks every batch scene node and skips batches whose file does not exist. A file holds
        /// an Int32 version, an Int32 hash, an Int32 byte count and then that many bytes, which go
        /// to SetAllVertexColors for batch i.
        /// </summary>
        public void LoadVertexColors()
        {
            if (World.StaticBatchingComponent != null && ActiveLightRig != null)
            {
                for (int i = 0; i < World.StaticBatchingComponent.GetBatchSceneNodesCount(); i++)
                {
                    string currentSaveFilePath = "";
                    if (World.StaticBatchingComponent != null && ActiveLightRig != null)
                        currentSaveFilePath = string.Format("{0}_{1}_{2}.vcbin", World.StaticBatchingComponent.StaticGeoFilePath, ActiveLightRig.Path.Split('/').Last(), i);
                    if (TalrolinStream.Exists(currentSaveFilePath))
                    {
                        try
                        {
                            using (AssetStream f = AssetStream.OpenRead(currentSaveFilePath, false))
                            using (BinaryReader br = new BinaryReader(f))
                            {
                                int thisFileVersion = br.ReadInt32();
                                if (FileVersion != thisFileVersion)
                                    break;

                                var hash = br.ReadInt32();
                                var length = br.ReadInt32();

                                var temp = new byte[length];
                                br.Read(temp, 0, length);

                                World.StaticBatchingComponent.SetAllVertexColors(i, temp);
                            }
                        }
                        finally
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recurses depth-first over a copied child list and records only objects that were
        /// disabled, so objects already enabled are left alone on restore.
        /// </summary>
        private void SetAllGameObjectsEnable(GameObject obj)
        {
            if (!obj.Enabled)
            {
                GameObjectsToDisable.Add(obj);
                obj.Enabled = true;
            }
            foreach (var ch in obj.Children.ToList())
            {
                SetAllGameObjectsEnable(ch);
            }
        }

        private void RestoreGameObjectsEnableState()
        {
            foreach (var go in GameObjectsToDisable)
            {
                go.Enabled = false;
            }
            // Clearing makes a second restore call a no-op until the next enable pass.
            GameObjectsToDisable.Clear();
        }

        private void RefreshVertexColors()
        {
            // For every mesh in the world, marks its transform scene node dirty and turns off
            // automatic culling.
            World.Root.AllComponents.OfType<MeshComponent>().ForEach((m) =>
            {
                m.SetTransformSceneNodePulseDirty(true);
                m.SetAutomaticCulling(E_CULLING_TYPE.ECT_NO_CULLING);
            });
        }

        public bool UseBaseFileName
        {
            get
            {
                return useBaseFileName;
            }
            set
            {
                if (useBaseFileName != value)
                {
                    useBaseFileName = value;
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return false;
            }
        }

        private float m_maxLightIntensity = 0;
        /// <summary>
        /// Reads and writes go through the global LightManagerGameComponent: with no manager, the
        /// getter returns null and the setter does nothing.
        /// </summary>
        private GameObject ActiveLightRig
        {
            get
            {
                return World.GetGlobalComponent<LightManagerGameComponent>()?.ActiveLightRig;
            }
            set
            {
                if (World.GetGlobalComponent<LightManagerGameComponent>() != null)
                    World.GetGlobalComponent<LightManagerGameComponent>().ActiveLightRig = value;
            }
        }

        [Verb("Save")]
        public void Bake()
        {

        }

        [Category("003.LightRig")]
        public float MaxLightIntensity
        {
            get { return m_maxLightIntensity; }
            // Each assignment updates the global "maxLightIntensity" shader parameter.
            set
            {
                m_maxLightIntensity = value;
                Material.AddGlobalParameter("maxLightIntensity", typeof(float)).SetValue(m_maxLightIntensity);
            }
        }

        public static Func<GameObject, HashSum> GetGameLightHash;

        public class CinClip
        {
            public CinematicComponent Cin = null;
            public String Clip = "";

            public CinClip()
            {
                Cin = null;
                Clip = "";
            }

            public CinClip(CinematicComponent cin, string clip)
            {
                Cin = cin;
                Clip = clip;
            }

            /// <summary>
            /// Two clips are equal when they reference the same CinematicComponent and have equal
            /// clip names, so two default instances with null Cin and "" compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var c = obj as CinClip;
                if (c == null)
                    return false;
                if (this.Cin == c.Cin && this.Clip == c.Clip)
                    return true;
                return false;
            }
        }

        private CinClip currentBakingClip = new CinClip(null, "");
        [Category("003.Baking Cinematic"), Choice("CinematicClips")]
        public CinClip CurrentBakingClip
        {
            get { return currentBakingClip; }
            set { currentBakingClip = value; }
        }

        public Dictionary<string, CinClip> CinematicClips
        {
            get
            {
                // Builds a new dictionary on every read, keyed "object path + space + clip name".
                // ToDictionary throws if two entries produce the same key, and adding "None"
                // throws if that key already exists.
                var clips = World.Root.AllComponents.OfType<CinematicComponent>()
                    .SelectMany(p => p.Cinematic.Clips, (p, clip) => new { Name = p.GameObject.Path + " " + clip.Name, Clip = new CinClip(p, clip.Name) })
                    .ToDictionary(x => x.Name, x => x.Clip);
                clips.Add("None", new CinClip(null, ""));
                return clips;
            }
        }

    }
}
