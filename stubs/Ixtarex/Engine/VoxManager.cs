// Stand-in for the engine runtime's sound engine (Vox), which is not rebuilt: it keeps why sounds
// and music are muted (a set of reasons each), the music volume, and whether the device's own
// music plays, which the host reports.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public static class VoxManager
	{
		static readonly HashSet<string> soundMutes = new HashSet<string>();
		static readonly HashSet<string> musicMutes = new HashSet<string>();
		static bool userMusicPlaying;
		static readonly HashSet<string> pausedGroups = new HashSet<string>();

		public const string MasterGroupName = "Master";

		public static bool IsGroupPaused(string group) => pausedGroups.Contains(group);

		// The fade is the engine's; the stand-in pauses and resumes at once.
		public static void PauseGroup(string group, float fade) => pausedGroups.Add(group);

		public static void ResumeGroup(string group, float fade) => pausedGroups.Remove(group);

		public static float MusicVolume { get; private set; } = 1;

		static readonly Dictionary<string, float> groupVolumes = new Dictionary<string, float>();

		/// <summary>A group's volume (0 to 1); the stand-in only keeps it.</summary>
		public static void SetGroupVolume(string group, float volume) => groupVolumes[group] = volume;

		public static bool SoundsMuted => soundMutes.Count > 0;

		public static bool MusicMuted => musicMutes.Count > 0;

		public static event Action<bool> UserMusicStateChanged;

		public static bool IsUserMusicPlaying() => userMusicPlaying;

		/// <summary>
		/// What the host reports: the device's own music started or stopped.
		/// </summary>
		public static void SetUserMusicPlaying(bool playing)
		{
			userMusicPlaying = playing;
			UserMusicStateChanged?.Invoke(playing);
		}

		public static void MuteAllSounds(string reason) => soundMutes.Add(reason);

		public static void UnmuteAllSounds(string reason) => soundMutes.Remove(reason);

		// The same with a fade, which this sound engine does not play.
		public static void MuteAllSounds(string reason, float fadeSeconds) => MuteAllSounds(reason);

		public static void UnmuteAllSounds(string reason, float fadeSeconds) => UnmuteAllSounds(reason);

		static readonly List<string> snapshots = new List<string>();

		// The mix snapshots applied, last pushed last (the stand-in only keeps them).
		public static void PushGroupSnapshot(string snapshot) => snapshots.Add(snapshot);

		public static void PopGroupSnapshot(string snapshot) => snapshots.Remove(snapshot);

		public static void MuteAllMusic(string reason) => musicMutes.Add(reason);

		public static void UnmuteAllMusic(string reason, float volume)
		{
			musicMutes.Remove(reason);
			MusicVolume = volume;
		}
	}
}
