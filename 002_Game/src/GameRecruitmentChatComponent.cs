/*
 * Builds the recruitment chat room name from the base server room name, the player's highest
 * application version divided by 100 and a "_dev" suffix for developer profiles, then starts
 * listening through the base class. It skips that start in client multiplayer worlds. The profile
 * component is looked up once and cached in playerProfile, which IFastAccess can also read and
 * write by token.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Diagnostics;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::Ixtarex.Engine;
using global::Ixtarex.OnlinePlatform;
using global::Ixtarex.OnlinePlatform.UsernameView;
using static global::Ixtarex.Util.Json;
using global::Ixtarex.Aspects;
using global::Ixtarex.Sequences;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game
{
    public class GameRecruitmentChatComponent : GameChatComponent, global::Ixtarex.Aspects.IFastAccess
    {
        PlayerProfileComponent playerProfile;
        private static Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        public override void StartListeningTask()
        {
            if (playerProfile == null)
                playerProfile = PlayerProfileSceneExtension.GetProfileComponent(World, Session.FedId);
            // Reset from the base name on each call so suffixes do not pile up across repeated
            // starts.
            ChatRoomName = BaseChatRoomNameServer;
            if (playerProfile != null)
            {
                // Integer division, so with base name "Recruit" a version of 215 gives
                // "Recruit_2"; without a profile the base name stays as is.
                var majorVersion = playerProfile.HighestApplicationVersion / 100;
                ChatRoomName += string.Format("_{0}", majorVersion.ToString());
            }
            if (Session != null)
            {
                // A null profile counts as not a developer, so a developer with version 215 gets
                // "Recruit_2_dev".
                if (playerProfile?.IsDeveloper ?? false)
                {
                    ChatRoomName += "_dev";
                }
            }
            // The name is still updated in client multiplayer, but listening is not started there.
            if (!SceneExtentions.IsClientMultiplayer(World))
                base.StartListeningTask();
        }
        /// <summary>
        /// A level above zero passes the write to the base class one level down; token 1 sets
        /// playerProfile and other tokens throw.
        /// </summary>
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { if (level > 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return; } switch (token) { case 1: this.playerProfile = (Game.PlayerProfileComponent)value; break; default: throw new global::Ixtarex.Aspects.FastAccessException(token); } }
        object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) { if (level > 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); } switch (token) { case 1: return this.playerProfile; default: throw new global::Ixtarex.Aspects.FastAccessException(token); } }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int __n7dc579d22ecb15f43fb212af(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null) __FastAccessMap = new Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(1) { { new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameRecruitmentChatComponent", "playerProfile"), 1 } };
            // Keys not in the one-entry map are resolved by GameChatComponent at level plus one; a
            // match gets the level shifted into bits 24 and up.
            int token; if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) { token = Game.GameChatComponent.__n7dc579d22ecb15f43fb212af(fastTokenKey, level + 1); } else token |= level << 24; return token;
        }
    }
}
