/*
 * A wave's game object together with the spawn descriptors it holds.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
  internal interface IWave
  {
    IEnumerable<WaveSpawnDescriptor> WaveSpawnDescriptors { get; }
    GameObject GameObject { get; }
  }
}
