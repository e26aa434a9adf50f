/*
 * Keeps a frame counter and character state in step between a server and its clients. After
 * StartSynchronization, each Synchronize call advances CurrentFrameId. On the server it also
 * builds GameState packets holding the frame id, a timing value and the packed state of registered
 * characters that need an update. There is either one packet per connection or one per
 * "Player"/"Enemy" faction, and the faction packet goes to each connection by its player's
 * faction. Clients decode these packets in Client_DataReceived. Setting ServerFrameId records
 * latency samples and counts skipped frame ids, and each state entry is handed to the matching
 * character. IsClientAhead and IsClientTooFarAhead compare the local counter with the server's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game
{

  [DesignerType(typeof(GenericDesignerDescriptor<MOBASynchronizationComponent>), "Default", true)]
  [Component("Multiplayer/MOBA Sync Component", false)]
  class MOBASynchronizationComponent : Component
  {
    /// <summary>
    /// Per-recipient buffer: the frame header goes straight into Packet's BitStream, while
    /// character states go through Stream into ms. ms is copied into the packet as one padded byte
    /// array at the end of the frame.
    /// </summary>
    public class SyncInfo
    {
      public NetworkPacket Packet;
      public BinaryWriter Stream;
      public MemoryStream ms;
      public SyncInfo(World world, int streamSize)
      {
        Packet = NetworkPacket.CreatePacket(world, NetworkPacketType.GameState);
        ms = new MemoryStream(streamSize);
        Stream = new BinaryWriter(ms);
      }
      /// <summary>
      /// Empties the buffer and rewinds the writer so the next frame's states start at offset 0;
      /// callers replace Packet separately.
      /// </summary>
      public void Reset()
      {
        ms.SetLength(0);
        Stream.Seek(0, SeekOrigin.Begin);
      }      
    }

    /// <summary>
    /// Only the MemoryStream's initial capacity; the stream grows if more state is written.
    /// </summary>
    int streamMaxSize = 1400;    
    /// <summary>
    /// -1 means the normal step of 1; any other value is the one-time step set by SetNextFrameId.
    /// </summary>
    int frameIdIncOverride = -1;

    public float ClientAheadToleranceDelay { get; set; } = 0.15f;
    /// <summary>
    /// Computed in OnPostStart, e.g. 0.15 s at a 1/30 s constant delta gives 4.5, truncated to 4
    /// frames.
    /// </summary>
    public int ClientAheadToleranceFrameDelay { get; private set; }

    public bool IsClientAhead => CurrentFrameId > ServerFrameId;
    /// <summary>
    /// E.g. with ServerFrameId 100 and a tolerance of 4 frames, this becomes true at frame 105.
    /// </summary>
    public bool IsClientTooFarAhead => CurrentFrameId > ServerFrameId + ClientAheadToleranceFrameDelay;

    public int CurrentFrameId { get; private set; } // this is actually frame that server will play AFTER client

    bool isSynchroStarted;
    /// <summary>
    /// Chooses between per-connection packets (false) and per-faction packets (true) in
    /// Synchronize.
    /// </summary>
    public bool UseOneStreamPerFaction = true;
    int _serverFrameId;
    private Dictionary<Connection, SyncInfo> connectionSyncInfo = new Dictionary<Connection, SyncInfo>();
    /// <summary>
    /// Created on the first faction-mode Synchronize call.
    /// </summary>
    private Dictionary<FactionComponent, SyncInfo> factionSyncInfo = null;
    Dictionary<int, CharacterComponent> synchronizedCharacters = new Dictionary<int, CharacterComponent>();

    public int SetFrameIdLatencyAvg
    {
      get
      {
        if (SetFrameIdLatencySamples == null)
          return 0;
        // Averages only slots that hold a sample (latency not -1); gives 0 before the array exists
        // or when no slot is filled.
        return (int)SetFrameIdLatencySamples.Where(x => { return x.Latency != -1; }).Select(x => x.Latency).DefaultIfEmpty(0).Average();
      }
    }
    public int ServerFPSAvg
    {
      get
      {
        if (SetFrameIdLatencySamples == null)
          return 0;
        // Averages the FPS field of the same filled slots; the server fills that field with its
        // frame delta in milliseconds.
        return (int)SetFrameIdLatencySamples.Where(x => { return x.Latency != -1; }).Select(x => x.FPS).DefaultIfEmpty(0).Average(); ;
      }
    }
    public LatencySample SetFrameIdLatencyMax
    {
      get
      {
        // Starts at latency -1, so any filled sample replaces it; with no samples the -1 sample is
        // returned.
        LatencySample result = new LatencySample();
        if (SetFrameIdLatencySamples == null)
          return result;
        foreach (var sample in SetFrameIdLatencySamples)
        {
          if (result.Latency < sample.Latency)
          {
            result = sample;
          }
        }
        return result;
      }
    }
    public LatencySample SetFrameIdLatencyMin
    {
      get
      {
        LatencySample result = new LatencySample();
        if (SetFrameIdLatencySamples == null)
          return result;
        foreach (var sample in SetFrameIdLatencySamples)
        {
          // A -1 result is replaced by whichever sample comes next; otherwise only a lower latency
          // replaces it.
          if (result.Latency > sample.Latency || result.Latency == -1)
          {
            result = sample;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Size of the latency ring buffer; read when the array is created and when the index wraps.
    /// </summary>
    public int SetFrameIdLatencySampleCount { get; set; } = 90;
    private LatencySample[] SetFrameIdLatencySamples = null;
    private int SetFrameIdLatencySampleIndex = 0;
    /// <summary>
    /// Total of frame ids skipped between consecutive ServerFrameId changes.
    /// </summary>
    public int DropedSyncPacket = 0;

    DateTime previousServerFrameIdSet;
    /// <summary>
    /// The first call only allocates the ring and starts the clock. Each later call stores the
    /// milliseconds since the previous frame-id change, together with the current aServerFPS.
    /// </summary>
    void UpdateServerFrameIDLatency()
    {
      if (SetFrameIdLatencySamples == null)
      {
        SetFrameIdLatencySamples = new LatencySample[SetFrameIdLatencySampleCount];
        for (int i = 0; i < SetFrameIdLatencySampleCount; ++i)
          SetFrameIdLatencySamples[i] = new LatencySample();
        previousServerFrameIdSet = DateTime.UtcNow;
        return;
      }
      SetFrameIdLatencySamples[SetFrameIdLatencySampleIndex].Latency = (int)(DateTime.UtcNow - previousServerFrameIdSet).TotalMilliseconds;
      SetFrameIdLatencySamples[SetFrameIdLatencySampleIndex].FPS = (int)aServerFPS;
      SetFrameIdLatencySampleIndex++;
      // Wraps the index, e.g. after slot 89 of 90 the next sample overwrites slot 0.
      SetFrameIdLatencySampleIndex %= SetFrameIdLatencySampleCount;
      previousServerFrameIdSet = DateTime.UtcNow;
    }

    public int ServerFrameId
    {
      get
      {
        return _serverFrameId;
      }
      set
      {
        // Setting the same id again records no sample.
        if (_serverFrameId != value)
        {
          UpdateServerFrameIDLatency();
          // E.g. going from 10 to 13 adds 2 for frames 11 and 12; a lower value is accepted and
          // adds nothing.
          if (_serverFrameId + 1 < value)
          {
            DropedSyncPacket += value - (_serverFrameId+1);
          }
          _serverFrameId = value;
        }
      }
    }

    public float aServerFPS { get; set; }

    MultiplayerComponent multiplayer;

    public override void OnPostStart()
    {
      base.OnPostStart();
      ClientAheadToleranceFrameDelay = (int)(ClientAheadToleranceDelay / World.ConstantDeltaTime.Seconds);

      if (World.Client != null)
      {
        // Subscribed only when a client exists; OnStop removes the handler.
        World.Client.DataReceived += Client_DataReceived;
      }
      multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
    }

    private void Client_DataReceived(object sender, Connection.DataReceivedEventArgs e)
    {
      // Packets of any other type are ignored here.
      NetworkPacket packet = NetworkPacket.CreatePacket(new BitStream(e.Data, World.SceneSerializersSettings));
      if (packet.PacketType == NetworkPacketType.GameState)
      {
        SynchronizeFromServer(packet.BitStream);
      }
    }

    public override void OnStop()
    {
      base.OnStop();

      if (World.Client != null)
      {
        World.Client.DataReceived -= Client_DataReceived;
      }
    }

    public void RegisterCharacter(CharacterComponent character)
    {
      int networkId = character.GameObject.GetNetworkId();
      // The first character registered for a network id is kept.
      if (!synchronizedCharacters.ContainsKey(networkId))
        synchronizedCharacters[networkId] = character;
    }

    public void UnregisterCharacter(CharacterComponent character)
    {
      synchronizedCharacters.Remove(character.GameObject.GetNetworkId());
    }

    void SynchronizeFromServer(BitStream stream)
    {
      // Reads must match the server's write order: int frame id, float, then the padded byte array
      // of states.
      ServerFrameId = stream.ReadInt(0);
      aServerFPS = stream.ReadFloat();
      BinaryReader reader = new BinaryReader(new MemoryStream(stream.ReadPaddedByteArray()));
      // Each entry is an Int32 network id followed by that character's packed state.
      while (reader.BaseStream.Position < reader.BaseStream.Length)
      {
        int gameObjectNetworkId = reader.ReadInt32();
        if (!synchronizedCharacters.ContainsKey(gameObjectNetworkId))
        {
          // Characters not yet known are looked up by network id and registered on the fly.
          CharacterComponent character = World.Synchronization.GetGameObjectByNetworkId(gameObjectNetworkId)?.GetComponent<CharacterComponent>();
          if (character != null)
            RegisterCharacter(character);
        }
        if (synchronizedCharacters.ContainsKey(gameObjectNetworkId))
          synchronizedCharacters[gameObjectNetworkId].CharacterSynchronization.ReadPackedCharacterRemoteState(reader);
        else
        {
          // State for an id with no character is still read into a throwaway struct, so the reader
          // lands on the next entry.
          CharacterRemoteState remoteState = new CharacterRemoteState();
          CharacterSynchronizationComponent.ReadFromStream(reader, ref remoteState);
        }
      }
    }
    public void Synchronize(List<Connection> connections)
    {
      if (isSynchroStarted)
      {
        // Runs on every machine once started, before anything is written, so the first packet
        // after StartSynchronization carries frame 2.
        CurrentFrameId += frameIdIncOverride != -1 ? frameIdIncOverride : 1;
        frameIdIncOverride = -1;
      }

      if (World.IsServer() && isSynchroStarted)
      {
        if (!UseOneStreamPerFaction)
        {
          ServerFrameId = CurrentFrameId;
          aServerFPS = World.DeltaTime.Milliseconds;

          // Drops buffers for connections that are no longer in the list.
          foreach (var stale in connectionSyncInfo.Keys.Where(c => !connections.Contains(c)).ToList())
            connectionSyncInfo.Remove(stale);

          foreach (var connection in connections)
          {
            if (connectionSyncInfo.ContainsKey(connection))
            {
              // A known connection gets a fresh packet and an emptied buffer; a new one gets a new
              // SyncInfo.
              connectionSyncInfo[connection].Packet = NetworkPacket.CreatePacket(World, NetworkPacketType.GameState);
              connectionSyncInfo[connection].Reset();
            }
            else
            {
              connectionSyncInfo[connection] = new SyncInfo(World, streamMaxSize);
            }
            connectionSyncInfo[connection].Packet.BitStream.WriteInt(ServerFrameId);
            connectionSyncInfo[connection].Packet.BitStream.WriteFloat(aServerFPS);
          }

          foreach (var character in synchronizedCharacters.Values)
          {
            // Called once per character before its state is offered to each recipient.
            character.CharacterSynchronization.InitRemoteStateFieldDirtyFlag();
            foreach (var kv in connectionSyncInfo)
            {
              CharacterSynchronizationComponent.SynchronizeParam synchronizeParam = character.CharacterSynchronization.SynchronizeCharacterForConnection(kv.Key);
              if (synchronizeParam.NeedSynchronize)
              {
                character.CharacterSynchronization.WritePackedCharacterRemoteState(kv.Value.Stream, synchronizeParam.RefreshAllField);
              }
            }
          }
          foreach (var kv in connectionSyncInfo)
          {
            // GetBuffer returns the whole underlying array, so Position limits the copy to the
            // bytes written this frame.
            kv.Value.Packet.BitStream.WritePaddedByteArray(kv.Value.ms.GetBuffer(), (int)kv.Value.ms.Position);
            // Sent unreliably; lost packets show up on the client as gaps counted in
            // DropedSyncPacket.
            World.Synchronization.SendPacket(kv.Value.Packet, kv.Key, TransportProtocol.Unreliable);
          }
        }
        else
        {

          ServerFrameId = CurrentFrameId;
          aServerFPS = World.DeltaTime.Milliseconds;
          if (factionSyncInfo == null)
          {
            factionSyncInfo = new Dictionary<FactionComponent, SyncInfo>();
            // Keys are the first active factions named "Player" and "Enemy".
            factionSyncInfo[World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Player")] = new SyncInfo(World, streamMaxSize);
            factionSyncInfo[World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Enemy")] = new SyncInfo(World, streamMaxSize);
          }

          foreach (var faction in factionSyncInfo.Keys)
          {
            factionSyncInfo[faction].Reset();
            factionSyncInfo[faction].Packet = NetworkPacket.CreatePacket(World, NetworkPacketType.GameState);
            factionSyncInfo[faction].Packet.BitStream.WriteInt(ServerFrameId);
            factionSyncInfo[faction].Packet.BitStream.WriteFloat(aServerFPS);
          }

          foreach (var character in synchronizedCharacters.Values)
          {
            character.CharacterSynchronization.InitRemoteStateFieldDirtyFlag();
            foreach (var kv in factionSyncInfo)
            {
              CharacterSynchronizationComponent.SynchronizeParam synchronizeParam = character.CharacterSynchronization.SynchronizeCharacterForFaction(kv.Key);
              if (synchronizeParam.NeedSynchronize)
              {
                character.CharacterSynchronization.WritePackedCharacterRemoteState(kv.Value.Stream, synchronizeParam.RefreshAllField);
              }
            }
          }
          foreach (var faction in factionSyncInfo.Keys)
          {
            factionSyncInfo[faction].Packet.BitStream.WritePaddedByteArray(factionSyncInfo[faction].ms.GetBuffer(), (int)factionSyncInfo[faction].ms.Position);
          }
          foreach (var connection in connections)
          {
            // A connection whose player has no faction receives no packet.
            var player = multiplayer.GetPlayer(connection.FedId);
            if (player.Faction != null)
              World.Synchronization.SendPacket(factionSyncInfo[player.Faction].Packet, connection, TransportProtocol.Unreliable);
          }
        }
      }
    }


    public void StartSynchronization()
    {
      if (!isSynchroStarted)
      {
        CurrentFrameId = 1;
        isSynchroStarted = true;
      }
    }

    /// <summary>
    /// Stores the step for the next Synchronize only, e.g. at frame 7, SetNextFrameId(10) stores 3,
    /// so the next call jumps to 10.
    /// </summary>
    public void SetNextFrameId(int frameId)
    {
      frameIdIncOverride = frameId - CurrentFrameId;
    }

    /// <summary>
    /// One ring slot, where Latency -1 marks a slot that has never been filled.
    /// </summary>
    public class LatencySample
    {
      public int Latency;
      public int FPS;

      public LatencySample()
      {
        Latency = -1;
        FPS = 0;
      }

    }
  }

}
