/*
 * Keeps one character's movement, facing and health in step between a multiplayer server and its
 * clients. On the server, OnConstantUpdate samples the character once per new sync frame into a
 * compact CharacterRemoteState. InitRemoteStateFieldDirtyFlag then chooses which fields to send,
 * and WritePackedCharacterRemoteState writes them as a bitmask-prefixed record. Clients fill the
 * state through ReadPackedCharacterRemoteState or the RemoteState setter, and OnUpdate applies
 * health, rotation, position correction and move input once per newer server frame. The owning
 * client sends its stick input through the remote SynchronizeInputs call, and per-player and
 * per-faction visibility flags decide whether a send is needed and whether it must carry every
 * field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.IO;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Game.Util;
using Game.Character;

namespace Game
{
	[Component("Character/Character Synchronization", false)]
	public class CharacterSynchronizationComponent : Component
	{
		bool isOwner = false;

		public bool IsOwner
		{
			get { return isOwner; }
			set { NotifySet<bool>(ref isOwner, value); }
		}

		public float PositionSynchronisationTolerance
		{
			get; set;
		} = 0.2f;

		public float PositionSynchronisationTeleportTolerance
		{
			get; set;
		} = 1.0f;

		public float RotationSynchronisationTolerance
		{
			get; set;
		}

		public float PositionSynchronisationSlowdownModifier
		{
			get; set;
		} = 0.8f;

		public float PositionSynchronisationSpeedUpModifier
		{
			get; set;
		} = 1.1f;

		public bool NeedPositionOverride
		{
			get; private set;
		} = false;

		public Vector3 PositionOverrideModifier
		{
			get; private set;
		} = Vector3.Zero;

		public float MaxSpeed
		{
			get; set;
		} = 4.0f;

		public float Accel
		{
			get; set;
		} = 4.0f;

		public bool CanMove
		{
			get
			{
				// Movement is allowed when sync is off, when the client is not too far ahead of
				// the server, or when a multiplayer client is following a path.
				return !multiSync.Enabled || !multiSync.IsClientTooFarAhead || (applicationRole.IsClientMultiplayer && character.IsFollowingPath);
			}
		}

		float currentSpeed = 0f;
		Vector3 currentDir = Vector3.Zero;
		CharacterComponent character;
		HealthComponent health;
		MultiplayerComponent multiplayer;
		GridComponent grid;

		CharacterRemoteState currentRemoteState;
		CharacterRemoteState previousRemoteState;
		CharacterInputRemoteState currentInputRemoteState;

		/// <summary>
		/// Chosen per frame by InitRemoteStateFieldDirtyFlag and read by
		/// WritePackedCharacterRemoteState, so the first must run before the second.
		/// </summary>
		private bool[] RemoteStateFieldWriteDirtyFlag = new bool[(int)RemoteStateField.Count];

		/// <summary>
		/// Values double as bit positions in the packet mask: Position 1, MoveInputs 2,
		/// HorizontalRotation 4, HealthRatio 8, so a full update has mask 0x0F.
		/// </summary>
		public enum RemoteStateField
		{
			Position = 0,
			MoveInputs = 1,
			HorizontalRotation = 2,
			HealthRatio = 3,
			Count = 4,
		}

		MOBASynchronizationComponent multiSync { get { return character?.MultiplayerSynchronization; } }

		int characterNetworkId = -1;

		/// <summary>
		/// Starting at -1 lets the first real frame id, 0 or above, pass every "newer than" test.
		/// </summary>
		int lastServerFrameIdReceived = -1;
		int lastSampleFrameId = -1;
		int lastProcessFrameId = -1;

		public struct SynchronizeParam
		{
			public bool NeedSynchronize;
			public bool RefreshAllField;
		}

		/// <summary>
		/// Bit positions in the per-player and per-faction flag ints: bit 0 (value 1) WasVisible,
		/// bit 1 (value 2) NeedRemoteStateUpdate.
		/// </summary>
		public enum VisibilityState
		{
			WasVisible = 0,
			NeedRemoteStateUpdate = 1,
		}

		Dictionary<PlayerComponent, int> characterVisibilityFlagForPlayers = new Dictionary<PlayerComponent, int>();
		Dictionary<FactionComponent, int> characterVisibilityFlagForFactions = new Dictionary<FactionComponent, int>();
		/// <summary>
		/// Set when visibility changes or when forced, and cleared only when the server takes a new
		/// sample in OnConstantUpdate.
		/// </summary>
		bool needRemoteStateUpdate = true;

		ApplicationRole applicationRole;

		protected override void OnCreate()
		{
			base.OnCreate();

			character = GetComponent<CharacterComponent>();
			health = character.Health;
			multiplayer = World.LevelComponents.GetComponent<MultiplayerComponent>();
			grid = World.GetGlobalComponent<GridComponent>();
			currentRemoteState = new CharacterRemoteState();
			applicationRole = new ApplicationRole(World);
		}

		public override void OnStart()
		{
			base.OnStart();

			if (applicationRole.IsMultiplayerServer)
			{
				multiSync.RegisterCharacter(character);
			}

			// Outside a server or multiplayer client the component turns itself off.
			Enabled = applicationRole.IsServerOrClientMultiplayer;
		}

		protected override void OnDestroy()
		{
			multiSync.UnregisterCharacter(character);

			base.OnDestroy();
		}

		public void SynchronizeInputs(Vector2 newInputs)
		{
			if (character != null)
			{
				CharacterInputRemoteState currentInputRemoteState = InputRemoteState;
				// Only a changed input is sent, so a held stick does not produce a remote call
				// every frame.
				if (currentInputRemoteState.MoveInputs.DistanceSq(newInputs) > 0)
				{
					currentInputRemoteState = default(CharacterInputRemoteState);
					// Nonzero input is scaled to unit length, so (1, 1) is sent as about (0.707,
					// 0.707); zero is kept as is.
					currentInputRemoteState.MoveInputs = (newInputs.IsZero) ? newInputs : newInputs.GetNormalized();
					CharacterInputRemoteState newRemoteState = currentInputRemoteState;
					SynchronizeInputs(newRemoteState);
					// The local copy is stored after sending so the next comparison is against
					// what was sent.
					InputRemoteState = newRemoteState;
				}
			}
		}

		public override void OnConstantUpdate()
		{
			base.OnConstantUpdate();

			if (!character.UpdateRateRegulator.ShouldUpdate())
				return;

			// Sampling happens at most once per sync frame, because lastSampleFrameId is raised to
			// CurrentFrameId below.
			if (character != null && applicationRole.IsMultiplayerServer && lastSampleFrameId < multiSync.CurrentFrameId)
			{
				// Facing is measured as the angle of the object's front around the up axis,
				// relative to world front.
				character.HorizontalRotation = Vector3.AngleAroundAxis(Vector3.Front, character.GameObject.Front, Vector3.Up);

				short x, y;
				QuantizePosition(character.Transform.Position, out x, out y);

				// Inputs in [-1, 1] map to bytes as (v + 1) * 127: -1 gives 0, 0 gives 127, 1
				// gives 254. Rotation is cut to whole degrees by the short cast, so 45.7 becomes
				// 45.
				CharacterRemoteState state = new CharacterRemoteState()
				{
					PositionX = x,
					PositionY = y,
					HorizontalRotation = (short)character.HorizontalRotation.Degrees,
					MoveInputsX = (byte)((character.MoveInput.X + 1.0f) * 127.0f),
					MoveInputsY = (byte)((character.MoveInput.Y + 1.0f) * 127.0f),
					HealthRatio = (byte)((character.Health.Amount / character.Health.Max) * 255)
				};

				// A health of 1 out of 1000 scales to 0.255 and truncates to 0. Bumping it to 1
				// keeps a living character from reading as dead on clients.
				if (state.HealthRatio == 0 && character.Health.Amount > 0.0f)
				{
					state.HealthRatio = 1;
				}

				// The prior sample is kept so InitRemoteStateFieldDirtyFlag can tell whether
				// rotation or health changed.
				previousRemoteState = RemoteState;

				RemoteState = state;

				lastSampleFrameId = multiSync.CurrentFrameId;
				needRemoteStateUpdate = false;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			var dt = World.DeltaTime;

			// Inverse of the byte encoding: 127 / 127 - 1 gives 0, and 254 / 127 - 1 gives 1.
			var moveInputFromState = new Vector2(RemoteState.MoveInputsX / 127.0f - 1.0f, RemoteState.MoveInputsY / 127.0f - 1.0f);

			// A character with nonzero remote input keeps updating even on frames the rate
			// regulator would skip.
			if (!character.UpdateRateRegulator.ShouldUpdate(ref dt) && moveInputFromState.IsZero)
				return;

			if (character != null)
			{
				// The server drives movement from the owner's last input unless AI or fear
				// controls the character.
				if (applicationRole.IsMultiplayerServer)
				{
					if (character.HasAnyAI || character.StateFlags.IsActive<FearState>())
						return;

					character.MoveInput = InputRemoteState.MoveInputs;

					return;
				}

				// A client processes a state only once per server frame, only when a state newer
				// than the last processed one has arrived, and not while following a path.
				if (lastProcessFrameId < multiSync.ServerFrameId && lastProcessFrameId < lastServerFrameIdReceived && !character.IsFollowingPath)
				{
					NeedPositionOverride = false;

					if (!character.IsDead)
					{
						// Health is applied only when the last packet carried the health field.
						// Otherwise the value may be stale.
						if (RemoteState.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.HealthRatio])
						{
							character.Health.Amount = (RemoteState.HealthRatio / 255.0f) * character.Health.Max;
						}
					}

					// Rotation and position are corrected before the move input is applied, so the
					// input acts on the corrected transform.
					ApplyRotationCorrection();

					ApplyPositionCorrection(dt);

					character.MoveInput = moveInputFromState;

					// Realigns the local frame counter to the server frame just processed.
					multiSync.SetNextFrameId(multiSync.ServerFrameId);

					lastProcessFrameId = multiSync.ServerFrameId;
				}
				else
				{
					NeedPositionOverride = false;
				}
			}
		}

		private void ApplyPositionCorrection(Time dt)
		{
			if (multiSync.CurrentFrameId <= multiSync.ServerFrameId && character.CanOverridePosition)
			{
				// Quantization keeps only the horizontal plane, so the local height is reused.
				Vector3 positionFormState = DequantizePosition(RemoteState.PositionX, RemoteState.PositionY);

				positionFormState.Y = character.Transform.Position.Y;

				float distanceSq = character.Transform.Position.DistanceSq(positionFormState);

				// Three cases with the defaults 1.0 and 0.2 compared as squares: an offset of 1.0
				// or more (distanceSq >= 1) teleports; 0.2 to 1.0 (distanceSq >= 0.04) on a moving
				// character sets an override target for other code to read; anything smaller
				// slides.
				if (PositionSynchronisationTeleportTolerance * PositionSynchronisationTeleportTolerance <= distanceSq)
				{
					character.TeleportCharacter(positionFormState, true);
				}
				else if (PositionSynchronisationTolerance * PositionSynchronisationTolerance <= distanceSq && character.CanMove && !character.MoveInput.IsZero)
				{
					PositionOverrideModifier = positionFormState;

					NeedPositionOverride = true;
				}
				else if (character.CanSlideToDestination)
				{
					Vector3 dirToDest = positionFormState - character.Transform.Position;

					if (!dirToDest.IsZero)
					{
						float distanceToTravel = dirToDest.Length;

						dirToDest *= 1.0f / distanceToTravel;

						// The slide speed rises by Accel * dt up to MaxSpeed and keeps its value
						// between calls. With the defaults and dt = 0.1, the first frame reaches
						// speed 0.4 and moves 0.04.
						if (currentSpeed < MaxSpeed)
						{
							currentSpeed += Accel * dt.Seconds;

							if (currentSpeed > MaxSpeed)
								currentSpeed = MaxSpeed;
						}

						var distThisFrame = currentSpeed * dt.Seconds;

						currentDir = dirToDest;

						// The step is capped at the remaining distance, so the slide stops on the
						// target instead of passing it.
						if (distThisFrame < distanceToTravel)
							dirToDest *= distThisFrame;
						else
							dirToDest *= distanceToTravel;

						Vector3 destAfterCorrection = character.Transform.Position + dirToDest;

						character.Transform.Position = destAfterCorrection;

						// The visual is refreshed because the transform was moved directly.
						character.VisualCharacter.UpdateVisualPosition(false);
					}
				}
			}
		}

		private void ApplyRotationCorrection()
		{
			// While the local frame is ahead of the server, it is pulled back and no rotation is
			// applied this call.
			if (multiSync.CurrentFrameId > multiSync.ServerFrameId)
			{
				multiSync.SetNextFrameId(multiSync.ServerFrameId);

				return;
			}

			character.HorizontalRotation = Vector3.AngleAroundAxis(Vector3.Front, character.GameObject.Front, Vector3.Up);

			float diffAngle = RemoteState.HorizontalRotation - character.HorizontalRotation.Degrees;
			
			// With the default tolerance of 0 this test always holds, so the character is set to
			// the remote angle on every processed frame.
			if (RotationSynchronisationTolerance <= Math.Abs(diffAngle))
			{
				character.RotateCharacterHorizontally(Angle.FromDegrees(RemoteState.HorizontalRotation));
			}
		}

		[Remote(RemoteAttribute.Permission.OwnerUnreliable, RemoteAttribute.Permission.OwnerUnreliable, false, false)]
		protected void SynchronizeInputs(CharacterInputRemoteState syncState, RemoteSource peer = null)
		{
			// When the remote-call helper returns true, the body below is skipped for this
			// invocation.
			if (this.RemoteCall(true, nameof(SynchronizeInputs)).CheckAndInvoke(syncState))
				return;

			if (character != null)
			{
				multiplayer?.ResetPlayerAFKActivity(peer);

				InputRemoteState = syncState;
				
				// A dead character stores zero input and does not move.
				if (character.IsDead)
				{
					currentInputRemoteState.MoveInputs = Vector2.Zero;
					return;
				}

				if (!character.HasAnyAI && !character.StateFlags.IsActive<FearState>())
				{
					character.MoveInput = InputRemoteState.MoveInputs;

					// The received input is also written into the outgoing state, so packets carry
					// it before the next sample.
					RemoteState.MoveInputsX = (byte)((character.MoveInput.X + 1.0f) * 127.0f);
					RemoteState.MoveInputsY = (byte)((character.MoveInput.Y + 1.0f) * 127.0f);
				}
			}
		}

		[TemplateIgnore(true)]
		[Browsable(false)]
		public CharacterRemoteState RemoteState
		{
			get
			{
				return currentRemoteState;
			}
			set
			{
				// Any assignment stamps the state as received for the current server frame.
				// OnUpdate and IsLocallyVisible compare against that stamp.
				lastServerFrameIdReceived = multiSync.ServerFrameId;

				currentRemoteState = value;
			}
		}

		public bool IsLocallyVisible()
		{
			// A state received for this server frame or a later one counts as visible. Otherwise
			// the answer depends on whether the local player's faction can see the character, and
			// that check runs only while following a path or when simulating online.
			if (multiSync.ServerFrameId <= lastServerFrameIdReceived)
				return true;

			if (character.IsFollowingPath || multiplayer.SimulateOnline)
				return multiplayer.MyPlayer?.Character?.Faction.CanSee(character, false) ?? false;

			return false;
		}

		public CharacterInputRemoteState InputRemoteState
		{
			get
			{
				return currentInputRemoteState;
			}
			set
			{
				currentInputRemoteState = value;
			}
		}

		bool IsCharacterVisibleByPlayer(PlayerComponent player)
		{
			// A null player or a player without a faction counts as not seeing the character.
			if (player != null)
			{
				if (player.Faction?.CanSee(character, false) ?? false)
					return true;
			}

			return false;
		}

		bool IsCharacterVisibleByFaction(FactionComponent faction)
		{
			return faction.CanSee(character, false);
		}

		public void ForceRemoteStateUpdate()
		{
			// Iterates a copy of the keys because the loop writes values back into the same
			// dictionary. Only faction entries are marked here.
			foreach (var faction in characterVisibilityFlagForFactions.Keys.ToList())
			{
				characterVisibilityFlagForFactions[faction] |= (1 << (int)VisibilityState.NeedRemoteStateUpdate);
			}

			needRemoteStateUpdate = true;
		}

		public SynchronizeParam SynchronizeCharacterForConnection(Connection connection)
		{
			SynchronizeParam sync = new SynchronizeParam();

			sync.RefreshAllField = false;
			var player = multiplayer.GetPlayer(connection.FedId);
			var isVisibleForPlayer = IsCharacterVisibleByPlayer(player);
			var needSync = false;
			var isVisibleChanged = false;

			// An unseen player gets a first sync, and its entry is created with no flags.
			if (characterVisibilityFlagForPlayers.ContainsKey(player))
			{
				// Visibility counts as changed when the character was visible and is now hidden,
				// or when an earlier change is still waiting for a fresh sample.
				isVisibleChanged = !isVisibleForPlayer && (characterVisibilityFlagForPlayers[player] & (1 << (int)VisibilityState.WasVisible)) != 0
					|| (characterVisibilityFlagForPlayers[player] & (1 << (int)VisibilityState.NeedRemoteStateUpdate)) != 0 && needRemoteStateUpdate;

				// Example: a character that becomes hidden is sent on that frame. It is sent once
				// more after the next sample clears needRemoteStateUpdate, because the
				// NeedRemoteStateUpdate bit is still set. The bit is then cleared and sending
				// stops.
				needSync = ((needRemoteStateUpdate == false && (characterVisibilityFlagForPlayers[player] & (1 << (int)VisibilityState.NeedRemoteStateUpdate)) != 0) || (isVisibleForPlayer || isVisibleChanged));
			}
			else
			{
				needSync = true;
				isVisibleChanged = true;

				characterVisibilityFlagForPlayers.Add(player, 0);
			}

			if (isVisibleForPlayer)
			{
				// A full record is asked for when the character was not visible before, or when a
				// new sample is pending.
				sync.RefreshAllField = (characterVisibilityFlagForPlayers[player] & (1 << (int)VisibilityState.WasVisible)) == 0;
				characterVisibilityFlagForPlayers[player] |= (1 << (int)VisibilityState.WasVisible);
				sync.RefreshAllField |= needRemoteStateUpdate;
			}
			else
			{
				characterVisibilityFlagForPlayers[player] &= ~(1 << (int)VisibilityState.WasVisible);
			}

			if (isVisibleChanged)
			{
				characterVisibilityFlagForPlayers[player] |= (1 << (int)VisibilityState.NeedRemoteStateUpdate);
			}
			else
			{
				characterVisibilityFlagForPlayers[player] &= ~(1 << (int)VisibilityState.NeedRemoteStateUpdate);
			}

			// A change marks the whole character as needing a fresh sample, which affects every
			// other player and faction.
			needRemoteStateUpdate |= isVisibleChanged;

			// Path-following characters are never sent, whatever the flags say.
			sync.NeedSynchronize = !character.IsFollowingPath && needSync;

			return sync;
		}

		/// <summary>
		/// Same flag logic as SynchronizeCharacterForConnection, but keyed by faction and with no
		/// null check on the faction.
		/// </summary>
		public SynchronizeParam SynchronizeCharacterForFaction(FactionComponent faction)
		{
			SynchronizeParam sync = new SynchronizeParam();

			sync.RefreshAllField = false;
			var isVisibleForPlayer = IsCharacterVisibleByFaction(faction);
			var needSync = false;
			var isVisibleChanged = false;

			if (characterVisibilityFlagForFactions.ContainsKey(faction))
			{
				isVisibleChanged = !isVisibleForPlayer && (characterVisibilityFlagForFactions[faction] & (1 << (int)VisibilityState.WasVisible)) != 0
					|| (characterVisibilityFlagForFactions[faction] & (1 << (int)VisibilityState.NeedRemoteStateUpdate)) != 0 && needRemoteStateUpdate;

				needSync = ((needRemoteStateUpdate == false && (characterVisibilityFlagForFactions[faction] & (1 << (int)VisibilityState.NeedRemoteStateUpdate)) != 0) || (isVisibleForPlayer || isVisibleChanged));
			}
			else
			{
				needSync = true;
				isVisibleChanged = true;

				characterVisibilityFlagForFactions.Add(faction, 0);
			}

			if (isVisibleForPlayer)
			{
				sync.RefreshAllField = (characterVisibilityFlagForFactions[faction] & (1 << (int)VisibilityState.WasVisible)) == 0;
				characterVisibilityFlagForFactions[faction] |= (1 << (int)VisibilityState.WasVisible);
				sync.RefreshAllField |= needRemoteStateUpdate;
			}
			else
			{
				characterVisibilityFlagForFactions[faction] &= ~(1 << (int)VisibilityState.WasVisible);
			}

			if (isVisibleChanged)
			{
				characterVisibilityFlagForFactions[faction] |= (1 << (int)VisibilityState.NeedRemoteStateUpdate);
			}
			else
			{
				characterVisibilityFlagForFactions[faction] &= ~(1 << (int)VisibilityState.NeedRemoteStateUpdate);
			}

			needRemoteStateUpdate |= isVisibleChanged;

			sync.NeedSynchronize = !character.IsFollowingPath && needSync;

			return sync;
		}

		private void QuantizePosition(Vector3 pos, out short x, out short y)
		{
			x = 0;
			y = 0;
			// The position is split into a grid region index and an offset inside the cell.
			grid.FindGridIndices(pos, out int regionCol, out int regionRow, out Vector2 cellPosition);

			// The region column is masked and shifted into the upper bits of the short.
			x = (short)(x | ((regionCol & grid.QuantizeXAnd) << grid.QuantizeXShift));
			y = (short)(y | ((regionRow & grid.QuantizeYAnd) << grid.QuantizeYShift));

			// The lower bits hold the in-cell offset as a fraction of CellSize times
			// QuantizeDeltaX. An offset of half a cell stores half of QuantizeDeltaX.
			x = (short)(x | ((int)((cellPosition.X / grid.CellSize) * grid.QuantizeDeltaX) & grid.QuantizeDeltaXAnd));
			y = (short)(y | ((int)((cellPosition.Y / grid.CellSize) * grid.QuantizeDeltaY) & grid.QuantizeDeltaYAnd));
		}

		public void QuantizePositionAndAssign(Vector3 pos)
		{
			// Writes straight into the current state without updating lastServerFrameIdReceived.
			QuantizePosition(pos, out currentRemoteState.PositionX, out currentRemoteState.PositionY);
		}

		private Vector3 DequantizePosition(short x, short y)
		{
			// Shift binds tighter than &, so this masks with QuantizeXAnd << QuantizeXShift and
			// then shifts back, matching QuantizePosition.
			int regionCol = (x & grid.QuantizeXAnd << grid.QuantizeXShift) >> grid.QuantizeXShift;
			int regionRow = (y & grid.QuantizeYAnd << grid.QuantizeYShift) >> grid.QuantizeYShift;
			Vector2 cellPostion;
			cellPostion.X = ((x & grid.QuantizeDeltaXAnd) / (float)(grid.QuantizeDeltaX)) * grid.CellSize;
			cellPostion.Y = ((y & grid.QuantizeDeltaYAnd) / (float)(grid.QuantizeDeltaY)) * grid.CellSize;

			return grid.FindWorldPosition(regionCol, regionRow, cellPostion);
		}

		public Vector3 DequantizeCurrentRemotePosition()
		{
			return DequantizePosition(RemoteState.PositionX, RemoteState.PositionY);
		}

		public void InitRemoteStateFieldDirtyFlag()
		{
			for (int i = 0; i < (int)RemoteStateField.Count; ++i)
			{
				// Without a previous sample, every field is marked so the first record is
				// complete.
				if (previousRemoteState == null)
				{
					RemoteStateFieldWriteDirtyFlag[i] = true;
				}
				else
				{
					RemoteStateFieldWriteDirtyFlag[i] = false;
				}
			}

			if (previousRemoteState != null)
			{
				// Position goes on even server frames, inputs on every frame, rotation on change
				// or on even frames, and health on change or every fourth frame. Frame 7 sends
				// inputs plus any changed rotation or health; frame 8 sends all four.
				if ((multiSync.ServerFrameId & 0x1) == 0)
				{
					RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.Position] = true;
				}

				RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.MoveInputs] = true;

				if (previousRemoteState.HorizontalRotation != currentRemoteState.HorizontalRotation
					||
					(multiSync.ServerFrameId & 0x1) == 0)
				{
					RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.HorizontalRotation] = true;
				}

				if ((multiSync.ServerFrameId & 0x3) == 0
					||
					previousRemoteState.HealthRatio != currentRemoteState.HealthRatio)
				{
					RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.HealthRatio] = true;
				}
			}
		}

		public void WritePackedCharacterRemoteState(BinaryWriter binWriter, bool forceAllField = false)
		{
			// The network id is fetched once and cached, and it is written as a short.
			if (characterNetworkId == -1)
				characterNetworkId = character.GameObject.GetNetworkId();

			binWriter.Write((short)(characterNetworkId));

			byte remoteStateMask = 0;

			// The mask bits are built from the same flags that guard the writes below, so the
			// reader can follow the mask to know which fields come next.
			foreach (RemoteStateField element in Enum.GetValues(typeof(RemoteStateField)))
			{
				if (element == RemoteStateField.Count)
					continue;

				if (RemoteStateFieldWriteDirtyFlag[(int)element] || forceAllField)
				{
					remoteStateMask |= (byte)(1 << (int)element);
				}
			}

			binWriter.Write(remoteStateMask);

			if (RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.Position] || forceAllField)
			{
				binWriter.Write(currentRemoteState.PositionX);
				binWriter.Write(currentRemoteState.PositionY);
			}

			if (RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.MoveInputs] || forceAllField)
			{
				binWriter.Write(currentRemoteState.MoveInputsX);
				binWriter.Write(currentRemoteState.MoveInputsY);
			}

			if (RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.HorizontalRotation] || forceAllField)
			{
				binWriter.Write(currentRemoteState.HorizontalRotation);
			}

			if (RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.HealthRatio] || forceAllField)
			{
				binWriter.Write(currentRemoteState.HealthRatio);
			}
		}

		public void ReadPackedCharacterRemoteState(BinaryReader binReader)
		{
			// The id written ahead of the mask is not read here. The stream must already be at the
			// mask byte.
			ReadFromStream(binReader, ref currentRemoteState);

			lastServerFrameIdReceived = multiSync.ServerFrameId;
		}

		/// <summary>
		/// Reads in the same order WritePackedCharacterRemoteState writes: mask byte, two shorts of
		/// position, two bytes of input, a short of rotation, then a byte of health. Missing fields
		/// keep their old values.
		/// </summary>
		static public void ReadFromStream(BinaryReader binReader, ref CharacterRemoteState remoteState)
		{
			byte remoteStateMask = binReader.ReadByte();

			for (int i = 0; i < (int)RemoteStateField.Count; ++i)
			{
				remoteState.RemoteStateFieldReadDirtyFlag[i] = (remoteStateMask & (1 << i)) != 0;
			}

			if (remoteState.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.Position])
			{
				remoteState.PositionX = binReader.ReadInt16();
				remoteState.PositionY = binReader.ReadInt16();
			}

			if (remoteState.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.MoveInputs])
			{
				remoteState.MoveInputsX = binReader.ReadByte();
				remoteState.MoveInputsY = binReader.ReadByte();
			}

			if (remoteState.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.HorizontalRotation])
			{
				remoteState.HorizontalRotation = binReader.ReadInt16();
			}

			if (remoteState.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.HealthRatio])
			{
				remoteState.HealthRatio = binReader.ReadByte();
			}
		}
	}
}
