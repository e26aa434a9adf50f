/*
 * Returns a new list of the active spawn descriptors on the wave's object that have both a
 * non-empty StatOverrideID and a non-empty HeroId.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Behaviours;

namespace Game
{
	internal static class WaveExtensions
	{
		public static List<WaveSpawnDescriptor> GetWaveSpawnDescriptors(this IWave wave)
		{
			return (from x in wave.GameObject.AllActiveComponents.OfType<WaveSpawnDescriptor>()
			where !string.IsNullOrEmpty(x.StatOverrideID) && !string.IsNullOrEmpty(x.SpawnData.HeroId)
			select x).ToList<WaveSpawnDescriptor>();
		}
	}
}
