/*
 * Tests the Morpheme animation wrappers on small files written to a temporary directory. The
 * constructor writes a three-byte network file and an animation file, and Dispose deletes the
 * directory. The tests check that a MorphemeComponent loads its CharacterDef and rig when added,
 * registers and raises its update-end event each frame, and releases everything on destroy. They
 * also check that rig reservations are counted, that empty files count as missing, and how
 * MorphemeSystemComponent buckets components and shares networks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Morpheme
{
	public class MorphemeTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own directory and
		/// fresh files, removed by Dispose.
		/// </summary>
		readonly string dir = Directory.CreateTempSubdirectory("morpheme").FullName;
		readonly string network;

		public MorphemeTests()
		{
			network = Path.Combine(dir, "hero.nmb");
			File.WriteAllBytes(network, new byte[] { 1, 2, 3 });
			File.WriteAllBytes(Path.Combine(dir, "Hero_Walk.anim"), new byte[] { 4, 5 });
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void AMorphemeComponentLoadsRegistersKeepsItsObjectInPlaceAndReleasesItsNetworkOnDestroy()
		{
			var app = new GameApplication(new string[0]);
			var go = app.World.Root.AddGameObject("hero");
			go.WorldPosition = new Vector3(1, 2, 3);
			go.WorldRotation = Quaternion.FromAngleAxis(Angle.FromRadians(0.5f), Vector3.Up);
			// The rotation is read back after it is set, so the test can compare it with the
			// rotation after two frames. For a turn about the up axis only Y and W matter, and
			// they are compared with a 1e-5 tolerance.
			var rotation = go.WorldRotation;
			var morpheme = (MorphemeComponent)go.AddComponent(new MorphemeComponent { MorphemeNetworkPath = network, MorphemeRigName = "Hero" });
			int ends = 0;
			morpheme.MorphemeUpdateEndEvent += (s, e) => ends++;
			var def = morpheme.CharacterDef;
			Assert.Equal(new[] { "Hero" }, def.LoadedRigs);

			app.Update();
			app.Update();

			Assert.True(morpheme.IsRegistered);
			// Two application updates must raise the end event twice, once per frame, and must
			// leave the object where it was placed.
			Assert.Equal(2, ends);
			Assert.Equal(new Vector3(1, 2, 3), go.WorldPosition);
			Assert.True(Math.Abs(rotation.Y - go.WorldRotation.Y) < 1e-5f && Math.Abs(rotation.W - go.WorldRotation.W) < 1e-5f);

			go.Destroy();

			Assert.False(morpheme.IsRegistered);
			Assert.Null(morpheme.CharacterDef);
			// The definition captured before destroy must have no uses left once the component
			// lets go of it.
			Assert.Equal(0, def.NumberOfUses);
			app.World.Destroy();
		}

		// A component whose network file is empty reports the network missing, as a character
		// that cannot be created is.
		[Fact]
		public void AComponentOnAnEmptyNetworkFileReportsItMissing()
		{
			var app = new GameApplication(new string[0]);
			var empty = Path.Combine(dir, "empty.nmb");
			File.WriteAllBytes(empty, new byte[0]);
			var go = app.World.Root.AddGameObject("hero");
			// The exception's message must be exactly the empty file's path.
			var missing = Assert.Throws<FileNotFoundException>(() => go.AddComponent(new MorphemeComponent { MorphemeNetworkPath = empty, MorphemeRigName = "Hero" }));
			Assert.Equal(empty, missing.Message);
			app.World.Destroy();
		}

		[Fact]
		public void RigAnimationsStayLoadedUntilEveryReservationIsReleasedAndCleanedUp()
		{
			new GameApplication(new string[0]);
			using (var def = CharacterDef.CreateCharacterDef(network, false))
			{
				// Two reservations and one release leave a count of one, so cleanup keeps the rig.
				// The second release brings it to zero, and the next cleanup unloads it.
				def.ReserveAnimationsForRigName("Hero");
				def.ReserveAnimationsForRigName("Hero");
				def.ReleaseAnimationsForRigName("Hero");
				def.CleanupUnusedRigs();
				Assert.Equal(new[] { "Hero" }, def.LoadedRigs);
				def.ReleaseAnimationsForRigName("Hero");
				def.CleanupUnusedRigs();
				Assert.Empty(def.LoadedRigs);
			}
			using (var all = CharacterDef.CreateCharacterDef(network, true))
			{
				// A definition created with true reports no loaded rigs even after a reservation.
				all.ReserveAnimationsForRigName("Hero");
				Assert.Empty(all.LoadedRigs);
			}
		}

		[Fact]
		public void AnEmptyBundleIsNoDefinitionAndDisposedWrappersRefuseNativeCalls()
		{
			var empty = Path.Combine(dir, "empty.nmb");
			File.WriteAllBytes(empty, new byte[0]);
			// An empty file yields null here rather than an exception.
			Assert.Null(CharacterDef.CreateCharacterDef(empty, false));

			var def = CharacterDef.CreateCharacterDef(network, false);
			var rig = def.GetPhysicsRigDef("Hero");
			rig.Dispose();
			def.Dispose();
			// The rig is disposed before its definition. After disposal, both wrappers must throw
			// ObjectDisposedException instead of calling into native code.
			Assert.Throws<ObjectDisposedException>(() => rig.GetNumberOfBones());
			Assert.Throws<ObjectDisposedException>(() => def.GetRigIndex("Hero"));
		}

		[Fact]
		public void TheSystemSharesANetworkPerPlatformPathAndPutsEachComponentInTheLeastFilledBucketOnce()
		{
			// MorphemeThreadCount is static, so it is saved and restored around the change to 2
			// buckets.
			int threads = MorphemeSystemComponent.MorphemeThreadCount;
			MorphemeSystemComponent.MorphemeThreadCount = 2;
			try
			{
				var system = new GameApplication(new string[0]).World.GetGlobalComponent<MorphemeSystemComponent>();
				var a = new MorphemeComponent();
				var b = new MorphemeComponent();
				// With two buckets, the first component goes to bucket 0 and the second to the
				// emptier bucket 1. Registering the first again returns null. Once it is
				// unregistered, bucket 0 is the least filled again, so it returns there.
				Assert.Equal(0, system.RegisterMorpheme(a));
				Assert.Equal(1, system.RegisterMorpheme(b));
				Assert.Null(system.RegisterMorpheme(a));
				system.UnregisterMorpheme(a);
				Assert.False(a.IsRegistered);
				Assert.Equal(0, system.RegisterMorpheme(a));

				// This machine reads little-endian 64-bit networks: any platform tag names that file.
				File.WriteAllBytes(Path.Combine(dir, "hero_LE64.nmb"), new byte[] { 1 });
				var network = system.GetCharacterNetwork(Path.Combine(dir, "hero_BE32.nmb"), false);
				Assert.Same(network, system.GetCharacterNetwork(Path.Combine(dir, "hero_LE32.nmb"), false));
				// Both requests resolve to the same file and return the same network object, so
				// its use count is 2.
				Assert.Equal(2, network.NumberOfUses);
			}
			finally
			{
				MorphemeSystemComponent.MorphemeThreadCount = threads;
			}

			// Splitting five items into chunks of 2 gives sizes 2, 2 and 1. This runs after the
			// thread count has been restored.
			var sizes = MorphemeSystemComponent.splitList(Enumerable.Range(0, 5).ToList(), 2).Select(x => x.Count);
			Assert.Equal(new[] { 2, 2, 1 }, sizes);
		}
	}
}
