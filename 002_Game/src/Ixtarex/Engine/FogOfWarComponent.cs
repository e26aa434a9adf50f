/*
 * Renders a fog-of-war mask: other code registers circular reveal areas through AddItem, and the
 * component draws one square quad per area on its own render layer. While that layer draws, output
 * is redirected into a square alpha-only render target seen through the configured Camera. Shaders
 * reach the target and settings through global material parameters. The item list is emptied in
 * every OnUpdate, so reveal areas must be re-added each frame. Layer event handlers are hooked in
 * OnActivate and unhooked in Disable; the begin handler pushes the target and the end handler pops
 * it and restores the camera that last rendered this mesh.
 */
using System;
using Ixtarex;
using System.Collections.Generic;
using System.ComponentModel;
using Debug = Ixtarex.GLogger;

using glitch.core;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	[Component("Graphics/FogOfWar", false)]
	class FogOfWarComponent : MeshComponent
	{
		/// <summary>
		/// A reveal area stored relative to this object with Y flattened to 0; radius is half the
		/// side of its quad.
		/// </summary>
		private struct Item
		{
			public Vector3 position;
			public float radius;

			public Item(Vector3 p, float r)
			{
				position = p;
				radius = r;
			}
		}

		private struct Vertex
		{
			[VertexPosition]
			public Vector3 Position;

			[VertexColor(0)]
			public Color32 Color;

			[VertexTexture(0)]
			public Vector2 TexCoord0;
		}

		[Category("001.Debug")]
		public bool DisplayFogInEditor
		{
			get
			{
				return displayFogInEditor;

			}
			set
			{
				displayFogInEditor = value;

				// Only in the editor with the world stopped and the flag off is the global fog
				// colour forced to white; otherwise the chosen colour is applied.
				if (MainLoop.IsEditor && !World.IsRunning && !displayFogInEditor)
				{
					Material.GetGlobalParameter("FogOfWarColor").SetValue(Color.White);
				}
				else
				{
					Material.GetGlobalParameter("FogOfWarColor").SetValue(color);
				}
			}
		}

		[Category("002.Projector")]
		public CameraComponent Camera { get; set; }

		[Category("002.Projector")]
		public int Size { get; set; } = 128;

		[Category("003.Display")]
		public Color Color
		{
			get
			{
				return color;

			}
			set
			{
				color = value;
				Material.GetGlobalParameter("FogOfWarColor").SetValue(color);
				// Editing the colour outside play turns editor display on, keeping the flag
				// consistent with the colour just applied.
				if (MainLoop.IsEditor && !World.IsRunning)
				{
					displayFogInEditor = true;
				}
			}
		}

		[Category("003.Display")]
		public Vector2 HeightParameters
		{
			get
			{
				return heightParameters;

			}
			set
			{
				heightParameters = value;
				Material.GetGlobalParameter("FogOfWarParameters").SetValue(heightParameters);
				if (MainLoop.IsEditor && !World.IsRunning)
				{
					displayFogInEditor = true;
				}
			}
		}

		[Category("004.AdditionalMask")]
		public MeshComponent Mask { get; set; }

		public RenderTarget Target { get; private set; }

		IMeshPart<Vertex> part;
		Vertex[] vertices;
		int[] indices;

		/// <summary>
		/// Render layer shared by this mesh and the Mask; begin and end events for this layer
		/// switch the render target.
		/// </summary>
		public static int FogOfWarLayer { get; private set; } = -50;

		bool displayFogInEditor;

		CameraComponent previousCamera;
		Color color = Color.Black;
		Vector2 heightParameters = Vector2.Up;

		MaterialComponent material;
		List<Item> items = new List<Item>();

		/// <summary>
		/// Set only when a target was pushed, so the end handler pops exactly what the begin
		/// handler pushed.
		/// </summary>
		bool wasPushed;
		/// <summary>
		/// List capacity the vertex and index buffers were sized for; a mismatch forces a rebuild.
		/// </summary>
		int previousCapacity;

		protected override void OnCreate()
		{
			GeometryFactory.CreateEmpty(this);

			UserData.ClearLayers();
			UserData.AddLayer(FogOfWarLayer);

			var noCulling = glitch.scene.E_CULLING_TYPE.E_CT_NONE;

			// Culling is off so the quads are drawn whatever their bounds.
			SetAutomaticCulling(noCulling);

			// The optional Mask is put on the fog layer as well, so it also draws into the target.
			Mask?.UserData.ClearLayers();
			Mask?.UserData.AddLayer(FogOfWarLayer);
			Mask?.SetAutomaticCulling(noCulling);
		}

		public override void OnActivate()
		{
			if (MainLoop.IsEditor && !World.IsRunning && !displayFogInEditor)
			{
				Material.GetGlobalParameter("FogOfWarColor").SetValue(Color.White);
			}
			else
			{
				Material.GetGlobalParameter("FogOfWarColor").SetValue(color);
				Material.GetGlobalParameter("FogOfWarParameters").SetValue(heightParameters);
			}

			World.OnBeginRenderLayer += World_OnBeginRenderLayer;
			World.OnEndRenderLayer += World_OnEndRenderLayer;

			material = GetComponent<MaterialComponent>();

			// UpdateMesh needs material.Material, so without a material file the component
			// disables itself.
			if (material == null || material.Material == null || string.IsNullOrEmpty(material.Material.FileName))
			{
				Enabled = false;
			}
		}

		public override void OnStart()
		{
			Material.GetGlobalParameter("FogOfWarColor").SetValue(color);
			Material.GetGlobalParameter("FogOfWarParameters").SetValue(heightParameters);
		}

		protected override void OnDestroy()
		{
			Disable();
		}

		public override void OnDeactivate()
		{
			Disable();
		}

		public override void OnUpdate()
		{
			if (material == null || material.Material == null || string.IsNullOrEmpty(material.Material.FileName))
			{
				Enabled = false;
			}

			ClearItems();
		}

		public override void OnRender(RenderInfo renderInfo)
		{
			if (renderInfo.Camera != null)
			{
				// Remembered so World_OnEndRenderLayer can restore this camera's transform after
				// the fog pass.
				previousCamera = renderInfo.Camera;

				UpdateMesh();
			}
		}

		public void World_OnBeginRenderLayer(int layer)
		{
			if (layer == FogOfWarLayer)
			{
				UdpateTarget();

				if (Target != null && Camera != null)
				{
					Camera.ApplyTransform(CameraComponent.CameraTransformBit.ProjectionMatrix | CameraComponent.CameraTransformBit.ViewMatrix);

					GameApplication.Instance.PushRenderTarget(Target.Handle);
					GameApplication.Instance.ClearBuffers();

					wasPushed = true;
				}
			}
		}

		public void World_OnEndRenderLayer(int layer)
		{
			if (layer == FogOfWarLayer && wasPushed)
			{
				previousCamera.ApplyTransform(CameraComponent.CameraTransformBit.ProjectionMatrix | CameraComponent.CameraTransformBit.ViewMatrix);

				GameApplication.Instance.PopRenderTarget();

				wasPushed = false;
			}
		}

		public void AddItem(Vector3 position, float radius)
		{
			// For example, world (10,3,5) with the object at (4,0,1) is stored as (6,0,4).
			position -= GameObject.WorldPosition;
			position.Y = 0;

			items.Add(new Item(position, radius));
		}

		void ClearItems()
		{
			items.Clear();
		}

		void UdpateTarget()
		{
			if (Target != null && Target.Width == Size && Target.Height == Size)
			{
				return;
			}

			if (Target != null)
			{
				Target.Dispose();
				Target = null;
			}

			// With Size 0 or no Camera, Target stays null and the begin handler pushes nothing.
			if (Size != 0 && Camera != null)
			{
				Target = new RenderTarget(Size, Size, PixelFormat.A8, DepthFormat.Z24S8, RenderTargetOptions.Manual);
				Target.ColorTexture.Name = "FogOfWar";

				Camera.AspectRatio = 1.0f;

				Material.GetGlobalParameter("FogOfWarSampler").SetValue(Target.ColorTexture);
				// With Magnification 50 the scale is 1/100 = 0.01 and the offset is 0.5.
				Material.GetGlobalParameter("FogOfWarScaleOffset").SetValue(new Vector2(1.0f / (Camera.Magnification * 2), 0.5f));
			}
		}

		void UpdateMesh()
		{
			// Buffers follow list Capacity rather than Count, so they are rebuilt only when the
			// list grows; the minimum of 1 still creates a part for an empty list. Capacity 8
			// gives 32 vertices and 48 indices.
			if (previousCapacity != items.Capacity || part == null)
			{
				ClearParts();

				int totalItems = System.Math.Max(items.Capacity, 1);

				part = AddPart<Vertex>(PrimitiveType.Triangles, totalItems * 4, totalItems * 6, material.Material, MeshOptions.Manual);

				vertices = new Vertex[totalItems * 4];
				indices = new int[totalItems * 6];

				for (int i = 0; i < totalItems; i++)
				{
					// Quad i uses vertices 4i to 4i+3 as triangles (0,1,2) and (3,2,1); for i = 1
					// these are 4,5,6 and 7,6,5.
					indices[i * 6 + 0] = i * 4 + 0;
					indices[i * 6 + 1] = i * 4 + 1;
					indices[i * 6 + 2] = i * 4 + 2;

					indices[i * 6 + 3] = i * 4 + 3;
					indices[i * 6 + 4] = i * 4 + 2;
					indices[i * 6 + 5] = i * 4 + 1;
				}

				part.SetIndices(indices);

				previousCapacity = items.Capacity;
			}

			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];

				for (int j = 0; j < 4; j++)
				{
					vertices[i * 4 + j].Color = Color32.White;
				}

				// Corners are right-front, left-front, right-back and left-back, each offset by
				// radius on both axes, with UVs (1,1), (0,1), (1,0), (0,0) spanning the texture
				// across the square.
				vertices[i * 4 + 0].Position = item.position + (Vector3.Right + Vector3.Front) * item.radius;
				vertices[i * 4 + 1].Position = item.position + (Vector3.Left + Vector3.Front) * item.radius;
				vertices[i * 4 + 2].Position = item.position + (Vector3.Right + Vector3.Back) * item.radius;
				vertices[i * 4 + 3].Position = item.position + (Vector3.Left + Vector3.Back) * item.radius;

				vertices[i * 4 + 0].TexCoord0 = new Vector2(1, 1);
				vertices[i * 4 + 1].TexCoord0 = new Vector2(0, 1);
				vertices[i * 4 + 2].TexCoord0 = new Vector2(1, 0);
				vertices[i * 4 + 3].TexCoord0 = new Vector2(0, 0);
			}

			part.SetVertices(vertices);
			// The whole array is uploaded, but only two triangles per current item are drawn;
			// slots past Count are skipped.
			part.PrimitiveCount = items.Count * 2;

			UpdateBoundingBox();
		}

		void Disable()
		{
			// Shared by OnDestroy and OnDeactivate: resets the global colour, releases the target
			// and unhooks both layer handlers.
			Material.GetGlobalParameter("FogOfWarColor").SetValue(Color.White);

			if (Target != null)
			{
				Target.Dispose();
				Target = null;
			}

			World.OnBeginRenderLayer -= World_OnBeginRenderLayer;
			World.OnEndRenderLayer -= World_OnEndRenderLayer;
		}
	}
}
