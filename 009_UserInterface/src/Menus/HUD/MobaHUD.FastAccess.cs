/*
 * Translates a token key, made of an assembly-qualified type string and a member name, into a
 * packed integer for MobaHUD's fields and UI elements. It also records how many class levels the
 * lookup climbed. A static dictionary is built lazily on the first call and assigns each of 82
 * member names of MobaHUD a fixed id from 1 to 82. A key found there is returned with the caller's
 * level stored in the top byte. A key not found is passed to the HUD base class with the level
 * raised by one, so each step up the hierarchy adds one to the level that ends up in the result.
 * The map is shared by all instances, and all calls go through one type-wide lock.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
namespace UserInterface.Menus.HUD
{
    public partial class MobaHUD : HUD, IFastAccess
    {
        /// <summary>
        /// Synchronized on a static method makes the runtime lock on the MobaHUD type object for
        /// the whole call. The null check and the dictionary build at the top therefore cannot run
        /// on two threads at once, so at most one map is ever assigned. The lock also covers every
        /// later lookup and the forwarding call into HUD.bsl. Concurrent callers wait for each
        /// other rather than reading the map in parallel. The 'new' modifier hides a base member of
        /// the same name, so a call made through a HUD-typed reference does not reach this version.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static new int bsd(FastTokenKey fastTokenKey, int level)
        {
            // The map is built only once, on the first call that finds the shared field still
            // null, and it is reused by every later call. The initial capacity of 82 matches the
            // number of entries below, so filling the dictionary does not make it grow. Each key
            // pairs the same type string with one member name, and the ids run from 1 to 82 with
            // no gaps and no repeats. A collection initializer adds entries through Add, so
            // putting in a second entry equal to an existing key would throw on that first call
            // and leave the field null. When a member is added, give it the next free id and raise
            // the capacity to match. Keeping every id below 2^24 keeps it clear of the level bits
            // that the return statement puts in.
            if (null == __FastAccessMap)
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(82)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_skillBtnsInit"),
                        1
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_isCameraMoving"),
                        2
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_pingLimit"),
                        3
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_currentState"),
                        4
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_pingCheckInterval"),
                        5
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_updateInterval"),
                        6
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_drawInterval"),
                        7
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_prevLatencyValue"),
                        8
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_prevLatencyCondition"),
                        9
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_playerTeamScore"),
                        10
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_enemyTeamScore"),
                        11
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_gameResultArgs"),
                        12
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_mobaRewardArgs"),
                        13
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tick_ping"),
                        14
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tick_update"),
                        15
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tick_draw"),
                        16
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tween_resetAdvancedBtns"),
                        17
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_playerScore"),
                        18
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_mobaBridge"),
                        19
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_soundBridge"),
                        20
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_multiplayerComponent"),
                        21
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_minimapComponent"),
                        22
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_myPlayerComponent"),
                        23
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_pingComponent"),
                        24
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_teamScore"),
                        25
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_teamScoreBg"),
                        26
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_scoreTeam1"),
                        27
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_scoreTeam2"),
                        28
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_elapsedTime"),
                        29
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_IdleWarning"),
                        30
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_death"),
                        31
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_deathBg"),
                        32
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_respawnTime"),
                        33
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","list_team"),
                        34
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","list_opponent"),
                        35
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_minimapInterfaceHolder"),
                        36
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_minimapScreen"),
                        37
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_miniMap"),
                        38
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_hiddenDragZoneHolder"),
                        39
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_hiddenDragZone"),
                        40
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_playerScore"),
                        41
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_playerScoreBg"),
                        42
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_playerKillIcon"),
                        43
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_playerDeathIcon"),
                        44
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_playerAssistIcon"),
                        45
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_playerKill"),
                        46
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_playerDeath"),
                        47
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_playerAssist"),
                        48
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_settings"),
                        49
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_options"),
                        50
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_sound"),
                        51
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_voice"),
                        52
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_latency"),
                        53
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_latencyIcon"),
                        54
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_latency"),
                        55
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_shop"),
                        56
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_shopGold"),
                        57
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_ping"),
                        58
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_killNotification"),
                        59
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_commands"),
                        60
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_commandsAttack"),
                        61
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_commandsDefence"),
                        62
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_commandsRally"),
                        63
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_commandsChat"),
                        64
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_skillBtnsHolder"),
                        65
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_skill6"),
                        66
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_attackMinion"),
                        67
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_attackBuilding"),
                        68
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_countdown"),
                        69
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_countdownHolder"),
                        70
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_countdownBg"),
                        71
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_countdownDecoHolder"),
                        72
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","tf_countdownDeco"),
                        73
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_talentSelection"),
                        74
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_talentTree"),
                        75
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","btn_talents"),
                        76
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_scoreboard"),
                        77
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_quickChatScreen"),
                        78
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","mc_quickChat"),
                        79
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","_mobaPortraitsByChampion"),
                        80
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","isTalentSelecting"),
                        81
                    }
                    ,
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.MobaHUD","current"),
                        82
                    }
                }
                // The finished dictionary is stored only after every entry has been added. A call
                // that fails partway through therefore leaves no half-filled map behind. The next
                // call starts the build again from the beginning.
                ;
            // A receives the id from the lookup when the key is found. If the key is not found,
            // TryGetValue sets A to zero, but that zero is never returned because the miss branch
            // leaves the method first.
            int A;
            // The lookup uses FastTokenKey's own equality and hash to match keys. A key is only
            // found when both its type string and its member name equal one of the pairs above. A
            // key from any other class, or a member name not listed, misses here. It is then
            // handed to HUD.bsl with level + 1, and whatever that method returns, found or not, is
            // passed back unchanged. A caller that starts at level 0 therefore gets level 0 for
            // MobaHUD members and level 1 for members that HUD.bsl resolves.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out A))
                return HUD.bsl(fastTokenKey, level + 1);
            // The id stays in the low 24 bits, and the level is shifted into bits 24 and above, so
            // the two parts can be read back separately with a mask and a shift. For example,
            // "_pingLimit" has id 3. At level 0 the result is 3 | 0 = 3. At level 1 it is 3 |
            // 16777216 = 16777219, and at level 2 it is 3 | 33554432 = 33554435. "current" has id
            // 82, which gives 82 at level 0. Since every id here is at most 82, the OR never
            // overlaps the level bits. The shift is done on a 32-bit int, so a level of 128
            // reaches the sign bit and makes the result negative. Levels of 256 and above lose
            // their high bits entirely.
            return A | (level << 24);
        }
    }
}
