/*
 * Drives the main-menu 3D rooms. It picks the current room by GameObject name, spawns and unspawns
 * characters at the room's spawn positions, cycles preview animations, and spawns or pools VFX.
 * Most methods act on the current room chosen by SetCurrentRoom, and the background, rotation,
 * offset and camera calls dereference it directly. Hero, outfit, level, role and the preview-cycle
 * index are tracked so that a repeated spawn request for the same character is skipped and the
 * animation sequence restarts on each new spawn. Pooled VFX are kept per room and per template
 * path until Destroy removes them.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Menus;
using UserInterface.Menus.HUD;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Bridges.Animation
{
  using UserInterface.Managers;

  public class AnimationBridge : Bridge
  {
    /// <summary>
    /// Every MainMenuRoomComponent under the world root, captured once in the constructor; rooms
    /// are later looked up in it by GameObject name.
    /// </summary>
    List<MainMenuRoomComponent> _roomComponents;
    public MainMenuRoomComponent Room => GetCurrentRoom();
    public string      RoomName { get; private set; } = "unassigned";
    /// <summary>
    /// For each room, one spawned VFX per template path, which SpawnPooledVFXAt reuses instead of
    /// spawning again.
    /// </summary>
    public Dictionary<MainMenuRoomComponent, Dictionary<string, GameObject>> RoomVFXPool { get; private set; } = new Dictionary<MainMenuRoomComponent, Dictionary<string, GameObject>>();
    /// <summary>
    /// The pooled VFX currently shown in each room; SpawnPooledVFXAt keeps only this one enabled.
    /// </summary>
    public Dictionary<MainMenuRoomComponent, GameObject> ActiveVFXPerRoom { get; private set; } = new Dictionary<MainMenuRoomComponent, GameObject>();

    private CharacterAnimatorComponent _animatorComponent;

    private MainMenuRoomComponent _currentRoom;

    private string _currentHeroId     = "";
    private string _currentOutfitId   = "";
    private int?    _currentOutfitLevel = null;
    private CharacterRole _currentCharacterRole = CharacterRole.None;

    /// <summary>
    /// Position in _animationTypesForPreview of the next preview animation; every spawn and unspawn
    /// resets it to 0.
    /// </summary>
    int _morphemeMessageIdx = 0;
    private MorphemeMessage _prevMorphemeMessage = MorphemeMessage.Nothing;
    private DateTime _prevAniTime = DateTime.UtcNow;

    /// <summary>
    /// Preview cycle of seven entries. Index 3 is Stand_Cheer and index 5 is Stand_Gesture, which
    /// are the targets of the per-hero skips below.
    /// </summary>
    private MorphemeMessage[] _animationTypesForPreview = new[]{MorphemeMessage.Stand_Run, MorphemeMessage.Stand_Castdebuff, MorphemeMessage.Stand_Gesture_IdleChange,  MorphemeMessage.Stand_Cheer, MorphemeMessage.Stand_Gesture_IdleChange, MorphemeMessage.Stand_Gesture,  MorphemeMessage.Nothing };

    public AnimationBridge(RootManager root) : base(root)
    {
      _animatorComponent = Stage.World.EnumerateActiveComponents<CharacterAnimatorComponent>().FirstOrDefault();
      _roomComponents = Stage.World.Root.AllComponents.OfType<MainMenuRoomComponent>().ToList();
    }

    /// <summary>
    /// Destroys each non-null pooled VFX after clearing the active map, which only referenced
    /// entries of the pool.
    /// </summary>
    public override void Destroy()
    {
      base.Destroy();
      _animatorComponent = null;
      _roomComponents.Clear();
      ActiveVFXPerRoom.Clear();
      foreach (Dictionary<string, GameObject> pool in RoomVFXPool.Values)
      {
        foreach (GameObject vfx in pool.Values)
        {
          vfx?.Destroy();
        }
      }
      RoomVFXPool.Clear();
    }

    /// <summary>
    /// Returns the room found by SetCurrentRoom, or null until a lookup has matched.
    /// </summary>
    private MainMenuRoomComponent GetCurrentRoom()
    {
      if (_currentRoom != null)
      {
        return _currentRoom;
      }
      return null;
    }

    /// <summary>
    /// Room names must equal the room GameObject names. In the beta debug setup the Gacha room maps
    /// to its beta variant instead.
    /// </summary>
    private string GetRoomName(RoomTypes roomType)
    {
      if (roomType == RoomTypes.Gacha && DebugIsBetaGacha)
      {
        return "GachaRoom_beta";
      }
      else
      {
        return roomType.ToString();
      }
    }
    
    public void SetCharacterAnimation(MorphemeMessage animationID)
    {
    }

    public void PlayAnimationAt(MorphemeMessage animationID, int positionIndex = 0)
    {
      Room?.PlayAnimationAt(positionIndex, animationID);
    }

    public string CurrentHeroId
    {
      get { return _currentHeroId; }
      set { _currentHeroId = value; }
    }

    /// <summary>
    /// Plays the next preview animation on the first character at spawn position 0 of the current
    /// room, and does nothing when there is no room or no character there.
    /// </summary>
    public void PlayCustomizedCharacterAnimationInRooms()
    {
      if (Room == null || Room.SpawnPositions[0].ChildrenCount == 0)
      {
        return;
      }

      // A second call within one second of Stand_Run restarts the cycle at index 0, so Stand_Run
      // plays again.
      if (_prevMorphemeMessage == MorphemeMessage.Stand_Run && DateTime.UtcNow - _prevAniTime < TimeSpan.FromMilliseconds(1000))
      {
        _morphemeMessageIdx = 0;
      }
      // Stand_Cheer is kept only for hero ids containing candygirl, grublin or royaltower; other
      // heroes jump to Stand_Gesture. Ids containing candygirl skip Stand_Castdebuff and play
      // Stand_Cheer instead. For example, an ordinary hero at index 3 plays Stand_Gesture and the
      // index then moves to 6.
      if (_animationTypesForPreview[_morphemeMessageIdx] == MorphemeMessage.Stand_Cheer && !_currentHeroId.Contains("candygirl") && !_currentHeroId.Contains("grublin") && !_currentHeroId.Contains("royaltower"))
      {
        _morphemeMessageIdx = _animationTypesForPreview.IndexOf(MorphemeMessage.Stand_Gesture);
      }
      else if(_animationTypesForPreview[_morphemeMessageIdx] == MorphemeMessage.Stand_Castdebuff && _currentHeroId.Contains("candygirl"))
      {
        _morphemeMessageIdx = _animationTypesForPreview.IndexOf(MorphemeMessage.Stand_Cheer);
      }
      // Ids containing critter always play Stand_Gesture, but the index still advances.
      MorphemeMessage animId = _currentHeroId.Contains("critter") ? MorphemeMessage.Stand_Gesture : _animationTypesForPreview[_morphemeMessageIdx];
      GameObject hero        = Room.SpawnPositions[0].Children.ToList()[0];

      // Message values below 29, other than Nothing, use the IdleRun state; every other value uses
      // Hanging.
      if (hero != null)
        hero.GetComponent<CharacterAnimatorComponent>().CharacterStateIndex = animId != MorphemeMessage.Nothing && (int)animId < 29 ? MorphemeCharacterState.IdleRun : MorphemeCharacterState.Hanging;

      _morphemeMessageIdx++;

      // Wraps after the seventh entry, so Nothing is followed by Stand_Run.
      if (_morphemeMessageIdx == _animationTypesForPreview.Length)
      {
        _morphemeMessageIdx = 0;
      }

      _prevMorphemeMessage = animId;
      _prevAniTime         = DateTime.UtcNow;

      PlayAnimationAt(animId);
    }

    /// <summary>
    /// Uses the same selection and cycling as the room version, but applies it to the character
    /// inside a UI-layer VFX and sends the message to its animator directly. The hero id is stored
    /// even when the VFX is null.
    /// </summary>
    public void PlayCustomizedCharacterAnimationOnUILayer(VFX vfxInstance, string heroId)
    {
      _currentHeroId = heroId;
      if (vfxInstance == null)
      {
        return;
      }

      if (_prevMorphemeMessage == MorphemeMessage.Stand_Run && DateTime.UtcNow - _prevAniTime < TimeSpan.FromMilliseconds(1000))
      {
        _morphemeMessageIdx = 0;
      }
      if (_animationTypesForPreview[_morphemeMessageIdx] == MorphemeMessage.Stand_Cheer && !_currentHeroId.Contains("candygirl") && !_currentHeroId.Contains("grublin") && !_currentHeroId.Contains("royaltower"))
      {
        _morphemeMessageIdx = _animationTypesForPreview.IndexOf(MorphemeMessage.Stand_Gesture);
      }
      else if (_animationTypesForPreview[_morphemeMessageIdx] == MorphemeMessage.Stand_Castdebuff && _currentHeroId.Contains("candygirl"))
      {
        _morphemeMessageIdx = _animationTypesForPreview.IndexOf(MorphemeMessage.Stand_Cheer);
      }
      MorphemeMessage animId = _currentHeroId.Contains("critter") ? MorphemeMessage.Stand_Gesture : _animationTypesForPreview[_morphemeMessageIdx];
      GameObject hero        = vfxInstance.GameObject;

      if (hero != null)
      {
        var animatorComponent = hero.GetComponent<CharacterAnimatorComponent>();
        animatorComponent.CharacterStateIndex = animId != MorphemeMessage.Nothing && (int)animId < 29 ? MorphemeCharacterState.IdleRun : MorphemeCharacterState.Hanging;

        _morphemeMessageIdx++;
        if (_morphemeMessageIdx == _animationTypesForPreview.Length)
        {
          _morphemeMessageIdx = 0;
        }

        _prevMorphemeMessage = animId;
        _prevAniTime = DateTime.UtcNow;

        // Before a gesture or Nothing plays, a running idle break has its VFX and SFX stopped so
        // they do not outlive the animation.
        if (animId == MorphemeMessage.Stand_Gesture || animId == MorphemeMessage.Nothing)
        {
          if (animatorComponent.Morpheme.IsTagActive("IsIdleBreak"))
          {
            hero.Components.OfType<ICharacterVFXComponent>().ForEach(x => x.DestroyVFXForEvent("idlebreak_vfx"));
            hero.Components.OfType<ICharacterSFXComponent>().ForEach(x => x.StopSFXForEvent("idlebreak_sfx"));
          }
        }
        animatorComponent.SendMorphemeMessage(animId);
      }
    }

    public void SpawnCharacterAt(string heroID, int positionIndex = 0, MorphemeMessage? messageToSend = null, string skinID = null, int? skinLevel = null)
    {
      if (heroID == null) return;

      // Compares ids up to the first underscore, so abc_1 and abc_2 both give abc. For the same
      // base hero after Stand_Castdebuff, Stand_Gesture_IdleChange is sent and the character on
      // screen switches to IdleRun.
      if (_currentHeroId != null && _currentHeroId.Split('_')[0] == heroID.Split('_')[0] && _prevMorphemeMessage == MorphemeMessage.Stand_Castdebuff)
      {
        messageToSend = MorphemeMessage.Stand_Gesture_IdleChange;
        if (Room != null)
        {
          if (Room.SpawnPositions.Count > 0 && Room.SpawnPositions[0].ChildrenCount > 0)
          {
            var hero = Room.SpawnPositions[0].Children.ToList()[0];
            if (hero != null)
            {
              var anim = hero.GetComponent<CharacterAnimatorComponent>();
              if (anim != null)
              {
                anim.CharacterStateIndex = MorphemeCharacterState.IdleRun;
              }
            }
          }
        }
      }

      // A request for the same hero, skin and level at position 0 is skipped; requests for other
      // positions always respawn.
      if (_currentHeroId == heroID && _currentOutfitId == skinID && _currentOutfitLevel == skinLevel && positionIndex == 0)
      {
        return;
      }

      _currentHeroId      = heroID;
      _currentOutfitId = skinID;
      _currentOutfitLevel = skinLevel;
      _morphemeMessageIdx = 0;
      Room?.SpawnCharacterAt(positionIndex, heroID, messageToSend, skinID, skinLevel);
    }

    public void SpawnAllyEnemyCharacterAt(string heroID, int positionIndex = 0, CharacterRole characterRole = CharacterRole.None, MorphemeMessage? messageToSend = null, string skinID = null, int? skinLevel = null)
    {
      if (heroID == null) return;

      // Deduplication here also compares the role, but ignores the position.
      if (_currentHeroId == heroID && _currentOutfitId == skinID && _currentOutfitLevel == skinLevel && _currentCharacterRole == characterRole)
      {
        return;
      }

      _currentHeroId = heroID;
      _currentOutfitId = skinID;
      _currentOutfitLevel = skinLevel;
      _currentCharacterRole = characterRole;
      _morphemeMessageIdx = 0;
      Room?.SpawnAllyEnemyCharacterAt(positionIndex, heroID, characterRole, messageToSend, skinID, skinLevel);
    }

    /// <summary>
    /// Clears the tracked hero so that the next spawn request is not skipped as a repeat.
    /// </summary>
    public void UnspawnCharacterAt(int positionIndex = 0)
    {
      _morphemeMessageIdx = 0;
      _prevMorphemeMessage = MorphemeMessage.Nothing;
      _currentHeroId = "";
      _currentOutfitId = "";
      _currentOutfitLevel = null;
      Room?.UnspawnCharacterAt(positionIndex);
    }

    public void SetCurrentRoom(RoomTypes roomType, bool enabled = true)
    {
      SetCurrentRoom(GetRoomName(roomType), enabled);
    }

    /// <summary>
    /// RoomName is stored even when no room matches. In that case the current room becomes null and
    /// the Room-based calls do nothing.
    /// </summary>
    public void SetCurrentRoom(string roomName, bool enabled = true)
    {
      RoomName = roomName;
      _currentRoom = _roomComponents.FirstOrDefault(room => room.GameObject.Name == roomName);
      if (_currentRoom != null)
      {
        if (enabled)
        {
          _currentRoom.SetAsCurrent();
        }
        else
        {
          _currentRoom.DeactivateRoom();
        }
      }
    }

    /// <summary>
    /// This call and the rotation, offset and camera calls use _currentRoom without a check, so
    /// SetCurrentRoom must have found a room first.
    /// </summary>
    public void SetRoomBackground(string backgroundPath, float offsetY)
    {
      _currentRoom.ChangeBackgroundImage(backgroundPath, offsetY); 
    }

    public void RotatePositionAt(int position, float deltaX)
    {
      _currentRoom.RotatePositionAt(position, deltaX);
    }

    public void AddOffsetAt(int position, Vector3 offset)
    {
      _currentRoom.AddOffsetAt(position, offset);
    }

    /// <summary>
    /// Falls back to the current room and returns null when neither room is set. localPos is
    /// applied only after the VFX has been spawned.
    /// </summary>
    public async Task<GameObject> SpawnVFXAt(int positionIndex, string templatePath, Vector3? localPos = null, MainMenuRoomComponent room = null)
    {
      if (room == null)
      {
        room = _currentRoom;
      }

      if (room == null)
      {
        return null;
      }

      GameObject vfx = await room.SpawnVFXAtPosition(positionIndex, templatePath);
      if (localPos != null)
      {
        vfx.LocalPosition = localPos.Value;
      }
      return vfx;
    }

    /// <summary>
    /// Shows one VFX per room. It spawns a VFX once per template path, reuses it on later calls,
    /// and hides the VFX that was previously active in that room.
    /// </summary>
    public async Task SpawnPooledVFXAt(int positionIndex, string templatePath, Vector3? localPos = null, MainMenuRoomComponent room = null)
    {
      if (room == null)
      {
        room = _currentRoom;
      }

      if (room == null)
      {
        return;
      }

      if (!RoomVFXPool.ContainsKey(room))
      {
        RoomVFXPool.Add(room, new Dictionary<string, GameObject>());
      }

      var pool = RoomVFXPool[room];
      if (!pool.ContainsKey(templatePath))
      {
        GameObject goVfx = await SpawnVFXAt(positionIndex, templatePath, localPos, room);
        if (!pool.ContainsKey(templatePath)) // Re-check in case another task is trying to spawn this vfx
        {
          pool.Add(templatePath, goVfx);
        }
        else
        {
          // The later copy is destroyed so the pool keeps a single instance per path.
          goVfx.Destroy();
        }
      }

      // If the same template is already active, it is disabled and then re-enabled, so it ends up
      // visible.
      if (ActiveVFXPerRoom.ContainsKey(room))
      {
        ActiveVFXPerRoom[room].Enabled = false; // Hide the current VFX
        ActiveVFXPerRoom[room] = pool[templatePath]; // Set new VFX as active in the pool for this room
      }
      else
      {
        ActiveVFXPerRoom.Add(room, pool[templatePath]);
      }
      ActiveVFXPerRoom[room].Enabled = true; // Show the VFX
    }

    public void PlayCameraAnimation(string clipName, bool loop = false)
    {
      _currentRoom.PlayCameraAnimation(clipName, loop);
    }

    public void PauseCamera()
    {
      _currentRoom.PauseCameraAnimation();
    }

    public void ResumeCamera()
    {
      _currentRoom.ResumeCameraAnimation();
    }

    /// <summary>
    /// Without a path, this uses the universe VFX of the first sorted champion, or the castle
    /// background when there is none. The VFX is spawned at position 1 of the given room without
    /// changing the current room, and the task is not awaited.
    /// </summary>
    public void PreloadVFXs(string path = null, RoomTypes roomType = RoomTypes.Inventory)
    {
      if (path == null)
      {
        path = Root.GetBridge<InventoryBridge>().GetChampionFromSortedList(0)?.GetUniverseVfxPath() ??
               "3d/VFX/menus/inventory/vfx_menus_inventory_background_castle.bdae";
      }
      
      MainMenuRoomComponent invRoom = _roomComponents.FirstOrDefault(x => x.GameObject.Name == GetRoomName(roomType));
      SpawnPooledVFXAt(1, path, null, invRoom).FireAndForgetTask();
    }

    /// <summary>
    /// Returns false when no room is current, because a null name never equals a room name.
    /// </summary>
    public bool GetIsActiveRoom(RoomTypes roomType)
    {
      return Room?.GameObject.Name == GetRoomName(roomType);
    }

    public bool GetIsActiveRoom(RoomTypes[] roomTypes)
    {
      foreach (RoomTypes t in roomTypes)
      {
        if (GetIsActiveRoom(t)) return true;
      }
      return false;
    }

    /// <summary>
    /// True only when beta rooms are enabled and the root class is SocialHub.
    /// </summary>
    public bool DebugIsBetaGacha => DebugTweakers.UseBetaRooms && Root.RootClass == typeof(SocialHub);

    //This is an example method to demo how to spawn vfx and attach events
    public async Task ExampleMethodForSpawningVFX(int position, string templatePath)
    {
      GameObject vfx = await _currentRoom.SpawnVFXAtPosition(position, templatePath);
      if (vfx != null)
      {
        EmbeddedAnimatorComponent anim = vfx.GetComponent<EmbeddedAnimatorComponent>();
        if (anim != null)
        {
          anim.CurrentClipName = "explosion";
          anim.EventHandlers += ExampleVFXAnimatorEventListener;
        }
      }
    }

    /// <summary>
    /// Detaches itself and destroys the VFX on the clip-end event, so the VFX lives until its clip
    /// finishes.
    /// </summary>
    private void ExampleVFXAnimatorEventListener(object sender, AnimatorEventArgs e)
    {
      if (e.Name == "clipEnd")
      {
        (sender as EmbeddedAnimatorComponent).EventHandlers -= ExampleVFXAnimatorEventListener;
        (sender as EmbeddedAnimatorComponent).GameObject.Destroy();
      }
    }
  }
}
