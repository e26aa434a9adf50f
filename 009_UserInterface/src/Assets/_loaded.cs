/*
 * Maps asset names to relative file paths under the `_loaded/` root, one public static string
 * field per file, so other code can name an image by field instead of spelling out the path. There
 * are no methods and no lookup logic. Each field is set by its static initializer before the
 * class's static fields are first read, and every use is a plain read such as `_loaded.Soft`. The
 * fields are grouped by subfolder (buffs, currencies, energies, gear, heroPortraits, leagues,
 * liveOps, loadingHints, outfitRarities, shop, skills, textIcon), and in most groups the field
 * name repeats the file's base name. None is const or readonly, so an assignment anywhere in the
 * program changes the path that every later reader sees.
 */
namespace UserInterface.Assets 
{
	/// <summary>
	/// Declared as an ordinary class rather than a static one, so `new _loaded()` compiles but
	/// gives an object with no instance members; every path is reached through the type name. The
	/// fields are static strings, not consts. Callers' compiled code therefore reads each value at
	/// run time instead of embedding a copy. Because none is readonly, a statement that points one
	/// field at another file changes what every later read returns, process-wide, until it is
	/// assigned again.
	/// </summary>
	public class _loaded 
	{
		/// <summary>
		/// One of only two entries ending in .xtra instead of .png. Its base name, currencies, is
		/// also the name of the `_loaded/currencies/` folder whose images appear further down, from
		/// ChaosOrb through Soft. The string `_loaded/currencies.xtra` names a file beside that
		/// folder, not inside it, so prefix tests on `_loaded/currencies` match both this entry and
		/// every currency image.
		/// </summary>
		public static string currencies = "_loaded/currencies.xtra";
		/// <summary>
		/// The second .xtra entry, which sits beside the `_loaded/textIcon/` folder in the same way
		/// the previous entry sits beside currencies. The folder's own images start at battlerating
		/// near the end of the class. A comparison that cuts off at the last slash yields `_loaded`
		/// for this path but `_loaded/textIcon` for the folder's images, so the two must be told
		/// apart by the extension or by the slash, not by the shared word.
		/// </summary>
		public static string textIcon = "_loaded/textIcon.xtra";
		/// <summary>
		/// The buffs folder holds both buff_ and debuff_ images, 105 entries in all, and almost
		/// every image comes as a pair: the plain name, then the same name with _big placed before
		/// .png. For example, buff_attack_speed_up reads as
		/// `_loaded/buffs/buff_attack_speed_up.png`, and its partner differs only by `_big` before
		/// the extension. Code that picks between the two sizes reads two fields whose names differ
		/// by that suffix alone.
		/// </summary>
		public static string buff_attack_speed_up = "_loaded/buffs/buff_attack_speed_up.png";
		public static string buff_attack_speed_up_big = "_loaded/buffs/buff_attack_speed_up_big.png";
		/// <summary>
		/// A separate image from buff_hp_shield further down. The boss and non-boss shields are
		/// four distinct files, counting each one's _big partner, so no path for one can be made by
		/// removing or adding the boss_ part of the other's name.
		/// </summary>
		public static string buff_boss_hp_shield = "_loaded/buffs/buff_boss_hp_shield.png";
		public static string buff_boss_hp_shield_big = "_loaded/buffs/buff_boss_hp_shield_big.png";
		public static string buff_cooldown = "_loaded/buffs/buff_cooldown.png";
		public static string buff_cooldown_big = "_loaded/buffs/buff_cooldown_big.png";
		public static string buff_crit_up = "_loaded/buffs/buff_crit_up.png";
		public static string buff_crit_up_big = "_loaded/buffs/buff_crit_up_big.png";
		public static string buff_damage_reflection = "_loaded/buffs/buff_damage_reflection.png";
		public static string buff_damage_reflection_big = "_loaded/buffs/buff_damage_reflection_big.png";
		public static string buff_defense_up = "_loaded/buffs/buff_defense_up.png";
		public static string buff_defense_up_big = "_loaded/buffs/buff_defense_up_big.png";
		public static string buff_endure = "_loaded/buffs/buff_endure.png";
		public static string buff_endure_big = "_loaded/buffs/buff_endure_big.png";
		public static string buff_enrage = "_loaded/buffs/buff_enrage.png";
		public static string buff_enrage_big = "_loaded/buffs/buff_enrage_big.png";
		public static string buff_haste = "_loaded/buffs/buff_haste.png";
		public static string buff_haste_big = "_loaded/buffs/buff_haste_big.png";
		public static string buff_hitshield = "_loaded/buffs/buff_hitshield.png";
		public static string buff_hitshield_big = "_loaded/buffs/buff_hitshield_big.png";
		/// <summary>
		/// From here on, some buffs gain a third and fourth entry: a _legendary image and its
		/// _legendary_big partner, placed right after the plain pair. Among the buff_ names,
		/// hitshield, hp_shield, invulnerability, strength and toughness have this four-entry
		/// shape. The suffix order is always _legendary then _big, so a field such as
		/// buff_hitshield_big_legendary does not exist and would not compile.
		/// </summary>
		public static string buff_hitshield_legendary = "_loaded/buffs/buff_hitshield_legendary.png";
		public static string buff_hitshield_legendary_big = "_loaded/buffs/buff_hitshield_legendary_big.png";
		public static string buff_hp_shield = "_loaded/buffs/buff_hp_shield.png";
		public static string buff_hp_shield_big = "_loaded/buffs/buff_hp_shield_big.png";
		public static string buff_hp_shield_legendary = "_loaded/buffs/buff_hp_shield_legendary.png";
		public static string buff_hp_shield_legendary_big = "_loaded/buffs/buff_hp_shield_legendary_big.png";
		public static string buff_immunity = "_loaded/buffs/buff_immunity.png";
		public static string buff_immunity_big = "_loaded/buffs/buff_immunity_big.png";
		public static string buff_invulnerability = "_loaded/buffs/buff_invulnerability.png";
		public static string buff_invulnerability_big = "_loaded/buffs/buff_invulnerability_big.png";
		public static string buff_invulnerability_legendary = "_loaded/buffs/buff_invulnerability_legendary.png";
		public static string buff_invulnerability_legendary_big = "_loaded/buffs/buff_invulnerability_legendary_big.png";
		public static string buff_magic_shield = "_loaded/buffs/buff_magic_shield.png";
		public static string buff_magic_shield_big = "_loaded/buffs/buff_magic_shield_big.png";
		public static string buff_offense_up = "_loaded/buffs/buff_offense_up.png";
		public static string buff_offense_up_big = "_loaded/buffs/buff_offense_up_big.png";
		public static string buff_regeneration = "_loaded/buffs/buff_regeneration.png";
		public static string buff_regeneration_big = "_loaded/buffs/buff_regeneration_big.png";
		public static string buff_strength = "_loaded/buffs/buff_strength.png";
		public static string buff_strength_big = "_loaded/buffs/buff_strength_big.png";
		public static string buff_strength_legendary = "_loaded/buffs/buff_strength_legendary.png";
		public static string buff_strength_legendary_big = "_loaded/buffs/buff_strength_legendary_big.png";
		public static string buff_toughness = "_loaded/buffs/buff_toughness.png";
		public static string buff_toughness_big = "_loaded/buffs/buff_toughness_big.png";
		public static string buff_toughness_legendary = "_loaded/buffs/buff_toughness_legendary.png";
		public static string buff_toughness_legendary_big = "_loaded/buffs/buff_toughness_legendary_big.png";
		/// <summary>
		/// The only entry in the buffs folder with no _big partner; the next field already moves on
		/// to attack speed. Any code that reaches a big icon by naming the _big field for each
		/// debuff has nothing to read for accuracy, and a switch over debuffs that expects pairs
		/// must handle this one alone.
		/// </summary>
		public static string debuff_accuracy = "_loaded/buffs/debuff_accuracy.png";
		public static string debuff_attack_speed_down = "_loaded/buffs/debuff_attack_speed_down.png";
		public static string debuff_attack_speed_down_big = "_loaded/buffs/debuff_attack_speed_down_big.png";
		public static string debuff_blight = "_loaded/buffs/debuff_blight.png";
		public static string debuff_blight_big = "_loaded/buffs/debuff_blight_big.png";
		/// <summary>
		/// Among the debuff_ names, blight, block, glancing, mortal_wounds, offense_down, silence
		/// and withering each have the four-entry shape of plain, _big, _legendary and
		/// _legendary_big. The legendary pair always follows the plain pair, so each group spans
		/// four lines in a row, as blight does here.
		/// </summary>
		public static string debuff_blight_legendary = "_loaded/buffs/debuff_blight_legendary.png";
		public static string debuff_blight_legendary_big = "_loaded/buffs/debuff_blight_legendary_big.png";
		public static string debuff_blind = "_loaded/buffs/debuff_blind.png";
		public static string debuff_blind_big = "_loaded/buffs/debuff_blind_big.png";
		public static string debuff_block = "_loaded/buffs/debuff_block.png";
		public static string debuff_block_big = "_loaded/buffs/debuff_block_big.png";
		public static string debuff_block_legendary = "_loaded/buffs/debuff_block_legendary.png";
		public static string debuff_block_legendary_big = "_loaded/buffs/debuff_block_legendary_big.png";
		public static string debuff_defense_down = "_loaded/buffs/debuff_defense_down.png";
		public static string debuff_defense_down_big = "_loaded/buffs/debuff_defense_down_big.png";
		public static string debuff_dot = "_loaded/buffs/debuff_dot.png";
		public static string debuff_dot_big = "_loaded/buffs/debuff_dot_big.png";
		public static string debuff_fear = "_loaded/buffs/debuff_fear.png";
		public static string debuff_fear_big = "_loaded/buffs/debuff_fear_big.png";
		public static string debuff_glancing = "_loaded/buffs/debuff_glancing.png";
		public static string debuff_glancing_big = "_loaded/buffs/debuff_glancing_big.png";
		public static string debuff_glancing_legendary = "_loaded/buffs/debuff_glancing_legendary.png";
		public static string debuff_glancing_legendary_big = "_loaded/buffs/debuff_glancing_legendary_big.png";
		public static string debuff_immobilize = "_loaded/buffs/debuff_immobilize.png";
		public static string debuff_immobilize_big = "_loaded/buffs/debuff_immobilize_big.png";
		public static string debuff_marked = "_loaded/buffs/debuff_marked.png";
		public static string debuff_marked_big = "_loaded/buffs/debuff_marked_big.png";
		public static string debuff_mortal_wounds = "_loaded/buffs/debuff_mortal_wounds.png";
		public static string debuff_mortal_wounds_big = "_loaded/buffs/debuff_mortal_wounds_big.png";
		public static string debuff_mortal_wounds_legendary = "_loaded/buffs/debuff_mortal_wounds_legendary.png";
		public static string debuff_mortal_wounds_legendary_big = "_loaded/buffs/debuff_mortal_wounds_legendary_big.png";
		/// <summary>
		/// Motion bomb appears only in its legendary form: there is no debuff_motion_bomb or
		/// debuff_motion_bomb_big, only this field and its _legendary_big partner. The text icon
		/// set near the end matches this, with motion_bomb_legendary as its sole entry for the
		/// effect.
		/// </summary>
		public static string debuff_motion_bomb_legendary = "_loaded/buffs/debuff_motion_bomb_legendary.png";
		public static string debuff_motion_bomb_legendary_big = "_loaded/buffs/debuff_motion_bomb_legendary_big.png";
		public static string debuff_offense_down = "_loaded/buffs/debuff_offense_down.png";
		public static string debuff_offense_down_big = "_loaded/buffs/debuff_offense_down_big.png";
		public static string debuff_offense_down_legendary = "_loaded/buffs/debuff_offense_down_legendary.png";
		public static string debuff_offense_down_legendary_big = "_loaded/buffs/debuff_offense_down_legendary_big.png";
		public static string debuff_provoke = "_loaded/buffs/debuff_provoke.png";
		public static string debuff_provoke_big = "_loaded/buffs/debuff_provoke_big.png";
		public static string debuff_shred_defense = "_loaded/buffs/debuff_shred_defense.png";
		public static string debuff_shred_defense_big = "_loaded/buffs/debuff_shred_defense_big.png";
		public static string debuff_silence = "_loaded/buffs/debuff_silence.png";
		public static string debuff_silence_big = "_loaded/buffs/debuff_silence_big.png";
		public static string debuff_silence_legendary = "_loaded/buffs/debuff_silence_legendary.png";
		public static string debuff_silence_legendary_big = "_loaded/buffs/debuff_silence_legendary_big.png";
		public static string debuff_sleep = "_loaded/buffs/debuff_sleep.png";
		public static string debuff_sleep_big = "_loaded/buffs/debuff_sleep_big.png";
		public static string debuff_slow = "_loaded/buffs/debuff_slow.png";
		public static string debuff_slow_big = "_loaded/buffs/debuff_slow_big.png";
		public static string debuff_stun = "_loaded/buffs/debuff_stun.png";
		public static string debuff_stun_big = "_loaded/buffs/debuff_stun_big.png";
		public static string debuff_vulnerability = "_loaded/buffs/debuff_vulnerability.png";
		public static string debuff_vulnerability_big = "_loaded/buffs/debuff_vulnerability_big.png";
		public static string debuff_weakness = "_loaded/buffs/debuff_weakness.png";
		public static string debuff_weakness_big = "_loaded/buffs/debuff_weakness_big.png";
		public static string debuff_withering = "_loaded/buffs/debuff_withering.png";
		public static string debuff_withering_big = "_loaded/buffs/debuff_withering_big.png";
		public static string debuff_withering_legendary = "_loaded/buffs/debuff_withering_legendary.png";
		public static string debuff_withering_legendary_big = "_loaded/buffs/debuff_withering_legendary_big.png";
		/// <summary>
		/// The 84 currency images follow, grouped by subfolder: ChaosOrb, DragonBone, Essence,
		/// Event, Gacha, GuildCurrency, Guildwar, Hard, Outfit, Potion, Pvp, SNK and Soft. Each
		/// subfolder keeps its own casing in the path (DragonBone, GuildCurrency, Guildwar), so a
		/// path built by hand must copy that casing exactly to compare equal to these strings under
		/// the default ordinal equality.
		/// </summary>
		public static string ChaosOrb = "_loaded/currencies/ChaosOrb/ChaosOrb.png";
		public static string ChaosOrbShard = "_loaded/currencies/ChaosOrb/ChaosOrbShard.png";
		/// <summary>
		/// The folder is spelled DragonBone, but the field and file names start with a lowercase d,
		/// unlike most currency names, which start with a capital. The three grades, basic,
		/// legendary and rare, each have a separate shop image whose field adds the icon_shop_
		/// prefix, so the same grade maps to two different files depending on which field is read.
		/// </summary>
		public static string dragonBone_basic = "_loaded/currencies/DragonBone/dragonBone_basic.png";
		public static string dragonBone_legendary = "_loaded/currencies/DragonBone/dragonBone_legendary.png";
		public static string dragonBone_rare = "_loaded/currencies/DragonBone/dragonBone_rare.png";
		/// <summary>
		/// The Essence folder holds 36 entries: three levels (High, Low, Mid) times six kinds
		/// (Dark, Fire, Generic, Light, Nature, Water) times two forms, the plain one and the one
		/// ending in SNK. The levels appear in alphabetical order, High then Low then Mid, not in
		/// the order the words suggest, so finding a level's entries by position in the list needs
		/// that order in mind.
		/// </summary>
		public static string HighDarkEssence = "_loaded/currencies/Essence/HighDarkEssence.png";
		/// <summary>
		/// Each SNK form sits directly after its plain form and in the same Essence folder. It is
		/// not in the separate SNK folder, which holds only HardSNK, so SNK images are spread over
		/// several folders and the suffix alone does not tell which folder a path uses.
		/// </summary>
		public static string HighDarkEssenceSNK = "_loaded/currencies/Essence/HighDarkEssenceSNK.png";
		public static string HighFireEssence = "_loaded/currencies/Essence/HighFireEssence.png";
		public static string HighFireEssenceSNK = "_loaded/currencies/Essence/HighFireEssenceSNK.png";
		public static string HighGenericEssence = "_loaded/currencies/Essence/HighGenericEssence.png";
		public static string HighGenericEssenceSNK = "_loaded/currencies/Essence/HighGenericEssenceSNK.png";
		public static string HighLightEssence = "_loaded/currencies/Essence/HighLightEssence.png";
		public static string HighLightEssenceSNK = "_loaded/currencies/Essence/HighLightEssenceSNK.png";
		public static string HighNatureEssence = "_loaded/currencies/Essence/HighNatureEssence.png";
		public static string HighNatureEssenceSNK = "_loaded/currencies/Essence/HighNatureEssenceSNK.png";
		public static string HighWaterEssence = "_loaded/currencies/Essence/HighWaterEssence.png";
		public static string HighWaterEssenceSNK = "_loaded/currencies/Essence/HighWaterEssenceSNK.png";
		public static string LowDarkEssence = "_loaded/currencies/Essence/LowDarkEssence.png";
		public static string LowDarkEssenceSNK = "_loaded/currencies/Essence/LowDarkEssenceSNK.png";
		public static string LowFireEssence = "_loaded/currencies/Essence/LowFireEssence.png";
		public static string LowFireEssenceSNK = "_loaded/currencies/Essence/LowFireEssenceSNK.png";
		public static string LowGenericEssence = "_loaded/currencies/Essence/LowGenericEssence.png";
		public static string LowGenericEssenceSNK = "_loaded/currencies/Essence/LowGenericEssenceSNK.png";
		public static string LowLightEssence = "_loaded/currencies/Essence/LowLightEssence.png";
		public static string LowLightEssenceSNK = "_loaded/currencies/Essence/LowLightEssenceSNK.png";
		public static string LowNatureEssence = "_loaded/currencies/Essence/LowNatureEssence.png";
		public static string LowNatureEssenceSNK = "_loaded/currencies/Essence/LowNatureEssenceSNK.png";
		public static string LowWaterEssence = "_loaded/currencies/Essence/LowWaterEssence.png";
		public static string LowWaterEssenceSNK = "_loaded/currencies/Essence/LowWaterEssenceSNK.png";
		public static string MidDarkEssence = "_loaded/currencies/Essence/MidDarkEssence.png";
		public static string MidDarkEssenceSNK = "_loaded/currencies/Essence/MidDarkEssenceSNK.png";
		public static string MidFireEssence = "_loaded/currencies/Essence/MidFireEssence.png";
		public static string MidFireEssenceSNK = "_loaded/currencies/Essence/MidFireEssenceSNK.png";
		public static string MidGenericEssence = "_loaded/currencies/Essence/MidGenericEssence.png";
		public static string MidGenericEssenceSNK = "_loaded/currencies/Essence/MidGenericEssenceSNK.png";
		public static string MidLightEssence = "_loaded/currencies/Essence/MidLightEssence.png";
		public static string MidLightEssenceSNK = "_loaded/currencies/Essence/MidLightEssenceSNK.png";
		public static string MidNatureEssence = "_loaded/currencies/Essence/MidNatureEssence.png";
		public static string MidNatureEssenceSNK = "_loaded/currencies/Essence/MidNatureEssenceSNK.png";
		public static string MidWaterEssence = "_loaded/currencies/Essence/MidWaterEssence.png";
		public static string MidWaterEssenceSNK = "_loaded/currencies/Essence/MidWaterEssenceSNK.png";
		/// <summary>
		/// The Event folder has two entries, written in lowercase with underscores, while its
		/// neighbour Gacha uses capitalised words. Any code that turns a currency id into a field
		/// name by casing rules has to know which convention each folder follows.
		/// </summary>
		public static string halloween_currency = "_loaded/currencies/Event/halloween_currency.png";
		public static string school_currency = "_loaded/currencies/Event/school_currency.png";
		/// <summary>
		/// The Gacha folder holds 24 entries, from BronzeSkull to WaterStone. Fifteen of them,
		/// among them FireStone, the Legendary and LightDark stones and shards, RareShard,
		/// RareStone, SpeedShard, SpeedStone, SummoningStone, UltimateStone and WaterStone, also
		/// have a shop image whose field adds the icon_ prefix. Others, such as BronzeSkull,
		/// CommonCrate and UltimateToken, have no such shop field.
		/// </summary>
		public static string BronzeSkull = "_loaded/currencies/Gacha/BronzeSkull.png";
		public static string CommonCrate = "_loaded/currencies/Gacha/CommonCrate.png";
		public static string CowboyToken = "_loaded/currencies/Gacha/CowboyToken.png";
		public static string FireStone = "_loaded/currencies/Gacha/FireStone.png";
		public static string FoxNinjaToken = "_loaded/currencies/Gacha/FoxNinjaToken.png";
		public static string GoldSkull = "_loaded/currencies/Gacha/GoldSkull.png";
		public static string JokerShard = "_loaded/currencies/Gacha/JokerShard.png";
		public static string LegendaryLightDarkStone = "_loaded/currencies/Gacha/LegendaryLightDarkStone.png";
		/// <summary>
		/// Differs only in letter case from legendaryshard in the textIcon group near the end. C#
		/// names are case-sensitive, so both fields exist side by side and point at different
		/// files, `_loaded/currencies/Gacha/LegendaryShard.png` here and
		/// `_loaded/textIcon/legendaryshard.png` there. A one-letter slip in case quietly selects
		/// the other image.
		/// </summary>
		public static string LegendaryShard = "_loaded/currencies/Gacha/LegendaryShard.png";
		public static string LegendaryStone = "_loaded/currencies/Gacha/LegendaryStone.png";
		public static string LightDarkShard = "_loaded/currencies/Gacha/LightDarkShard.png";
		public static string LightDarkStone = "_loaded/currencies/Gacha/LightDarkStone.png";
		public static string MysteriousShard = "_loaded/currencies/Gacha/MysteriousShard.png";
		public static string MysteryCrate = "_loaded/currencies/Gacha/MysteryCrate.png";
		public static string NatureStone = "_loaded/currencies/Gacha/NatureStone.png";
		public static string RareShard = "_loaded/currencies/Gacha/RareShard.png";
		public static string RareStone = "_loaded/currencies/Gacha/RareStone.png";
		public static string SilverSkull = "_loaded/currencies/Gacha/SilverSkull.png";
		public static string SpeedShard = "_loaded/currencies/Gacha/SpeedShard.png";
		public static string SpeedStone = "_loaded/currencies/Gacha/SpeedStone.png";
		public static string SummoningStone = "_loaded/currencies/Gacha/SummoningStone.png";
		public static string UltimateStone = "_loaded/currencies/Gacha/UltimateStone.png";
		public static string UltimateToken = "_loaded/currencies/Gacha/UltimateToken.png";
		public static string WaterStone = "_loaded/currencies/Gacha/WaterStone.png";
		/// <summary>
		/// The GuildCurrency folder holds two images, GuildBankMoney and GuildCurrency, and each
		/// has a _small partner placed right after it. The currency_guild text icon near the end is
		/// a further, separate file, so three fields here and there can all stand for guild money.
		/// </summary>
		public static string GuildBankMoney = "_loaded/currencies/GuildCurrency/GuildBankMoney.png";
		public static string GuildBankMoney_small = "_loaded/currencies/GuildCurrency/GuildBankMoney_small.png";
		public static string GuildCurrency = "_loaded/currencies/GuildCurrency/GuildCurrency.png";
		public static string GuildCurrency_small = "_loaded/currencies/GuildCurrency/GuildCurrency_small.png";
		/// <summary>
		/// The Guildwar folder uses a lowercase w, while GuildCurrency above uses a capital C, so
		/// the two guild folders differ in casing as well as in name. WarToken also differs only in
		/// case from the wartoken text icon near the end, and the shop has a third file,
		/// icon_shop_guildwar_warToken.
		/// </summary>
		public static string WarToken = "_loaded/currencies/Guildwar/WarToken.png";
		/// <summary>
		/// WritOfWar and the textIcon field writofwar differ only in letter case, and
		/// icon_shop_guildwar_writOfWar is a third image. The three fields hold three different
		/// paths, so which one a caller gets depends entirely on the exact identifier it writes.
		/// </summary>
		public static string WritOfWar = "_loaded/currencies/Guildwar/WritOfWar.png";
		/// <summary>
		/// Hard sits alone in its own folder, yet five separate fields in this class carry hard in
		/// some form: Hard here, HardSNK in the SNK folder, SNKHard and currency_hard in textIcon,
		/// and icon_hard in shop. Each points at a different file.
		/// </summary>
		public static string Hard = "_loaded/currencies/Hard/Hard.png";
		/// <summary>
		/// The Outfit folder holds four images: the base one plus Premium, Rare1 and SNK forms. The
		/// textIcon group repeats the same four kinds as outfittoken, outfittokenpremium,
		/// outfittokenrare1 and outfittokensnk, and the shop group repeats them as
		/// icon_shop_outfit_normal, _premium, _rare1 and _snk. Here the base has no suffix; in the
		/// shop it is spelled normal.
		/// </summary>
		public static string OutfitCurrency = "_loaded/currencies/Outfit/OutfitCurrency.png";
		public static string OutfitCurrencyPremium = "_loaded/currencies/Outfit/OutfitCurrencyPremium.png";
		public static string OutfitCurrencyRare1 = "_loaded/currencies/Outfit/OutfitCurrencyRare1.png";
		public static string OutfitCurrencySNK = "_loaded/currencies/Outfit/OutfitCurrencySNK.png";
		/// <summary>
		/// The only entry in the Potion folder. The textIcon group has its own potion image, so a
		/// potion can be shown from either of two files depending on which field is read.
		/// </summary>
		public static string HealthPotion = "_loaded/currencies/Potion/HealthPotion.png";
		/// <summary>
		/// The Pvp folder holds three images: AsyncPVPTrophy, energy_pvp and Pvp. Their casing
		/// varies even within this one folder (PVP, pvp, Pvp), so none of the three names can be
		/// derived from another by a casing rule.
		/// </summary>
		public static string AsyncPVPTrophy = "_loaded/currencies/Pvp/AsyncPVPTrophy.png";
		/// <summary>
		/// A PvP energy image kept in currencies/Pvp rather than in the energies folder. It is one
		/// of four fields for PvP energy, along with EnergyPVP in energies, energypvp in textIcon
		/// and icon_energy_pvp in shop, and all four point at different files.
		/// </summary>
		public static string energy_pvp = "_loaded/currencies/Pvp/energy_pvp.png";
		public static string Pvp = "_loaded/currencies/Pvp/Pvp.png";
		/// <summary>
		/// The only entry in the SNK folder. The textIcon group's SNKHard puts the same two words
		/// in the other order and points at `_loaded/textIcon/SNKHard.png`, so swapping the word
		/// order moves to a different folder and file.
		/// </summary>
		public static string HardSNK = "_loaded/currencies/SNK/HardSNK.png";
		/// <summary>
		/// Soft currency appears as three separate images: Soft here in its own folder, icon_soft
		/// in shop, and currency_soft in textIcon. A screen that needs one consistent look has to
		/// read the same one of the three fields every time.
		/// </summary>
		public static string Soft = "_loaded/currencies/Soft/Soft.png";
		/// <summary>
		/// The energies folder is a root of its own next to currencies, not a subfolder of it, and
		/// all three of its images sit in a nested Energy subfolder. Energy here and energy in
		/// textIcon differ only in letter case, so both compile and point at different files.
		/// </summary>
		public static string Energy = "_loaded/energies/Energy/Energy.png";
		public static string EnergyPVP = "_loaded/energies/Energy/EnergyPVP.png";
		/// <summary>
		/// One of three SNK energy images: EnergySNK here, SNKEnergy in textIcon with the words in
		/// the other order, and icon_energy_snk in shop. Each reads as a different path, so the
		/// field name chosen decides the folder.
		/// </summary>
		public static string EnergySNK = "_loaded/energies/Energy/EnergySNK.png";
		/// <summary>
		/// The flags folder lists only this one entry. The trailing 1 is part of its name, and no
		/// field for any other flag number is listed here.
		/// </summary>
		public static string gear_flag_1 = "_loaded/gear/flags/gear_flag_1.png";
		/// <summary>
		/// The runes folder holds default_rune and 22 Rune_ entries, from Blade to Withering.
		/// default_rune alone breaks the pattern, with a lowercase start and the word rune at the
		/// end instead of the front, so a Rune_ prefix filter over these names skips it.
		/// </summary>
		public static string default_rune = "_loaded/gear/runes/default_rune.png";
		public static string Rune_Blade = "_loaded/gear/runes/Rune_Blade.png";
		public static string Rune_Blighted = "_loaded/gear/runes/Rune_Blighted.png";
		public static string Rune_Count = "_loaded/gear/runes/Rune_Count.png";
		public static string Rune_Despair = "_loaded/gear/runes/Rune_Despair.png";
		public static string Rune_Endure = "_loaded/gear/runes/Rune_Endure.png";
		public static string Rune_Enduring = "_loaded/gear/runes/Rune_Enduring.png";
		/// <summary>
		/// Rune_Energy and the Energy field under energies are separate files: the shared word
		/// alone does not tie a rune to a currency. The same holds for Rune_Withering against the
		/// withering text icon and Rune_Vampire against the vampire portraits.
		/// </summary>
		public static string Rune_Energy = "_loaded/gear/runes/Rune_Energy.png";
		public static string Rune_Fatal = "_loaded/gear/runes/Rune_Fatal.png";
		public static string Rune_Focus = "_loaded/gear/runes/Rune_Focus.png";
		public static string Rune_Guard = "_loaded/gear/runes/Rune_Guard.png";
		public static string Rune_Hallowed = "_loaded/gear/runes/Rune_Hallowed.png";
		public static string Rune_Kyo = "_loaded/gear/runes/Rune_Kyo.png";
		public static string Rune_Mai = "_loaded/gear/runes/Rune_Mai.png";
		public static string Rune_Martial = "_loaded/gear/runes/Rune_Martial.png";
		public static string Rune_Potent = "_loaded/gear/runes/Rune_Potent.png";
		public static string Rune_Rage = "_loaded/gear/runes/Rune_Rage.png";
		public static string Rune_Resilient = "_loaded/gear/runes/Rune_Resilient.png";
		public static string Rune_Stalwart = "_loaded/gear/runes/Rune_Stalwart.png";
		public static string Rune_Swift = "_loaded/gear/runes/Rune_Swift.png";
		public static string Rune_Vampire = "_loaded/gear/runes/Rune_Vampire.png";
		public static string Rune_Violent = "_loaded/gear/runes/Rune_Violent.png";
		public static string Rune_Withering = "_loaded/gear/runes/Rune_Withering.png";
		/// <summary>
		/// Six empty-slot images, numbered 01 to 06 with two digits. The same numbers name the six
		/// gear_slot groups that follow, so slot 03 is gear_emptySlot_03 when empty and one of the
		/// gear_slot_03 fields otherwise. The capital S in emptySlot differs from the lowercase
		/// slot in those names.
		/// </summary>
		public static string gear_emptySlot_01 = "_loaded/gear/slots/gear_emptySlot_01.png";
		public static string gear_emptySlot_02 = "_loaded/gear/slots/gear_emptySlot_02.png";
		public static string gear_emptySlot_03 = "_loaded/gear/slots/gear_emptySlot_03.png";
		public static string gear_emptySlot_04 = "_loaded/gear/slots/gear_emptySlot_04.png";
		public static string gear_emptySlot_05 = "_loaded/gear/slots/gear_emptySlot_05.png";
		public static string gear_emptySlot_06 = "_loaded/gear/slots/gear_emptySlot_06.png";
		/// <summary>
		/// Each of the six slots has a base image and five forms ending in _0 to _4. That makes six
		/// entries per slot and 36 across slots 01 to 06, plus one SNK form, 37 in all. The slot
		/// number has two digits and the suffix one. For example, slot 04 with suffix 2 is the
		/// field gear_slot_04_2, which reads as `_loaded/gear/slots/gear_slot_04_2.png`.
		/// </summary>
		public static string gear_slot_01 = "_loaded/gear/slots/gear_slot_01.png";
		public static string gear_slot_01_0 = "_loaded/gear/slots/gear_slot_01_0.png";
		public static string gear_slot_01_1 = "_loaded/gear/slots/gear_slot_01_1.png";
		public static string gear_slot_01_2 = "_loaded/gear/slots/gear_slot_01_2.png";
		public static string gear_slot_01_3 = "_loaded/gear/slots/gear_slot_01_3.png";
		public static string gear_slot_01_4 = "_loaded/gear/slots/gear_slot_01_4.png";
		/// <summary>
		/// The only SNK form among the gear slots. It exists for slot 01 with suffix 4 alone, and
		/// no gear_slot_NN_4_snk field exists for slots 02 to 06.
		/// </summary>
		public static string gear_slot_01_4_snk = "_loaded/gear/slots/gear_slot_01_4_snk.png";
		public static string gear_slot_02 = "_loaded/gear/slots/gear_slot_02.png";
		public static string gear_slot_02_0 = "_loaded/gear/slots/gear_slot_02_0.png";
		public static string gear_slot_02_1 = "_loaded/gear/slots/gear_slot_02_1.png";
		public static string gear_slot_02_2 = "_loaded/gear/slots/gear_slot_02_2.png";
		public static string gear_slot_02_3 = "_loaded/gear/slots/gear_slot_02_3.png";
		public static string gear_slot_02_4 = "_loaded/gear/slots/gear_slot_02_4.png";
		public static string gear_slot_03 = "_loaded/gear/slots/gear_slot_03.png";
		public static string gear_slot_03_0 = "_loaded/gear/slots/gear_slot_03_0.png";
		public static string gear_slot_03_1 = "_loaded/gear/slots/gear_slot_03_1.png";
		public static string gear_slot_03_2 = "_loaded/gear/slots/gear_slot_03_2.png";
		public static string gear_slot_03_3 = "_loaded/gear/slots/gear_slot_03_3.png";
		public static string gear_slot_03_4 = "_loaded/gear/slots/gear_slot_03_4.png";
		public static string gear_slot_04 = "_loaded/gear/slots/gear_slot_04.png";
		public static string gear_slot_04_0 = "_loaded/gear/slots/gear_slot_04_0.png";
		public static string gear_slot_04_1 = "_loaded/gear/slots/gear_slot_04_1.png";
		public static string gear_slot_04_2 = "_loaded/gear/slots/gear_slot_04_2.png";
		public static string gear_slot_04_3 = "_loaded/gear/slots/gear_slot_04_3.png";
		public static string gear_slot_04_4 = "_loaded/gear/slots/gear_slot_04_4.png";
		public static string gear_slot_05 = "_loaded/gear/slots/gear_slot_05.png";
		public static string gear_slot_05_0 = "_loaded/gear/slots/gear_slot_05_0.png";
		public static string gear_slot_05_1 = "_loaded/gear/slots/gear_slot_05_1.png";
		public static string gear_slot_05_2 = "_loaded/gear/slots/gear_slot_05_2.png";
		public static string gear_slot_05_3 = "_loaded/gear/slots/gear_slot_05_3.png";
		public static string gear_slot_05_4 = "_loaded/gear/slots/gear_slot_05_4.png";
		public static string gear_slot_06 = "_loaded/gear/slots/gear_slot_06.png";
		public static string gear_slot_06_0 = "_loaded/gear/slots/gear_slot_06_0.png";
		public static string gear_slot_06_1 = "_loaded/gear/slots/gear_slot_06_1.png";
		public static string gear_slot_06_2 = "_loaded/gear/slots/gear_slot_06_2.png";
		public static string gear_slot_06_3 = "_loaded/gear/slots/gear_slot_06_3.png";
		public static string gear_slot_06_4 = "_loaded/gear/slots/gear_slot_06_4.png";
		/// <summary>
		/// The heroPortraits folder begins here. Most names follow the pattern `name_element`,
		/// where element is dark, fire, light, nature or water, and many add an `_awk` form for
		/// each element. Some entries instead end in neutral, and a few use colours or other words.
		/// Names are all lowercase, and the awk form always comes right after the plain form of the
		/// same element.
		/// </summary>
		public static string AI_neutral = "_loaded/heroPortraits/AI_neutral.png";
		public static string allytower_neutral = "_loaded/heroPortraits/allytower_neutral.png";
		/// <summary>
		/// amazon shows the full shape: five elements, each with a plain and an _awk entry, ten
		/// fields in a row from amazon_dark to amazon_water_awk. For example, the water form of the
		/// awk image reads as `_loaded/heroPortraits/amazon_water_awk.png`. Most named heroes here
		/// repeat this ten-entry block.
		/// </summary>
		public static string amazon_dark = "_loaded/heroPortraits/amazon_dark.png";
		public static string amazon_dark_awk = "_loaded/heroPortraits/amazon_dark_awk.png";
		public static string amazon_fire = "_loaded/heroPortraits/amazon_fire.png";
		public static string amazon_fire_awk = "_loaded/heroPortraits/amazon_fire_awk.png";
		public static string amazon_light = "_loaded/heroPortraits/amazon_light.png";
		public static string amazon_light_awk = "_loaded/heroPortraits/amazon_light_awk.png";
		public static string amazon_nature = "_loaded/heroPortraits/amazon_nature.png";
		public static string amazon_nature_awk = "_loaded/heroPortraits/amazon_nature_awk.png";
		public static string amazon_water = "_loaded/heroPortraits/amazon_water.png";
		public static string amazon_water_awk = "_loaded/heroPortraits/amazon_water_awk.png";
		public static string archangel_dark = "_loaded/heroPortraits/archangel_dark.png";
		public static string archangel_dark_awk = "_loaded/heroPortraits/archangel_dark_awk.png";
		public static string archangel_fire = "_loaded/heroPortraits/archangel_fire.png";
		public static string archangel_fire_awk = "_loaded/heroPortraits/archangel_fire_awk.png";
		public static string archangel_light = "_loaded/heroPortraits/archangel_light.png";
		public static string archangel_light_awk = "_loaded/heroPortraits/archangel_light_awk.png";
		public static string archangel_nature = "_loaded/heroPortraits/archangel_nature.png";
		public static string archangel_nature_awk = "_loaded/heroPortraits/archangel_nature_awk.png";
		public static string archangel_water = "_loaded/heroPortraits/archangel_water.png";
		public static string archangel_water_awk = "_loaded/heroPortraits/archangel_water_awk.png";
		public static string archergirl_dark = "_loaded/heroPortraits/archergirl_dark.png";
		public static string archergirl_dark_awk = "_loaded/heroPortraits/archergirl_dark_awk.png";
		public static string archergirl_fire = "_loaded/heroPortraits/archergirl_fire.png";
		public static string archergirl_fire_awk = "_loaded/heroPortraits/archergirl_fire_awk.png";
		public static string archergirl_light = "_loaded/heroPortraits/archergirl_light.png";
		public static string archergirl_light_awk = "_loaded/heroPortraits/archergirl_light_awk.png";
		public static string archergirl_nature = "_loaded/heroPortraits/archergirl_nature.png";
		public static string archergirl_nature_awk = "_loaded/heroPortraits/archergirl_nature_awk.png";
		public static string archergirl_water = "_loaded/heroPortraits/archergirl_water.png";
		public static string archergirl_water_awk = "_loaded/heroPortraits/archergirl_water_awk.png";
		public static string basilisk_dark = "_loaded/heroPortraits/basilisk_dark.png";
		public static string basilisk_dark_awk = "_loaded/heroPortraits/basilisk_dark_awk.png";
		public static string basilisk_fire = "_loaded/heroPortraits/basilisk_fire.png";
		public static string basilisk_fire_awk = "_loaded/heroPortraits/basilisk_fire_awk.png";
		public static string basilisk_light = "_loaded/heroPortraits/basilisk_light.png";
		public static string basilisk_light_awk = "_loaded/heroPortraits/basilisk_light_awk.png";
		public static string basilisk_nature = "_loaded/heroPortraits/basilisk_nature.png";
		public static string basilisk_nature_awk = "_loaded/heroPortraits/basilisk_nature_awk.png";
		public static string basilisk_water = "_loaded/heroPortraits/basilisk_water.png";
		public static string basilisk_water_awk = "_loaded/heroPortraits/basilisk_water_awk.png";
		/// <summary>
		/// beetle has only the five plain element entries and no _awk forms. bee, mushroom, serpent
		/// and slime share this five-entry shape, so code that asks for the awk field of these
		/// names finds nothing to read.
		/// </summary>
		public static string beetle_dark = "_loaded/heroPortraits/beetle_dark.png";
		public static string beetle_fire = "_loaded/heroPortraits/beetle_fire.png";
		public static string beetle_light = "_loaded/heroPortraits/beetle_light.png";
		public static string beetle_nature = "_loaded/heroPortraits/beetle_nature.png";
		public static string beetle_water = "_loaded/heroPortraits/beetle_water.png";
		/// <summary>
		/// The bee entries come after the beetle entries even though bee is the shorter name. This
		/// listing therefore does not put a name before longer names that start the same way, and
		/// code that searches these fields by position should not rely on such an order.
		/// </summary>
		public static string bee_dark = "_loaded/heroPortraits/bee_dark.png";
		public static string bee_fire = "_loaded/heroPortraits/bee_fire.png";
		public static string bee_light = "_loaded/heroPortraits/bee_light.png";
		public static string bee_nature = "_loaded/heroPortraits/bee_nature.png";
		public static string bee_water = "_loaded/heroPortraits/bee_water.png";
		public static string blademaster_dark = "_loaded/heroPortraits/blademaster_dark.png";
		public static string blademaster_dark_awk = "_loaded/heroPortraits/blademaster_dark_awk.png";
		public static string blademaster_fire = "_loaded/heroPortraits/blademaster_fire.png";
		public static string blademaster_fire_awk = "_loaded/heroPortraits/blademaster_fire_awk.png";
		public static string blademaster_light = "_loaded/heroPortraits/blademaster_light.png";
		public static string blademaster_light_awk = "_loaded/heroPortraits/blademaster_light_awk.png";
		public static string blademaster_nature = "_loaded/heroPortraits/blademaster_nature.png";
		public static string blademaster_nature_awk = "_loaded/heroPortraits/blademaster_nature_awk.png";
		public static string blademaster_water = "_loaded/heroPortraits/blademaster_water.png";
		public static string blademaster_water_awk = "_loaded/heroPortraits/blademaster_water_awk.png";
		public static string boonsister_dark = "_loaded/heroPortraits/boonsister_dark.png";
		public static string boonsister_dark_awk = "_loaded/heroPortraits/boonsister_dark_awk.png";
		public static string boonsister_fire = "_loaded/heroPortraits/boonsister_fire.png";
		public static string boonsister_fire_awk = "_loaded/heroPortraits/boonsister_fire_awk.png";
		public static string boonsister_light = "_loaded/heroPortraits/boonsister_light.png";
		public static string boonsister_light_awk = "_loaded/heroPortraits/boonsister_light_awk.png";
		public static string boonsister_nature = "_loaded/heroPortraits/boonsister_nature.png";
		public static string boonsister_nature_awk = "_loaded/heroPortraits/boonsister_nature_awk.png";
		public static string boonsister_water = "_loaded/heroPortraits/boonsister_water.png";
		public static string boonsister_water_awk = "_loaded/heroPortraits/boonsister_water_awk.png";
		/// <summary>
		/// bossally has the five element entries plus a sixth, bossally_neutral, placed in
		/// alphabetical order between nature and water rather than at the end. It has no _awk
		/// forms, so the group has six entries, not ten.
		/// </summary>
		public static string bossally_dark = "_loaded/heroPortraits/bossally_dark.png";
		public static string bossally_fire = "_loaded/heroPortraits/bossally_fire.png";
		public static string bossally_light = "_loaded/heroPortraits/bossally_light.png";
		public static string bossally_nature = "_loaded/heroPortraits/bossally_nature.png";
		public static string bossally_neutral = "_loaded/heroPortraits/bossally_neutral.png";
		public static string bossally_water = "_loaded/heroPortraits/bossally_water.png";
		/// <summary>
		/// A separate neutral portrait whose name adds adventure to bossbulldemon. It comes before
		/// bossbulldemon_dark in the list, and any prefix test on bossbulldemon also matches it.
		/// </summary>
		public static string bossbulldemonadventure_neutral = "_loaded/heroPortraits/bossbulldemonadventure_neutral.png";
		public static string bossbulldemon_dark = "_loaded/heroPortraits/bossbulldemon_dark.png";
		public static string bossbulldemon_fire = "_loaded/heroPortraits/bossbulldemon_fire.png";
		public static string bossbulldemon_light = "_loaded/heroPortraits/bossbulldemon_light.png";
		public static string bossbulldemon_nature = "_loaded/heroPortraits/bossbulldemon_nature.png";
		/// <summary>
		/// bossbulldemon, like bossally, has five elements plus neutral and no _awk forms. The
		/// dungeon images under liveOps use a different sixth key, Magic, in place of neutral and
		/// capitalise every element, so the two sets cannot be matched by the same suffix string.
		/// </summary>
		public static string bossbulldemon_neutral = "_loaded/heroPortraits/bossbulldemon_neutral.png";
		public static string bossbulldemon_water = "_loaded/heroPortraits/bossbulldemon_water.png";
		/// <summary>
		/// Like the adventure bull demon above, a single neutral entry sits before its base group,
		/// here with ally added to bossdragoncoop. The bossdragoncoop group that follows has six
		/// entries, five elements plus neutral, with no _awk forms.
		/// </summary>
		public static string bossdragoncoopally_neutral = "_loaded/heroPortraits/bossdragoncoopally_neutral.png";
		public static string bossdragoncoop_dark = "_loaded/heroPortraits/bossdragoncoop_dark.png";
		public static string bossdragoncoop_fire = "_loaded/heroPortraits/bossdragoncoop_fire.png";
		public static string bossdragoncoop_light = "_loaded/heroPortraits/bossdragoncoop_light.png";
		public static string bossdragoncoop_nature = "_loaded/heroPortraits/bossdragoncoop_nature.png";
		public static string bossdragoncoop_neutral = "_loaded/heroPortraits/bossdragoncoop_neutral.png";
		public static string bossdragoncoop_water = "_loaded/heroPortraits/bossdragoncoop_water.png";
		/// <summary>
		/// bossdragon, unlike bossdragoncoop, has the full ten-entry shape with _awk forms and no
		/// neutral. A prefix test on bossdragon also catches every bossdragoncoop name listed
		/// above, so any filter must stop at the underscore to keep the two apart.
		/// </summary>
		public static string bossdragon_dark = "_loaded/heroPortraits/bossdragon_dark.png";
		public static string bossdragon_dark_awk = "_loaded/heroPortraits/bossdragon_dark_awk.png";
		public static string bossdragon_fire = "_loaded/heroPortraits/bossdragon_fire.png";
		public static string bossdragon_fire_awk = "_loaded/heroPortraits/bossdragon_fire_awk.png";
		public static string bossdragon_light = "_loaded/heroPortraits/bossdragon_light.png";
		public static string bossdragon_light_awk = "_loaded/heroPortraits/bossdragon_light_awk.png";
		public static string bossdragon_nature = "_loaded/heroPortraits/bossdragon_nature.png";
		public static string bossdragon_nature_awk = "_loaded/heroPortraits/bossdragon_nature_awk.png";
		public static string bossdragon_water = "_loaded/heroPortraits/bossdragon_water.png";
		public static string bossdragon_water_awk = "_loaded/heroPortraits/bossdragon_water_awk.png";
		/// <summary>
		/// bossouterarms comes before bossouter, and both have the full ten-entry shape. Any prefix
		/// match on bossouter also catches all ten bossouterarms names, so telling them apart needs
		/// the underscore included, as in `bossouter_`.
		/// </summary>
		public static string bossouterarms_dark = "_loaded/heroPortraits/bossouterarms_dark.png";
		public static string bossouterarms_dark_awk = "_loaded/heroPortraits/bossouterarms_dark_awk.png";
		public static string bossouterarms_fire = "_loaded/heroPortraits/bossouterarms_fire.png";
		public static string bossouterarms_fire_awk = "_loaded/heroPortraits/bossouterarms_fire_awk.png";
		public static string bossouterarms_light = "_loaded/heroPortraits/bossouterarms_light.png";
		public static string bossouterarms_light_awk = "_loaded/heroPortraits/bossouterarms_light_awk.png";
		public static string bossouterarms_nature = "_loaded/heroPortraits/bossouterarms_nature.png";
		public static string bossouterarms_nature_awk = "_loaded/heroPortraits/bossouterarms_nature_awk.png";
		public static string bossouterarms_water = "_loaded/heroPortraits/bossouterarms_water.png";
		public static string bossouterarms_water_awk = "_loaded/heroPortraits/bossouterarms_water_awk.png";
		public static string bossouter_dark = "_loaded/heroPortraits/bossouter_dark.png";
		public static string bossouter_dark_awk = "_loaded/heroPortraits/bossouter_dark_awk.png";
		public static string bossouter_fire = "_loaded/heroPortraits/bossouter_fire.png";
		public static string bossouter_fire_awk = "_loaded/heroPortraits/bossouter_fire_awk.png";
		public static string bossouter_light = "_loaded/heroPortraits/bossouter_light.png";
		public static string bossouter_light_awk = "_loaded/heroPortraits/bossouter_light_awk.png";
		public static string bossouter_nature = "_loaded/heroPortraits/bossouter_nature.png";
		public static string bossouter_nature_awk = "_loaded/heroPortraits/bossouter_nature_awk.png";
		public static string bossouter_water = "_loaded/heroPortraits/bossouter_water.png";
		public static string bossouter_water_awk = "_loaded/heroPortraits/bossouter_water_awk.png";
		public static string bossspider_dark = "_loaded/heroPortraits/bossspider_dark.png";
		public static string bossspider_dark_awk = "_loaded/heroPortraits/bossspider_dark_awk.png";
		public static string bossspider_fire = "_loaded/heroPortraits/bossspider_fire.png";
		public static string bossspider_fire_awk = "_loaded/heroPortraits/bossspider_fire_awk.png";
		public static string bossspider_light = "_loaded/heroPortraits/bossspider_light.png";
		public static string bossspider_light_awk = "_loaded/heroPortraits/bossspider_light_awk.png";
		public static string bossspider_nature = "_loaded/heroPortraits/bossspider_nature.png";
		public static string bossspider_nature_awk = "_loaded/heroPortraits/bossspider_nature_awk.png";
		public static string bossspider_water = "_loaded/heroPortraits/bossspider_water.png";
		public static string bossspider_water_awk = "_loaded/heroPortraits/bossspider_water_awk.png";
		public static string bountyhunter_dark = "_loaded/heroPortraits/bountyhunter_dark.png";
		public static string bountyhunter_dark_awk = "_loaded/heroPortraits/bountyhunter_dark_awk.png";
		public static string bountyhunter_fire = "_loaded/heroPortraits/bountyhunter_fire.png";
		public static string bountyhunter_fire_awk = "_loaded/heroPortraits/bountyhunter_fire_awk.png";
		public static string bountyhunter_light = "_loaded/heroPortraits/bountyhunter_light.png";
		public static string bountyhunter_light_awk = "_loaded/heroPortraits/bountyhunter_light_awk.png";
		public static string bountyhunter_nature = "_loaded/heroPortraits/bountyhunter_nature.png";
		public static string bountyhunter_nature_awk = "_loaded/heroPortraits/bountyhunter_nature_awk.png";
		public static string bountyhunter_water = "_loaded/heroPortraits/bountyhunter_water.png";
		public static string bountyhunter_water_awk = "_loaded/heroPortraits/bountyhunter_water_awk.png";
		public static string candygirl_dark = "_loaded/heroPortraits/candygirl_dark.png";
		public static string candygirl_dark_awk = "_loaded/heroPortraits/candygirl_dark_awk.png";
		public static string candygirl_fire = "_loaded/heroPortraits/candygirl_fire.png";
		public static string candygirl_fire_awk = "_loaded/heroPortraits/candygirl_fire_awk.png";
		public static string candygirl_light = "_loaded/heroPortraits/candygirl_light.png";
		public static string candygirl_light_awk = "_loaded/heroPortraits/candygirl_light_awk.png";
		public static string candygirl_nature = "_loaded/heroPortraits/candygirl_nature.png";
		public static string candygirl_nature_awk = "_loaded/heroPortraits/candygirl_nature_awk.png";
		public static string candygirl_water = "_loaded/heroPortraits/candygirl_water.png";
		public static string candygirl_water_awk = "_loaded/heroPortraits/candygirl_water_awk.png";
		public static string chinesespearman_dark = "_loaded/heroPortraits/chinesespearman_dark.png";
		public static string chinesespearman_dark_awk = "_loaded/heroPortraits/chinesespearman_dark_awk.png";
		public static string chinesespearman_fire = "_loaded/heroPortraits/chinesespearman_fire.png";
		public static string chinesespearman_fire_awk = "_loaded/heroPortraits/chinesespearman_fire_awk.png";
		public static string chinesespearman_light = "_loaded/heroPortraits/chinesespearman_light.png";
		public static string chinesespearman_light_awk = "_loaded/heroPortraits/chinesespearman_light_awk.png";
		public static string chinesespearman_nature = "_loaded/heroPortraits/chinesespearman_nature.png";
		public static string chinesespearman_nature_awk = "_loaded/heroPortraits/chinesespearman_nature_awk.png";
		public static string chinesespearman_water = "_loaded/heroPortraits/chinesespearman_water.png";
		public static string chinesespearman_water_awk = "_loaded/heroPortraits/chinesespearman_water_awk.png";
		public static string cowboy_dark = "_loaded/heroPortraits/cowboy_dark.png";
		public static string cowboy_dark_awk = "_loaded/heroPortraits/cowboy_dark_awk.png";
		public static string cowboy_fire = "_loaded/heroPortraits/cowboy_fire.png";
		public static string cowboy_fire_awk = "_loaded/heroPortraits/cowboy_fire_awk.png";
		public static string cowboy_light = "_loaded/heroPortraits/cowboy_light.png";
		public static string cowboy_light_awk = "_loaded/heroPortraits/cowboy_light_awk.png";
		public static string cowboy_nature = "_loaded/heroPortraits/cowboy_nature.png";
		public static string cowboy_nature_awk = "_loaded/heroPortraits/cowboy_nature_awk.png";
		public static string cowboy_water = "_loaded/heroPortraits/cowboy_water.png";
		public static string cowboy_water_awk = "_loaded/heroPortraits/cowboy_water_awk.png";
		/// <summary>
		/// Six critter portraits, each with only a neutral form and no elements. Two of them,
		/// critterevolutionmax and critterxpmax, have no matching icon in the skills/critter
		/// folder, which lists evolution, skillUp, xpBasic and xpImproved only.
		/// </summary>
		public static string critterevolutionmax_neutral = "_loaded/heroPortraits/critterevolutionmax_neutral.png";
		public static string critterevolution_neutral = "_loaded/heroPortraits/critterevolution_neutral.png";
		public static string critterskill_neutral = "_loaded/heroPortraits/critterskill_neutral.png";
		public static string critterxpbasic_neutral = "_loaded/heroPortraits/critterxpbasic_neutral.png";
		public static string critterxpimproved_neutral = "_loaded/heroPortraits/critterxpimproved_neutral.png";
		public static string critterxpmax_neutral = "_loaded/heroPortraits/critterxpmax_neutral.png";
		public static string crowhag_dark = "_loaded/heroPortraits/crowhag_dark.png";
		public static string crowhag_dark_awk = "_loaded/heroPortraits/crowhag_dark_awk.png";
		public static string crowhag_fire = "_loaded/heroPortraits/crowhag_fire.png";
		public static string crowhag_fire_awk = "_loaded/heroPortraits/crowhag_fire_awk.png";
		public static string crowhag_light = "_loaded/heroPortraits/crowhag_light.png";
		public static string crowhag_light_awk = "_loaded/heroPortraits/crowhag_light_awk.png";
		public static string crowhag_nature = "_loaded/heroPortraits/crowhag_nature.png";
		public static string crowhag_nature_awk = "_loaded/heroPortraits/crowhag_nature_awk.png";
		public static string crowhag_water = "_loaded/heroPortraits/crowhag_water.png";
		public static string crowhag_water_awk = "_loaded/heroPortraits/crowhag_water_awk.png";
		public static string crystalpriest_dark = "_loaded/heroPortraits/crystalpriest_dark.png";
		public static string crystalpriest_dark_awk = "_loaded/heroPortraits/crystalpriest_dark_awk.png";
		public static string crystalpriest_fire = "_loaded/heroPortraits/crystalpriest_fire.png";
		public static string crystalpriest_fire_awk = "_loaded/heroPortraits/crystalpriest_fire_awk.png";
		public static string crystalpriest_light = "_loaded/heroPortraits/crystalpriest_light.png";
		public static string crystalpriest_light_awk = "_loaded/heroPortraits/crystalpriest_light_awk.png";
		public static string crystalpriest_nature = "_loaded/heroPortraits/crystalpriest_nature.png";
		public static string crystalpriest_nature_awk = "_loaded/heroPortraits/crystalpriest_nature_awk.png";
		public static string crystalpriest_water = "_loaded/heroPortraits/crystalpriest_water.png";
		public static string crystalpriest_water_awk = "_loaded/heroPortraits/crystalpriest_water_awk.png";
		public static string demonhunter_dark = "_loaded/heroPortraits/demonhunter_dark.png";
		public static string demonhunter_dark_awk = "_loaded/heroPortraits/demonhunter_dark_awk.png";
		public static string demonhunter_fire = "_loaded/heroPortraits/demonhunter_fire.png";
		public static string demonhunter_fire_awk = "_loaded/heroPortraits/demonhunter_fire_awk.png";
		public static string demonhunter_light = "_loaded/heroPortraits/demonhunter_light.png";
		public static string demonhunter_light_awk = "_loaded/heroPortraits/demonhunter_light_awk.png";
		public static string demonhunter_nature = "_loaded/heroPortraits/demonhunter_nature.png";
		public static string demonhunter_nature_awk = "_loaded/heroPortraits/demonhunter_nature_awk.png";
		public static string demonhunter_water = "_loaded/heroPortraits/demonhunter_water.png";
		public static string demonhunter_water_awk = "_loaded/heroPortraits/demonhunter_water_awk.png";
		public static string dinorider_dark = "_loaded/heroPortraits/dinorider_dark.png";
		public static string dinorider_dark_awk = "_loaded/heroPortraits/dinorider_dark_awk.png";
		public static string dinorider_fire = "_loaded/heroPortraits/dinorider_fire.png";
		public static string dinorider_fire_awk = "_loaded/heroPortraits/dinorider_fire_awk.png";
		public static string dinorider_light = "_loaded/heroPortraits/dinorider_light.png";
		public static string dinorider_light_awk = "_loaded/heroPortraits/dinorider_light_awk.png";
		public static string dinorider_nature = "_loaded/heroPortraits/dinorider_nature.png";
		public static string dinorider_nature_awk = "_loaded/heroPortraits/dinorider_nature_awk.png";
		public static string dinorider_water = "_loaded/heroPortraits/dinorider_water.png";
		public static string dinorider_water_awk = "_loaded/heroPortraits/dinorider_water_awk.png";
		public static string dragonguard_dark = "_loaded/heroPortraits/dragonguard_dark.png";
		public static string dragonguard_dark_awk = "_loaded/heroPortraits/dragonguard_dark_awk.png";
		public static string dragonguard_fire = "_loaded/heroPortraits/dragonguard_fire.png";
		public static string dragonguard_fire_awk = "_loaded/heroPortraits/dragonguard_fire_awk.png";
		public static string dragonguard_light = "_loaded/heroPortraits/dragonguard_light.png";
		public static string dragonguard_light_awk = "_loaded/heroPortraits/dragonguard_light_awk.png";
		public static string dragonguard_nature = "_loaded/heroPortraits/dragonguard_nature.png";
		public static string dragonguard_nature_awk = "_loaded/heroPortraits/dragonguard_nature_awk.png";
		public static string dragonguard_water = "_loaded/heroPortraits/dragonguard_water.png";
		public static string dragonguard_water_awk = "_loaded/heroPortraits/dragonguard_water_awk.png";
		public static string dryad_dark = "_loaded/heroPortraits/dryad_dark.png";
		public static string dryad_dark_awk = "_loaded/heroPortraits/dryad_dark_awk.png";
		public static string dryad_fire = "_loaded/heroPortraits/dryad_fire.png";
		public static string dryad_fire_awk = "_loaded/heroPortraits/dryad_fire_awk.png";
		public static string dryad_light = "_loaded/heroPortraits/dryad_light.png";
		public static string dryad_light_awk = "_loaded/heroPortraits/dryad_light_awk.png";
		public static string dryad_nature = "_loaded/heroPortraits/dryad_nature.png";
		public static string dryad_nature_awk = "_loaded/heroPortraits/dryad_nature_awk.png";
		public static string dryad_water = "_loaded/heroPortraits/dryad_water.png";
		public static string dryad_water_awk = "_loaded/heroPortraits/dryad_water_awk.png";
		public static string elemental_dark = "_loaded/heroPortraits/elemental_dark.png";
		public static string elemental_dark_awk = "_loaded/heroPortraits/elemental_dark_awk.png";
		public static string elemental_fire = "_loaded/heroPortraits/elemental_fire.png";
		public static string elemental_fire_awk = "_loaded/heroPortraits/elemental_fire_awk.png";
		public static string elemental_light = "_loaded/heroPortraits/elemental_light.png";
		public static string elemental_light_awk = "_loaded/heroPortraits/elemental_light_awk.png";
		public static string elemental_nature = "_loaded/heroPortraits/elemental_nature.png";
		public static string elemental_nature_awk = "_loaded/heroPortraits/elemental_nature_awk.png";
		public static string elemental_water = "_loaded/heroPortraits/elemental_water.png";
		public static string elemental_water_awk = "_loaded/heroPortraits/elemental_water_awk.png";
		public static string engineer_dark = "_loaded/heroPortraits/engineer_dark.png";
		public static string engineer_dark_awk = "_loaded/heroPortraits/engineer_dark_awk.png";
		public static string engineer_fire = "_loaded/heroPortraits/engineer_fire.png";
		public static string engineer_fire_awk = "_loaded/heroPortraits/engineer_fire_awk.png";
		public static string engineer_light = "_loaded/heroPortraits/engineer_light.png";
		public static string engineer_light_awk = "_loaded/heroPortraits/engineer_light_awk.png";
		public static string engineer_nature = "_loaded/heroPortraits/engineer_nature.png";
		public static string engineer_nature_awk = "_loaded/heroPortraits/engineer_nature_awk.png";
		public static string engineer_water = "_loaded/heroPortraits/engineer_water.png";
		public static string engineer_water_awk = "_loaded/heroPortraits/engineer_water_awk.png";
		public static string faerie_dark = "_loaded/heroPortraits/faerie_dark.png";
		public static string faerie_dark_awk = "_loaded/heroPortraits/faerie_dark_awk.png";
		public static string faerie_fire = "_loaded/heroPortraits/faerie_fire.png";
		public static string faerie_fire_awk = "_loaded/heroPortraits/faerie_fire_awk.png";
		public static string faerie_light = "_loaded/heroPortraits/faerie_light.png";
		public static string faerie_light_awk = "_loaded/heroPortraits/faerie_light_awk.png";
		public static string faerie_nature = "_loaded/heroPortraits/faerie_nature.png";
		public static string faerie_nature_awk = "_loaded/heroPortraits/faerie_nature_awk.png";
		public static string faerie_water = "_loaded/heroPortraits/faerie_water.png";
		public static string faerie_water_awk = "_loaded/heroPortraits/faerie_water_awk.png";
		public static string flyingdemon_dark = "_loaded/heroPortraits/flyingdemon_dark.png";
		public static string flyingdemon_dark_awk = "_loaded/heroPortraits/flyingdemon_dark_awk.png";
		public static string flyingdemon_fire = "_loaded/heroPortraits/flyingdemon_fire.png";
		public static string flyingdemon_fire_awk = "_loaded/heroPortraits/flyingdemon_fire_awk.png";
		public static string flyingdemon_light = "_loaded/heroPortraits/flyingdemon_light.png";
		public static string flyingdemon_light_awk = "_loaded/heroPortraits/flyingdemon_light_awk.png";
		public static string flyingdemon_nature = "_loaded/heroPortraits/flyingdemon_nature.png";
		public static string flyingdemon_nature_awk = "_loaded/heroPortraits/flyingdemon_nature_awk.png";
		public static string flyingdemon_water = "_loaded/heroPortraits/flyingdemon_water.png";
		public static string flyingdemon_water_awk = "_loaded/heroPortraits/flyingdemon_water_awk.png";
		public static string footman_dark = "_loaded/heroPortraits/footman_dark.png";
		public static string footman_dark_awk = "_loaded/heroPortraits/footman_dark_awk.png";
		public static string footman_fire = "_loaded/heroPortraits/footman_fire.png";
		public static string footman_fire_awk = "_loaded/heroPortraits/footman_fire_awk.png";
		public static string footman_light = "_loaded/heroPortraits/footman_light.png";
		public static string footman_light_awk = "_loaded/heroPortraits/footman_light_awk.png";
		public static string footman_nature = "_loaded/heroPortraits/footman_nature.png";
		public static string footman_nature_awk = "_loaded/heroPortraits/footman_nature_awk.png";
		public static string footman_water = "_loaded/heroPortraits/footman_water.png";
		public static string footman_water_awk = "_loaded/heroPortraits/footman_water_awk.png";
		public static string foxninja_dark = "_loaded/heroPortraits/foxninja_dark.png";
		public static string foxninja_dark_awk = "_loaded/heroPortraits/foxninja_dark_awk.png";
		public static string foxninja_fire = "_loaded/heroPortraits/foxninja_fire.png";
		public static string foxninja_fire_awk = "_loaded/heroPortraits/foxninja_fire_awk.png";
		public static string foxninja_light = "_loaded/heroPortraits/foxninja_light.png";
		public static string foxninja_light_awk = "_loaded/heroPortraits/foxninja_light_awk.png";
		public static string foxninja_nature = "_loaded/heroPortraits/foxninja_nature.png";
		public static string foxninja_nature_awk = "_loaded/heroPortraits/foxninja_nature_awk.png";
		public static string foxninja_water = "_loaded/heroPortraits/foxninja_water.png";
		public static string foxninja_water_awk = "_loaded/heroPortraits/foxninja_water_awk.png";
		public static string futurepopstar_dark = "_loaded/heroPortraits/futurepopstar_dark.png";
		public static string futurepopstar_dark_awk = "_loaded/heroPortraits/futurepopstar_dark_awk.png";
		public static string futurepopstar_fire = "_loaded/heroPortraits/futurepopstar_fire.png";
		public static string futurepopstar_fire_awk = "_loaded/heroPortraits/futurepopstar_fire_awk.png";
		public static string futurepopstar_light = "_loaded/heroPortraits/futurepopstar_light.png";
		public static string futurepopstar_light_awk = "_loaded/heroPortraits/futurepopstar_light_awk.png";
		public static string futurepopstar_nature = "_loaded/heroPortraits/futurepopstar_nature.png";
		public static string futurepopstar_nature_awk = "_loaded/heroPortraits/futurepopstar_nature_awk.png";
		public static string futurepopstar_water = "_loaded/heroPortraits/futurepopstar_water.png";
		public static string futurepopstar_water_awk = "_loaded/heroPortraits/futurepopstar_water_awk.png";
		public static string golem_dark = "_loaded/heroPortraits/golem_dark.png";
		public static string golem_dark_awk = "_loaded/heroPortraits/golem_dark_awk.png";
		public static string golem_fire = "_loaded/heroPortraits/golem_fire.png";
		public static string golem_fire_awk = "_loaded/heroPortraits/golem_fire_awk.png";
		public static string golem_light = "_loaded/heroPortraits/golem_light.png";
		public static string golem_light_awk = "_loaded/heroPortraits/golem_light_awk.png";
		public static string golem_nature = "_loaded/heroPortraits/golem_nature.png";
		public static string golem_nature_awk = "_loaded/heroPortraits/golem_nature_awk.png";
		public static string golem_water = "_loaded/heroPortraits/golem_water.png";
		public static string golem_water_awk = "_loaded/heroPortraits/golem_water_awk.png";
		public static string greaterdemon_dark = "_loaded/heroPortraits/greaterdemon_dark.png";
		public static string greaterdemon_dark_awk = "_loaded/heroPortraits/greaterdemon_dark_awk.png";
		public static string greaterdemon_fire = "_loaded/heroPortraits/greaterdemon_fire.png";
		public static string greaterdemon_fire_awk = "_loaded/heroPortraits/greaterdemon_fire_awk.png";
		public static string greaterdemon_light = "_loaded/heroPortraits/greaterdemon_light.png";
		public static string greaterdemon_light_awk = "_loaded/heroPortraits/greaterdemon_light_awk.png";
		public static string greaterdemon_nature = "_loaded/heroPortraits/greaterdemon_nature.png";
		public static string greaterdemon_nature_awk = "_loaded/heroPortraits/greaterdemon_nature_awk.png";
		public static string greaterdemon_water = "_loaded/heroPortraits/greaterdemon_water.png";
		public static string greaterdemon_water_awk = "_loaded/heroPortraits/greaterdemon_water_awk.png";
		public static string grublinshaman_dark = "_loaded/heroPortraits/grublinshaman_dark.png";
		public static string grublinshaman_dark_awk = "_loaded/heroPortraits/grublinshaman_dark_awk.png";
		public static string grublinshaman_fire = "_loaded/heroPortraits/grublinshaman_fire.png";
		public static string grublinshaman_fire_awk = "_loaded/heroPortraits/grublinshaman_fire_awk.png";
		public static string grublinshaman_light = "_loaded/heroPortraits/grublinshaman_light.png";
		public static string grublinshaman_light_awk = "_loaded/heroPortraits/grublinshaman_light_awk.png";
		public static string grublinshaman_nature = "_loaded/heroPortraits/grublinshaman_nature.png";
		public static string grublinshaman_nature_awk = "_loaded/heroPortraits/grublinshaman_nature_awk.png";
		public static string grublinshaman_water = "_loaded/heroPortraits/grublinshaman_water.png";
		public static string grublinshaman_water_awk = "_loaded/heroPortraits/grublinshaman_water_awk.png";
		public static string grublinslinger_dark = "_loaded/heroPortraits/grublinslinger_dark.png";
		public static string grublinslinger_dark_awk = "_loaded/heroPortraits/grublinslinger_dark_awk.png";
		public static string grublinslinger_fire = "_loaded/heroPortraits/grublinslinger_fire.png";
		public static string grublinslinger_fire_awk = "_loaded/heroPortraits/grublinslinger_fire_awk.png";
		public static string grublinslinger_light = "_loaded/heroPortraits/grublinslinger_light.png";
		public static string grublinslinger_light_awk = "_loaded/heroPortraits/grublinslinger_light_awk.png";
		public static string grublinslinger_nature = "_loaded/heroPortraits/grublinslinger_nature.png";
		public static string grublinslinger_nature_awk = "_loaded/heroPortraits/grublinslinger_nature_awk.png";
		public static string grublinslinger_water = "_loaded/heroPortraits/grublinslinger_water.png";
		public static string grublinslinger_water_awk = "_loaded/heroPortraits/grublinslinger_water_awk.png";
		public static string harpy_dark = "_loaded/heroPortraits/harpy_dark.png";
		public static string harpy_dark_awk = "_loaded/heroPortraits/harpy_dark_awk.png";
		public static string harpy_fire = "_loaded/heroPortraits/harpy_fire.png";
		public static string harpy_fire_awk = "_loaded/heroPortraits/harpy_fire_awk.png";
		public static string harpy_light = "_loaded/heroPortraits/harpy_light.png";
		public static string harpy_light_awk = "_loaded/heroPortraits/harpy_light_awk.png";
		public static string harpy_nature = "_loaded/heroPortraits/harpy_nature.png";
		public static string harpy_nature_awk = "_loaded/heroPortraits/harpy_nature_awk.png";
		public static string harpy_water = "_loaded/heroPortraits/harpy_water.png";
		public static string harpy_water_awk = "_loaded/heroPortraits/harpy_water_awk.png";
		public static string imp_dark = "_loaded/heroPortraits/imp_dark.png";
		public static string imp_dark_awk = "_loaded/heroPortraits/imp_dark_awk.png";
		public static string imp_fire = "_loaded/heroPortraits/imp_fire.png";
		public static string imp_fire_awk = "_loaded/heroPortraits/imp_fire_awk.png";
		public static string imp_light = "_loaded/heroPortraits/imp_light.png";
		public static string imp_light_awk = "_loaded/heroPortraits/imp_light_awk.png";
		public static string imp_nature = "_loaded/heroPortraits/imp_nature.png";
		public static string imp_nature_awk = "_loaded/heroPortraits/imp_nature_awk.png";
		public static string imp_water = "_loaded/heroPortraits/imp_water.png";
		public static string imp_water_awk = "_loaded/heroPortraits/imp_water_awk.png";
		public static string invoker_dark = "_loaded/heroPortraits/invoker_dark.png";
		public static string invoker_dark_awk = "_loaded/heroPortraits/invoker_dark_awk.png";
		public static string invoker_fire = "_loaded/heroPortraits/invoker_fire.png";
		public static string invoker_fire_awk = "_loaded/heroPortraits/invoker_fire_awk.png";
		public static string invoker_light = "_loaded/heroPortraits/invoker_light.png";
		public static string invoker_light_awk = "_loaded/heroPortraits/invoker_light_awk.png";
		public static string invoker_nature = "_loaded/heroPortraits/invoker_nature.png";
		public static string invoker_nature_awk = "_loaded/heroPortraits/invoker_nature_awk.png";
		public static string invoker_water = "_loaded/heroPortraits/invoker_water.png";
		public static string invoker_water_awk = "_loaded/heroPortraits/invoker_water_awk.png";
		public static string kyokusanagi_dark = "_loaded/heroPortraits/kyokusanagi_dark.png";
		public static string kyokusanagi_dark_awk = "_loaded/heroPortraits/kyokusanagi_dark_awk.png";
		public static string kyokusanagi_fire = "_loaded/heroPortraits/kyokusanagi_fire.png";
		public static string kyokusanagi_fire_awk = "_loaded/heroPortraits/kyokusanagi_fire_awk.png";
		public static string kyokusanagi_light = "_loaded/heroPortraits/kyokusanagi_light.png";
		public static string kyokusanagi_light_awk = "_loaded/heroPortraits/kyokusanagi_light_awk.png";
		public static string kyokusanagi_nature = "_loaded/heroPortraits/kyokusanagi_nature.png";
		public static string kyokusanagi_nature_awk = "_loaded/heroPortraits/kyokusanagi_nature_awk.png";
		public static string kyokusanagi_water = "_loaded/heroPortraits/kyokusanagi_water.png";
		public static string kyokusanagi_water_awk = "_loaded/heroPortraits/kyokusanagi_water_awk.png";
		public static string magicalgirl_dark = "_loaded/heroPortraits/magicalgirl_dark.png";
		public static string magicalgirl_dark_awk = "_loaded/heroPortraits/magicalgirl_dark_awk.png";
		public static string magicalgirl_fire = "_loaded/heroPortraits/magicalgirl_fire.png";
		public static string magicalgirl_fire_awk = "_loaded/heroPortraits/magicalgirl_fire_awk.png";
		public static string magicalgirl_light = "_loaded/heroPortraits/magicalgirl_light.png";
		public static string magicalgirl_light_awk = "_loaded/heroPortraits/magicalgirl_light_awk.png";
		public static string magicalgirl_nature = "_loaded/heroPortraits/magicalgirl_nature.png";
		public static string magicalgirl_nature_awk = "_loaded/heroPortraits/magicalgirl_nature_awk.png";
		public static string magicalgirl_water = "_loaded/heroPortraits/magicalgirl_water.png";
		public static string magicalgirl_water_awk = "_loaded/heroPortraits/magicalgirl_water_awk.png";
		public static string maishiranui_dark = "_loaded/heroPortraits/maishiranui_dark.png";
		public static string maishiranui_dark_awk = "_loaded/heroPortraits/maishiranui_dark_awk.png";
		public static string maishiranui_fire = "_loaded/heroPortraits/maishiranui_fire.png";
		public static string maishiranui_fire_awk = "_loaded/heroPortraits/maishiranui_fire_awk.png";
		public static string maishiranui_light = "_loaded/heroPortraits/maishiranui_light.png";
		public static string maishiranui_light_awk = "_loaded/heroPortraits/maishiranui_light_awk.png";
		public static string maishiranui_nature = "_loaded/heroPortraits/maishiranui_nature.png";
		public static string maishiranui_nature_awk = "_loaded/heroPortraits/maishiranui_nature_awk.png";
		public static string maishiranui_water = "_loaded/heroPortraits/maishiranui_water.png";
		public static string maishiranui_water_awk = "_loaded/heroPortraits/maishiranui_water_awk.png";
		public static string mercenary_dark = "_loaded/heroPortraits/mercenary_dark.png";
		public static string mercenary_dark_awk = "_loaded/heroPortraits/mercenary_dark_awk.png";
		public static string mercenary_fire = "_loaded/heroPortraits/mercenary_fire.png";
		public static string mercenary_fire_awk = "_loaded/heroPortraits/mercenary_fire_awk.png";
		public static string mercenary_light = "_loaded/heroPortraits/mercenary_light.png";
		public static string mercenary_light_awk = "_loaded/heroPortraits/mercenary_light_awk.png";
		public static string mercenary_nature = "_loaded/heroPortraits/mercenary_nature.png";
		public static string mercenary_nature_awk = "_loaded/heroPortraits/mercenary_nature_awk.png";
		public static string mercenary_water = "_loaded/heroPortraits/mercenary_water.png";
		public static string mercenary_water_awk = "_loaded/heroPortraits/mercenary_water_awk.png";
		/// <summary>
		/// The moba names do not follow the element pattern throughout. Four jungle entries are
		/// numbered 01 to 04, all nature; the two jungle buff entries pair 01 with dark and 02 with
		/// nature; the scorpion is neutral; and the spirit guardian has dark and nature only. The
		/// numbers and suffixes are part of each file name and cannot be swapped freely.
		/// </summary>
		public static string mobajungle01_nature = "_loaded/heroPortraits/mobajungle01_nature.png";
		public static string mobajungle02_nature = "_loaded/heroPortraits/mobajungle02_nature.png";
		public static string mobajungle03_nature = "_loaded/heroPortraits/mobajungle03_nature.png";
		public static string mobajungle04_nature = "_loaded/heroPortraits/mobajungle04_nature.png";
		public static string mobajunglebuff01_dark = "_loaded/heroPortraits/mobajunglebuff01_dark.png";
		public static string mobajunglebuff02_nature = "_loaded/heroPortraits/mobajunglebuff02_nature.png";
		public static string mobascorpion_neutral = "_loaded/heroPortraits/mobascorpion_neutral.png";
		public static string mobaspiritguardian_dark = "_loaded/heroPortraits/mobaspiritguardian_dark.png";
		public static string mobaspiritguardian_nature = "_loaded/heroPortraits/mobaspiritguardian_nature.png";
		/// <summary>
		/// The tower uses blue, neutral and red as suffixes, words that appear in no other portrait
		/// name here. Code that assumes every portrait suffix is one of the elements or neutral
		/// would not match blue or red.
		/// </summary>
		public static string mobatower_blue = "_loaded/heroPortraits/mobatower_blue.png";
		public static string mobatower_neutral = "_loaded/heroPortraits/mobatower_neutral.png";
		public static string mobatower_red = "_loaded/heroPortraits/mobatower_red.png";
		public static string monkeyking_dark = "_loaded/heroPortraits/monkeyking_dark.png";
		public static string monkeyking_dark_awk = "_loaded/heroPortraits/monkeyking_dark_awk.png";
		public static string monkeyking_fire = "_loaded/heroPortraits/monkeyking_fire.png";
		public static string monkeyking_fire_awk = "_loaded/heroPortraits/monkeyking_fire_awk.png";
		public static string monkeyking_light = "_loaded/heroPortraits/monkeyking_light.png";
		public static string monkeyking_light_awk = "_loaded/heroPortraits/monkeyking_light_awk.png";
		public static string monkeyking_nature = "_loaded/heroPortraits/monkeyking_nature.png";
		public static string monkeyking_nature_awk = "_loaded/heroPortraits/monkeyking_nature_awk.png";
		public static string monkeyking_water = "_loaded/heroPortraits/monkeyking_water.png";
		public static string monkeyking_water_awk = "_loaded/heroPortraits/monkeyking_water_awk.png";
		public static string mushroom_dark = "_loaded/heroPortraits/mushroom_dark.png";
		public static string mushroom_fire = "_loaded/heroPortraits/mushroom_fire.png";
		public static string mushroom_light = "_loaded/heroPortraits/mushroom_light.png";
		public static string mushroom_nature = "_loaded/heroPortraits/mushroom_nature.png";
		public static string mushroom_water = "_loaded/heroPortraits/mushroom_water.png";
		public static string naga_dark = "_loaded/heroPortraits/naga_dark.png";
		public static string naga_dark_awk = "_loaded/heroPortraits/naga_dark_awk.png";
		public static string naga_fire = "_loaded/heroPortraits/naga_fire.png";
		public static string naga_fire_awk = "_loaded/heroPortraits/naga_fire_awk.png";
		public static string naga_light = "_loaded/heroPortraits/naga_light.png";
		public static string naga_light_awk = "_loaded/heroPortraits/naga_light_awk.png";
		public static string naga_nature = "_loaded/heroPortraits/naga_nature.png";
		public static string naga_nature_awk = "_loaded/heroPortraits/naga_nature_awk.png";
		public static string naga_water = "_loaded/heroPortraits/naga_water.png";
		public static string naga_water_awk = "_loaded/heroPortraits/naga_water_awk.png";
		public static string ninjafrog_dark = "_loaded/heroPortraits/ninjafrog_dark.png";
		public static string ninjafrog_dark_awk = "_loaded/heroPortraits/ninjafrog_dark_awk.png";
		public static string ninjafrog_fire = "_loaded/heroPortraits/ninjafrog_fire.png";
		public static string ninjafrog_fire_awk = "_loaded/heroPortraits/ninjafrog_fire_awk.png";
		public static string ninjafrog_light = "_loaded/heroPortraits/ninjafrog_light.png";
		public static string ninjafrog_light_awk = "_loaded/heroPortraits/ninjafrog_light_awk.png";
		public static string ninjafrog_nature = "_loaded/heroPortraits/ninjafrog_nature.png";
		public static string ninjafrog_nature_awk = "_loaded/heroPortraits/ninjafrog_nature_awk.png";
		public static string ninjafrog_water = "_loaded/heroPortraits/ninjafrog_water.png";
		public static string ninjafrog_water_awk = "_loaded/heroPortraits/ninjafrog_water_awk.png";
		public static string pirate_dark = "_loaded/heroPortraits/pirate_dark.png";
		public static string pirate_dark_awk = "_loaded/heroPortraits/pirate_dark_awk.png";
		public static string pirate_fire = "_loaded/heroPortraits/pirate_fire.png";
		public static string pirate_fire_awk = "_loaded/heroPortraits/pirate_fire_awk.png";
		public static string pirate_light = "_loaded/heroPortraits/pirate_light.png";
		public static string pirate_light_awk = "_loaded/heroPortraits/pirate_light_awk.png";
		public static string pirate_nature = "_loaded/heroPortraits/pirate_nature.png";
		public static string pirate_nature_awk = "_loaded/heroPortraits/pirate_nature_awk.png";
		public static string pirate_water = "_loaded/heroPortraits/pirate_water.png";
		public static string pirate_water_awk = "_loaded/heroPortraits/pirate_water_awk.png";
		/// <summary>
		/// portrait_default sits between pirate and psykomancer by alphabetical order, not at the
		/// head or end of the group. It is a different file from the default_ entries in the
		/// placeholder subfolder further down, which each carry an element.
		/// </summary>
		public static string portrait_default = "_loaded/heroPortraits/portrait_default.png";
		public static string psykomancer_dark = "_loaded/heroPortraits/psykomancer_dark.png";
		public static string psykomancer_dark_awk = "_loaded/heroPortraits/psykomancer_dark_awk.png";
		public static string psykomancer_fire = "_loaded/heroPortraits/psykomancer_fire.png";
		public static string psykomancer_fire_awk = "_loaded/heroPortraits/psykomancer_fire_awk.png";
		public static string psykomancer_light = "_loaded/heroPortraits/psykomancer_light.png";
		public static string psykomancer_light_awk = "_loaded/heroPortraits/psykomancer_light_awk.png";
		public static string psykomancer_nature = "_loaded/heroPortraits/psykomancer_nature.png";
		public static string psykomancer_nature_awk = "_loaded/heroPortraits/psykomancer_nature_awk.png";
		public static string psykomancer_water = "_loaded/heroPortraits/psykomancer_water.png";
		public static string psykomancer_water_awk = "_loaded/heroPortraits/psykomancer_water_awk.png";
		public static string queenbee_dark = "_loaded/heroPortraits/queenbee_dark.png";
		public static string queenbee_dark_awk = "_loaded/heroPortraits/queenbee_dark_awk.png";
		public static string queenbee_fire = "_loaded/heroPortraits/queenbee_fire.png";
		public static string queenbee_fire_awk = "_loaded/heroPortraits/queenbee_fire_awk.png";
		public static string queenbee_light = "_loaded/heroPortraits/queenbee_light.png";
		public static string queenbee_light_awk = "_loaded/heroPortraits/queenbee_light_awk.png";
		public static string queenbee_nature = "_loaded/heroPortraits/queenbee_nature.png";
		public static string queenbee_nature_awk = "_loaded/heroPortraits/queenbee_nature_awk.png";
		public static string queenbee_water = "_loaded/heroPortraits/queenbee_water.png";
		public static string queenbee_water_awk = "_loaded/heroPortraits/queenbee_water_awk.png";
		public static string raptor_dark = "_loaded/heroPortraits/raptor_dark.png";
		public static string raptor_dark_awk = "_loaded/heroPortraits/raptor_dark_awk.png";
		public static string raptor_fire = "_loaded/heroPortraits/raptor_fire.png";
		public static string raptor_fire_awk = "_loaded/heroPortraits/raptor_fire_awk.png";
		public static string raptor_light = "_loaded/heroPortraits/raptor_light.png";
		public static string raptor_light_awk = "_loaded/heroPortraits/raptor_light_awk.png";
		public static string raptor_nature = "_loaded/heroPortraits/raptor_nature.png";
		public static string raptor_nature_awk = "_loaded/heroPortraits/raptor_nature_awk.png";
		public static string raptor_water = "_loaded/heroPortraits/raptor_water.png";
		public static string raptor_water_awk = "_loaded/heroPortraits/raptor_water_awk.png";
		public static string ratscamp_dark = "_loaded/heroPortraits/ratscamp_dark.png";
		public static string ratscamp_dark_awk = "_loaded/heroPortraits/ratscamp_dark_awk.png";
		public static string ratscamp_fire = "_loaded/heroPortraits/ratscamp_fire.png";
		public static string ratscamp_fire_awk = "_loaded/heroPortraits/ratscamp_fire_awk.png";
		public static string ratscamp_light = "_loaded/heroPortraits/ratscamp_light.png";
		public static string ratscamp_light_awk = "_loaded/heroPortraits/ratscamp_light_awk.png";
		public static string ratscamp_nature = "_loaded/heroPortraits/ratscamp_nature.png";
		public static string ratscamp_nature_awk = "_loaded/heroPortraits/ratscamp_nature_awk.png";
		public static string ratscamp_water = "_loaded/heroPortraits/ratscamp_water.png";
		public static string ratscamp_water_awk = "_loaded/heroPortraits/ratscamp_water_awk.png";
		/// <summary>
		/// A single light-only portrait whose name runs several words together. It is not part of
		/// the speargrublin group below, which has the full ten entries, so a lookup under
		/// speargrublin never reaches it.
		/// </summary>
		public static string readyspearthrowgrublin_light = "_loaded/heroPortraits/readyspearthrowgrublin_light.png";
		public static string riflerat_dark = "_loaded/heroPortraits/riflerat_dark.png";
		public static string riflerat_dark_awk = "_loaded/heroPortraits/riflerat_dark_awk.png";
		public static string riflerat_fire = "_loaded/heroPortraits/riflerat_fire.png";
		public static string riflerat_fire_awk = "_loaded/heroPortraits/riflerat_fire_awk.png";
		public static string riflerat_light = "_loaded/heroPortraits/riflerat_light.png";
		public static string riflerat_light_awk = "_loaded/heroPortraits/riflerat_light_awk.png";
		public static string riflerat_nature = "_loaded/heroPortraits/riflerat_nature.png";
		public static string riflerat_nature_awk = "_loaded/heroPortraits/riflerat_nature_awk.png";
		public static string riflerat_water = "_loaded/heroPortraits/riflerat_water.png";
		public static string riflerat_water_awk = "_loaded/heroPortraits/riflerat_water_awk.png";
		public static string rollerderby_dark = "_loaded/heroPortraits/rollerderby_dark.png";
		public static string rollerderby_dark_awk = "_loaded/heroPortraits/rollerderby_dark_awk.png";
		public static string rollerderby_fire = "_loaded/heroPortraits/rollerderby_fire.png";
		public static string rollerderby_fire_awk = "_loaded/heroPortraits/rollerderby_fire_awk.png";
		public static string rollerderby_light = "_loaded/heroPortraits/rollerderby_light.png";
		public static string rollerderby_light_awk = "_loaded/heroPortraits/rollerderby_light_awk.png";
		public static string rollerderby_nature = "_loaded/heroPortraits/rollerderby_nature.png";
		public static string rollerderby_nature_awk = "_loaded/heroPortraits/rollerderby_nature_awk.png";
		public static string rollerderby_water = "_loaded/heroPortraits/rollerderby_water.png";
		public static string rollerderby_water_awk = "_loaded/heroPortraits/rollerderby_water_awk.png";
		public static string royaltower_dark = "_loaded/heroPortraits/royaltower_dark.png";
		public static string royaltower_dark_awk = "_loaded/heroPortraits/royaltower_dark_awk.png";
		public static string royaltower_fire = "_loaded/heroPortraits/royaltower_fire.png";
		public static string royaltower_fire_awk = "_loaded/heroPortraits/royaltower_fire_awk.png";
		public static string royaltower_light = "_loaded/heroPortraits/royaltower_light.png";
		public static string royaltower_light_awk = "_loaded/heroPortraits/royaltower_light_awk.png";
		public static string royaltower_nature = "_loaded/heroPortraits/royaltower_nature.png";
		public static string royaltower_nature_awk = "_loaded/heroPortraits/royaltower_nature_awk.png";
		public static string royaltower_water = "_loaded/heroPortraits/royaltower_water.png";
		public static string royaltower_water_awk = "_loaded/heroPortraits/royaltower_water_awk.png";
		public static string sentinel_dark = "_loaded/heroPortraits/sentinel_dark.png";
		public static string sentinel_dark_awk = "_loaded/heroPortraits/sentinel_dark_awk.png";
		public static string sentinel_fire = "_loaded/heroPortraits/sentinel_fire.png";
		public static string sentinel_fire_awk = "_loaded/heroPortraits/sentinel_fire_awk.png";
		public static string sentinel_light = "_loaded/heroPortraits/sentinel_light.png";
		public static string sentinel_light_awk = "_loaded/heroPortraits/sentinel_light_awk.png";
		public static string sentinel_nature = "_loaded/heroPortraits/sentinel_nature.png";
		public static string sentinel_nature_awk = "_loaded/heroPortraits/sentinel_nature_awk.png";
		public static string sentinel_water = "_loaded/heroPortraits/sentinel_water.png";
		public static string sentinel_water_awk = "_loaded/heroPortraits/sentinel_water_awk.png";
		/// <summary>
		/// serpent has only the five plain element entries, with no _awk forms, the same short
		/// shape as bee, beetle, mushroom and slime.
		/// </summary>
		public static string serpent_dark = "_loaded/heroPortraits/serpent_dark.png";
		public static string serpent_fire = "_loaded/heroPortraits/serpent_fire.png";
		public static string serpent_light = "_loaded/heroPortraits/serpent_light.png";
		public static string serpent_nature = "_loaded/heroPortraits/serpent_nature.png";
		public static string serpent_water = "_loaded/heroPortraits/serpent_water.png";
		public static string shark_dark = "_loaded/heroPortraits/shark_dark.png";
		public static string shark_dark_awk = "_loaded/heroPortraits/shark_dark_awk.png";
		public static string shark_fire = "_loaded/heroPortraits/shark_fire.png";
		public static string shark_fire_awk = "_loaded/heroPortraits/shark_fire_awk.png";
		public static string shark_light = "_loaded/heroPortraits/shark_light.png";
		public static string shark_light_awk = "_loaded/heroPortraits/shark_light_awk.png";
		public static string shark_nature = "_loaded/heroPortraits/shark_nature.png";
		public static string shark_nature_awk = "_loaded/heroPortraits/shark_nature_awk.png";
		public static string shark_water = "_loaded/heroPortraits/shark_water.png";
		public static string shark_water_awk = "_loaded/heroPortraits/shark_water_awk.png";
		public static string skandengine_dark = "_loaded/heroPortraits/skandengine_dark.png";
		public static string skandengine_dark_awk = "_loaded/heroPortraits/skandengine_dark_awk.png";
		public static string skandengine_fire = "_loaded/heroPortraits/skandengine_fire.png";
		public static string skandengine_fire_awk = "_loaded/heroPortraits/skandengine_fire_awk.png";
		public static string skandengine_light = "_loaded/heroPortraits/skandengine_light.png";
		public static string skandengine_light_awk = "_loaded/heroPortraits/skandengine_light_awk.png";
		public static string skandengine_nature = "_loaded/heroPortraits/skandengine_nature.png";
		public static string skandengine_nature_awk = "_loaded/heroPortraits/skandengine_nature_awk.png";
		public static string skandengine_water = "_loaded/heroPortraits/skandengine_water.png";
		public static string skandengine_water_awk = "_loaded/heroPortraits/skandengine_water_awk.png";
		public static string skandflamer_dark = "_loaded/heroPortraits/skandflamer_dark.png";
		public static string skandflamer_dark_awk = "_loaded/heroPortraits/skandflamer_dark_awk.png";
		public static string skandflamer_fire = "_loaded/heroPortraits/skandflamer_fire.png";
		public static string skandflamer_fire_awk = "_loaded/heroPortraits/skandflamer_fire_awk.png";
		public static string skandflamer_light = "_loaded/heroPortraits/skandflamer_light.png";
		public static string skandflamer_light_awk = "_loaded/heroPortraits/skandflamer_light_awk.png";
		public static string skandflamer_nature = "_loaded/heroPortraits/skandflamer_nature.png";
		public static string skandflamer_nature_awk = "_loaded/heroPortraits/skandflamer_nature_awk.png";
		public static string skandflamer_water = "_loaded/heroPortraits/skandflamer_water.png";
		public static string skandflamer_water_awk = "_loaded/heroPortraits/skandflamer_water_awk.png";
		public static string skandgrunt_dark = "_loaded/heroPortraits/skandgrunt_dark.png";
		public static string skandgrunt_dark_awk = "_loaded/heroPortraits/skandgrunt_dark_awk.png";
		public static string skandgrunt_fire = "_loaded/heroPortraits/skandgrunt_fire.png";
		public static string skandgrunt_fire_awk = "_loaded/heroPortraits/skandgrunt_fire_awk.png";
		public static string skandgrunt_light = "_loaded/heroPortraits/skandgrunt_light.png";
		public static string skandgrunt_light_awk = "_loaded/heroPortraits/skandgrunt_light_awk.png";
		public static string skandgrunt_nature = "_loaded/heroPortraits/skandgrunt_nature.png";
		public static string skandgrunt_nature_awk = "_loaded/heroPortraits/skandgrunt_nature_awk.png";
		public static string skandgrunt_water = "_loaded/heroPortraits/skandgrunt_water.png";
		public static string skandgrunt_water_awk = "_loaded/heroPortraits/skandgrunt_water_awk.png";
		/// <summary>
		/// slime ends the five-entry groups. After it come snakelady and the other full ten-entry
		/// heroes, and then the placeholder subfolder.
		/// </summary>
		public static string slime_dark = "_loaded/heroPortraits/slime_dark.png";
		public static string slime_fire = "_loaded/heroPortraits/slime_fire.png";
		public static string slime_light = "_loaded/heroPortraits/slime_light.png";
		public static string slime_nature = "_loaded/heroPortraits/slime_nature.png";
		public static string slime_water = "_loaded/heroPortraits/slime_water.png";
		public static string snakelady_dark = "_loaded/heroPortraits/snakelady_dark.png";
		public static string snakelady_dark_awk = "_loaded/heroPortraits/snakelady_dark_awk.png";
		public static string snakelady_fire = "_loaded/heroPortraits/snakelady_fire.png";
		public static string snakelady_fire_awk = "_loaded/heroPortraits/snakelady_fire_awk.png";
		public static string snakelady_light = "_loaded/heroPortraits/snakelady_light.png";
		public static string snakelady_light_awk = "_loaded/heroPortraits/snakelady_light_awk.png";
		public static string snakelady_nature = "_loaded/heroPortraits/snakelady_nature.png";
		public static string snakelady_nature_awk = "_loaded/heroPortraits/snakelady_nature_awk.png";
		public static string snakelady_water = "_loaded/heroPortraits/snakelady_water.png";
		public static string snakelady_water_awk = "_loaded/heroPortraits/snakelady_water_awk.png";
		public static string sniper_dark = "_loaded/heroPortraits/sniper_dark.png";
		public static string sniper_dark_awk = "_loaded/heroPortraits/sniper_dark_awk.png";
		public static string sniper_fire = "_loaded/heroPortraits/sniper_fire.png";
		public static string sniper_fire_awk = "_loaded/heroPortraits/sniper_fire_awk.png";
		public static string sniper_light = "_loaded/heroPortraits/sniper_light.png";
		public static string sniper_light_awk = "_loaded/heroPortraits/sniper_light_awk.png";
		public static string sniper_nature = "_loaded/heroPortraits/sniper_nature.png";
		public static string sniper_nature_awk = "_loaded/heroPortraits/sniper_nature_awk.png";
		public static string sniper_water = "_loaded/heroPortraits/sniper_water.png";
		public static string sniper_water_awk = "_loaded/heroPortraits/sniper_water_awk.png";
		public static string speargrublin_dark = "_loaded/heroPortraits/speargrublin_dark.png";
		public static string speargrublin_dark_awk = "_loaded/heroPortraits/speargrublin_dark_awk.png";
		public static string speargrublin_fire = "_loaded/heroPortraits/speargrublin_fire.png";
		public static string speargrublin_fire_awk = "_loaded/heroPortraits/speargrublin_fire_awk.png";
		public static string speargrublin_light = "_loaded/heroPortraits/speargrublin_light.png";
		public static string speargrublin_light_awk = "_loaded/heroPortraits/speargrublin_light_awk.png";
		public static string speargrublin_nature = "_loaded/heroPortraits/speargrublin_nature.png";
		public static string speargrublin_nature_awk = "_loaded/heroPortraits/speargrublin_nature_awk.png";
		public static string speargrublin_water = "_loaded/heroPortraits/speargrublin_water.png";
		public static string speargrublin_water_awk = "_loaded/heroPortraits/speargrublin_water_awk.png";
		public static string steampunkthug_dark = "_loaded/heroPortraits/steampunkthug_dark.png";
		public static string steampunkthug_dark_awk = "_loaded/heroPortraits/steampunkthug_dark_awk.png";
		public static string steampunkthug_fire = "_loaded/heroPortraits/steampunkthug_fire.png";
		public static string steampunkthug_fire_awk = "_loaded/heroPortraits/steampunkthug_fire_awk.png";
		public static string steampunkthug_light = "_loaded/heroPortraits/steampunkthug_light.png";
		public static string steampunkthug_light_awk = "_loaded/heroPortraits/steampunkthug_light_awk.png";
		public static string steampunkthug_nature = "_loaded/heroPortraits/steampunkthug_nature.png";
		public static string steampunkthug_nature_awk = "_loaded/heroPortraits/steampunkthug_nature_awk.png";
		public static string steampunkthug_water = "_loaded/heroPortraits/steampunkthug_water.png";
		public static string steampunkthug_water_awk = "_loaded/heroPortraits/steampunkthug_water_awk.png";
		public static string symbiot_dark = "_loaded/heroPortraits/symbiot_dark.png";
		public static string symbiot_dark_awk = "_loaded/heroPortraits/symbiot_dark_awk.png";
		public static string symbiot_fire = "_loaded/heroPortraits/symbiot_fire.png";
		public static string symbiot_fire_awk = "_loaded/heroPortraits/symbiot_fire_awk.png";
		public static string symbiot_light = "_loaded/heroPortraits/symbiot_light.png";
		public static string symbiot_light_awk = "_loaded/heroPortraits/symbiot_light_awk.png";
		public static string symbiot_nature = "_loaded/heroPortraits/symbiot_nature.png";
		public static string symbiot_nature_awk = "_loaded/heroPortraits/symbiot_nature_awk.png";
		public static string symbiot_water = "_loaded/heroPortraits/symbiot_water.png";
		public static string symbiot_water_awk = "_loaded/heroPortraits/symbiot_water_awk.png";
		public static string technician_dark = "_loaded/heroPortraits/technician_dark.png";
		public static string technician_dark_awk = "_loaded/heroPortraits/technician_dark_awk.png";
		public static string technician_fire = "_loaded/heroPortraits/technician_fire.png";
		public static string technician_fire_awk = "_loaded/heroPortraits/technician_fire_awk.png";
		public static string technician_light = "_loaded/heroPortraits/technician_light.png";
		public static string technician_light_awk = "_loaded/heroPortraits/technician_light_awk.png";
		public static string technician_nature = "_loaded/heroPortraits/technician_nature.png";
		public static string technician_nature_awk = "_loaded/heroPortraits/technician_nature_awk.png";
		public static string technician_water = "_loaded/heroPortraits/technician_water.png";
		public static string technician_water_awk = "_loaded/heroPortraits/technician_water_awk.png";
		public static string timekeeper_dark = "_loaded/heroPortraits/timekeeper_dark.png";
		public static string timekeeper_dark_awk = "_loaded/heroPortraits/timekeeper_dark_awk.png";
		public static string timekeeper_fire = "_loaded/heroPortraits/timekeeper_fire.png";
		public static string timekeeper_fire_awk = "_loaded/heroPortraits/timekeeper_fire_awk.png";
		public static string timekeeper_light = "_loaded/heroPortraits/timekeeper_light.png";
		public static string timekeeper_light_awk = "_loaded/heroPortraits/timekeeper_light_awk.png";
		public static string timekeeper_nature = "_loaded/heroPortraits/timekeeper_nature.png";
		public static string timekeeper_nature_awk = "_loaded/heroPortraits/timekeeper_nature_awk.png";
		public static string timekeeper_water = "_loaded/heroPortraits/timekeeper_water.png";
		public static string timekeeper_water_awk = "_loaded/heroPortraits/timekeeper_water_awk.png";
		public static string treadrobot_dark = "_loaded/heroPortraits/treadrobot_dark.png";
		public static string treadrobot_dark_awk = "_loaded/heroPortraits/treadrobot_dark_awk.png";
		public static string treadrobot_fire = "_loaded/heroPortraits/treadrobot_fire.png";
		public static string treadrobot_fire_awk = "_loaded/heroPortraits/treadrobot_fire_awk.png";
		public static string treadrobot_light = "_loaded/heroPortraits/treadrobot_light.png";
		public static string treadrobot_light_awk = "_loaded/heroPortraits/treadrobot_light_awk.png";
		public static string treadrobot_nature = "_loaded/heroPortraits/treadrobot_nature.png";
		public static string treadrobot_nature_awk = "_loaded/heroPortraits/treadrobot_nature_awk.png";
		public static string treadrobot_water = "_loaded/heroPortraits/treadrobot_water.png";
		public static string treadrobot_water_awk = "_loaded/heroPortraits/treadrobot_water_awk.png";
		public static string tridentlizard_dark = "_loaded/heroPortraits/tridentlizard_dark.png";
		public static string tridentlizard_dark_awk = "_loaded/heroPortraits/tridentlizard_dark_awk.png";
		public static string tridentlizard_fire = "_loaded/heroPortraits/tridentlizard_fire.png";
		public static string tridentlizard_fire_awk = "_loaded/heroPortraits/tridentlizard_fire_awk.png";
		public static string tridentlizard_light = "_loaded/heroPortraits/tridentlizard_light.png";
		public static string tridentlizard_light_awk = "_loaded/heroPortraits/tridentlizard_light_awk.png";
		public static string tridentlizard_nature = "_loaded/heroPortraits/tridentlizard_nature.png";
		public static string tridentlizard_nature_awk = "_loaded/heroPortraits/tridentlizard_nature_awk.png";
		public static string tridentlizard_water = "_loaded/heroPortraits/tridentlizard_water.png";
		public static string tridentlizard_water_awk = "_loaded/heroPortraits/tridentlizard_water_awk.png";
		public static string vampire_dark = "_loaded/heroPortraits/vampire_dark.png";
		public static string vampire_dark_awk = "_loaded/heroPortraits/vampire_dark_awk.png";
		public static string vampire_fire = "_loaded/heroPortraits/vampire_fire.png";
		public static string vampire_fire_awk = "_loaded/heroPortraits/vampire_fire_awk.png";
		public static string vampire_light = "_loaded/heroPortraits/vampire_light.png";
		public static string vampire_light_awk = "_loaded/heroPortraits/vampire_light_awk.png";
		public static string vampire_nature = "_loaded/heroPortraits/vampire_nature.png";
		public static string vampire_nature_awk = "_loaded/heroPortraits/vampire_nature_awk.png";
		public static string vampire_water = "_loaded/heroPortraits/vampire_water.png";
		public static string vampire_water_awk = "_loaded/heroPortraits/vampire_water_awk.png";
		public static string whitemage_dark = "_loaded/heroPortraits/whitemage_dark.png";
		public static string whitemage_dark_awk = "_loaded/heroPortraits/whitemage_dark_awk.png";
		public static string whitemage_fire = "_loaded/heroPortraits/whitemage_fire.png";
		public static string whitemage_fire_awk = "_loaded/heroPortraits/whitemage_fire_awk.png";
		public static string whitemage_light = "_loaded/heroPortraits/whitemage_light.png";
		public static string whitemage_light_awk = "_loaded/heroPortraits/whitemage_light_awk.png";
		public static string whitemage_nature = "_loaded/heroPortraits/whitemage_nature.png";
		public static string whitemage_nature_awk = "_loaded/heroPortraits/whitemage_nature_awk.png";
		public static string whitemage_water = "_loaded/heroPortraits/whitemage_water.png";
		public static string whitemage_water_awk = "_loaded/heroPortraits/whitemage_water_awk.png";
		/// <summary>
		/// The placeholder subfolder uses bare element words as field names (dark, fire, light,
		/// nature, water). Each has an `_awakened` partner spelled out in full, not the `_awk` used
		/// above, so swapping the suffix between the two sets breaks the name. These fields share
		/// only their word with element_dark and similar text icons, and point at different files.
		/// </summary>
		public static string dark = "_loaded/heroPortraits/placeholder/dark.png";
		public static string dark_awakened = "_loaded/heroPortraits/placeholder/dark_awakened.png";
		/// <summary>
		/// Six default_ entries cover the five elements plus neutral. Only the default_ set has a
		/// neutral form: the bare placeholder names above and below have no neutral entry and no
		/// default_ awakened form.
		/// </summary>
		public static string default_dark = "_loaded/heroPortraits/placeholder/default_dark.png";
		public static string default_fire = "_loaded/heroPortraits/placeholder/default_fire.png";
		public static string default_light = "_loaded/heroPortraits/placeholder/default_light.png";
		public static string default_nature = "_loaded/heroPortraits/placeholder/default_nature.png";
		public static string default_neutral = "_loaded/heroPortraits/placeholder/default_neutral.png";
		public static string default_water = "_loaded/heroPortraits/placeholder/default_water.png";
		public static string fire = "_loaded/heroPortraits/placeholder/fire.png";
		public static string fire_awakened = "_loaded/heroPortraits/placeholder/fire_awakened.png";
		public static string light = "_loaded/heroPortraits/placeholder/light.png";
		public static string light_awakened = "_loaded/heroPortraits/placeholder/light_awakened.png";
		public static string nature = "_loaded/heroPortraits/placeholder/nature.png";
		public static string nature_awakened = "_loaded/heroPortraits/placeholder/nature_awakened.png";
		public static string water = "_loaded/heroPortraits/placeholder/water.png";
		public static string water_awakened = "_loaded/heroPortraits/placeholder/water_awakened.png";
		/// <summary>
		/// The leagues folder holds 15 icons: grunt, master, veteran and warrior, each numbered 01
		/// to 03, plus legendary, sample and unranked with no number. They are listed
		/// alphabetically by full name, so grunt, master, veteran and warrior do not appear in any
		/// ranked order.
		/// </summary>
		public static string icon_leagues_grunt01 = "_loaded/leagues/icon_leagues_grunt01.png";
		public static string icon_leagues_grunt02 = "_loaded/leagues/icon_leagues_grunt02.png";
		public static string icon_leagues_grunt03 = "_loaded/leagues/icon_leagues_grunt03.png";
		public static string icon_leagues_legendary = "_loaded/leagues/icon_leagues_legendary.png";
		public static string icon_leagues_master01 = "_loaded/leagues/icon_leagues_master01.png";
		public static string icon_leagues_master02 = "_loaded/leagues/icon_leagues_master02.png";
		public static string icon_leagues_master03 = "_loaded/leagues/icon_leagues_master03.png";
		/// <summary>
		/// sample and unranked carry no number and sit among the numbered ranks in alphabetical
		/// order, between master03 and veteran01. Code that walks the fields in listed order meets
		/// them mid-list.
		/// </summary>
		public static string icon_leagues_sample = "_loaded/leagues/icon_leagues_sample.png";
		public static string icon_leagues_unranked = "_loaded/leagues/icon_leagues_unranked.png";
		public static string icon_leagues_veteran01 = "_loaded/leagues/icon_leagues_veteran01.png";
		public static string icon_leagues_veteran02 = "_loaded/leagues/icon_leagues_veteran02.png";
		public static string icon_leagues_veteran03 = "_loaded/leagues/icon_leagues_veteran03.png";
		public static string icon_leagues_warrior01 = "_loaded/leagues/icon_leagues_warrior01.png";
		public static string icon_leagues_warrior02 = "_loaded/leagues/icon_leagues_warrior02.png";
		public static string icon_leagues_warrior03 = "_loaded/leagues/icon_leagues_warrior03.png";
		/// <summary>
		/// The liveOps folder begins here with subfolders coop, dungeon, essence and events. This
		/// coop entry is the subfolder's only image, and the word coop_img_ in its name matches the
		/// event_img_ naming used in the events subfolder.
		/// </summary>
		public static string coop_img_dragon = "_loaded/liveOps/coop/coop_img_dragon.png";
		/// <summary>
		/// Six dungeon images for the bull demon. Their suffixes are capitalised and include Magic
		/// instead of Neutral, unlike the bull demon portraits, which use lowercase and neutral.
		/// Mapping a portrait suffix to a dungeon field therefore needs a case change and a special
		/// case for the sixth key.
		/// </summary>
		public static string dungeon_BossBullDemon_Dark = "_loaded/liveOps/dungeon/dungeon_BossBullDemon_Dark.png";
		public static string dungeon_BossBullDemon_Fire = "_loaded/liveOps/dungeon/dungeon_BossBullDemon_Fire.png";
		public static string dungeon_BossBullDemon_Light = "_loaded/liveOps/dungeon/dungeon_BossBullDemon_Light.png";
		public static string dungeon_BossBullDemon_Magic = "_loaded/liveOps/dungeon/dungeon_BossBullDemon_Magic.png";
		public static string dungeon_BossBullDemon_Nature = "_loaded/liveOps/dungeon/dungeon_BossBullDemon_Nature.png";
		public static string dungeon_BossBullDemon_Water = "_loaded/liveOps/dungeon/dungeon_BossBullDemon_Water.png";
		/// <summary>
		/// The 18 preview images cover the same three levels and six kinds as the Essence currency
		/// folder, with no SNK forms, under liveOps/essence. Each name adds preview to the front of
		/// the currency name, so HighDarkEssence and previewHighDarkEssence are two different files
		/// in two different folders.
		/// </summary>
		public static string previewHighDarkEssence = "_loaded/liveOps/essence/previewHighDarkEssence.png";
		public static string previewHighFireEssence = "_loaded/liveOps/essence/previewHighFireEssence.png";
		public static string previewHighGenericEssence = "_loaded/liveOps/essence/previewHighGenericEssence.png";
		public static string previewHighLightEssence = "_loaded/liveOps/essence/previewHighLightEssence.png";
		public static string previewHighNatureEssence = "_loaded/liveOps/essence/previewHighNatureEssence.png";
		public static string previewHighWaterEssence = "_loaded/liveOps/essence/previewHighWaterEssence.png";
		public static string previewLowDarkEssence = "_loaded/liveOps/essence/previewLowDarkEssence.png";
		public static string previewLowFireEssence = "_loaded/liveOps/essence/previewLowFireEssence.png";
		public static string previewLowGenericEssence = "_loaded/liveOps/essence/previewLowGenericEssence.png";
		public static string previewLowLightEssence = "_loaded/liveOps/essence/previewLowLightEssence.png";
		public static string previewLowNatureEssence = "_loaded/liveOps/essence/previewLowNatureEssence.png";
		public static string previewLowWaterEssence = "_loaded/liveOps/essence/previewLowWaterEssence.png";
		public static string previewMidDarkEssence = "_loaded/liveOps/essence/previewMidDarkEssence.png";
		public static string previewMidFireEssence = "_loaded/liveOps/essence/previewMidFireEssence.png";
		public static string previewMidGenericEssence = "_loaded/liveOps/essence/previewMidGenericEssence.png";
		public static string previewMidLightEssence = "_loaded/liveOps/essence/previewMidLightEssence.png";
		public static string previewMidNatureEssence = "_loaded/liveOps/essence/previewMidNatureEssence.png";
		public static string previewMidWaterEssence = "_loaded/liveOps/essence/previewMidWaterEssence.png";
		/// <summary>
		/// The events subfolder holds promotional images under the event_img_ prefix.
		/// DoubleGoldAndDoubleXP is a separate file from DoubleGold and DoubleXP, not something
		/// built from the two.
		/// </summary>
		public static string event_img_DoubleGold = "_loaded/liveOps/events/event_img_DoubleGold.png";
		public static string event_img_DoubleGoldAndDoubleXP = "_loaded/liveOps/events/event_img_DoubleGoldAndDoubleXP.png";
		public static string event_img_DoubleXP = "_loaded/liveOps/events/event_img_DoubleXP.png";
		public static string event_img_ExoticSummon = "_loaded/liveOps/events/event_img_ExoticSummon.png";
		/// <summary>
		/// Each of the two MOBA event images has a companion field whose name adds _chinese. Code
		/// that picks a localized image chooses between the plain field and the _chinese field by
		/// name.
		/// </summary>
		public static string event_img_MOBAInMaintenance = "_loaded/liveOps/events/event_img_MOBAInMaintenance.png";
		public static string event_img_MOBAInMaintenance_chinese = "_loaded/liveOps/events/event_img_MOBAInMaintenance_chinese.png";
		public static string event_img_MOBAOpen = "_loaded/liveOps/events/event_img_MOBAOpen.png";
		public static string event_img_MOBAOpen_chinese = "_loaded/liveOps/events/event_img_MOBAOpen_chinese.png.png";
		/// <summary>
		/// The loadingHints folder holds 75 images. This first block covers the bull demon in six
		/// forms (dark, fire, light, nature, neutral, water), each numbered 01 to 03, for 18
		/// entries. Every entry in the block ends in _sa after the number.
		/// </summary>
		public static string loadingHint_bulldemon_dark_01_sa = "_loaded/loadingHints/loadingHint_bulldemon_dark_01_sa.png";
		public static string loadingHint_bulldemon_dark_02_sa = "_loaded/loadingHints/loadingHint_bulldemon_dark_02_sa.png";
		public static string loadingHint_bulldemon_dark_03_sa = "_loaded/loadingHints/loadingHint_bulldemon_dark_03_sa.png";
		public static string loadingHint_bulldemon_fire_01_sa = "_loaded/loadingHints/loadingHint_bulldemon_fire_01_sa.png";
		public static string loadingHint_bulldemon_fire_02_sa = "_loaded/loadingHints/loadingHint_bulldemon_fire_02_sa.png";
		public static string loadingHint_bulldemon_fire_03_sa = "_loaded/loadingHints/loadingHint_bulldemon_fire_03_sa.png";
		public static string loadingHint_bulldemon_light_01_sa = "_loaded/loadingHints/loadingHint_bulldemon_light_01_sa.png";
		public static string loadingHint_bulldemon_light_02_sa = "_loaded/loadingHints/loadingHint_bulldemon_light_02_sa.png";
		public static string loadingHint_bulldemon_light_03_sa = "_loaded/loadingHints/loadingHint_bulldemon_light_03_sa.png";
		public static string loadingHint_bulldemon_nature_01_sa = "_loaded/loadingHints/loadingHint_bulldemon_nature_01_sa.png";
		public static string loadingHint_bulldemon_nature_02_sa = "_loaded/loadingHints/loadingHint_bulldemon_nature_02_sa.png";
		public static string loadingHint_bulldemon_nature_03_sa = "_loaded/loadingHints/loadingHint_bulldemon_nature_03_sa.png";
		public static string loadingHint_bulldemon_neutral_01_sa = "_loaded/loadingHints/loadingHint_bulldemon_neutral_01_sa.png";
		public static string loadingHint_bulldemon_neutral_02_sa = "_loaded/loadingHints/loadingHint_bulldemon_neutral_02_sa.png";
		public static string loadingHint_bulldemon_neutral_03_sa = "_loaded/loadingHints/loadingHint_bulldemon_neutral_03_sa.png";
		public static string loadingHint_bulldemon_water_01_sa = "_loaded/loadingHints/loadingHint_bulldemon_water_01_sa.png";
		public static string loadingHint_bulldemon_water_02_sa = "_loaded/loadingHints/loadingHint_bulldemon_water_02_sa.png";
		public static string loadingHint_bulldemon_water_03_sa = "_loaded/loadingHints/loadingHint_bulldemon_water_03_sa.png";
		/// <summary>
		/// The champion hints use camelCase hero names such as bladeMaster and dinoRider, while the
		/// portrait and skill folders write the same heroes in lowercase. There are five heroes
		/// here, and two of them also have a _chinese form, seven entries in all.
		/// </summary>
		public static string loadingHint_champion_archangel = "_loaded/loadingHints/loadingHint_champion_archangel.png";
		public static string loadingHint_champion_bladeMaster = "_loaded/loadingHints/loadingHint_champion_bladeMaster.png";
		public static string loadingHint_champion_bladeMaster_chinese = "_loaded/loadingHints/loadingHint_champion_bladeMaster_chinese.png";
		public static string loadingHint_champion_dinoRider = "_loaded/loadingHints/loadingHint_champion_dinoRider.png";
		public static string loadingHint_champion_greaterDemon = "_loaded/loadingHints/loadingHint_champion_greaterDemon.png";
		public static string loadingHint_champion_snakeLady = "_loaded/loadingHints/loadingHint_champion_snakeLady.png";
		public static string loadingHint_champion_snakeLady_chinese = "_loaded/loadingHints/loadingHint_champion_snakeLady_chinese.png";
		/// <summary>
		/// Three early-goal series are listed. earlyGoals02 and earlyGoals03 have two images each
		/// and the unnumbered series has three, but because of how these names sort, the numbered
		/// series come before the unnumbered one.
		/// </summary>
		public static string loadingHint_earlyGoals02_01_sa = "_loaded/loadingHints/loadingHint_earlyGoals02_01_sa.png";
		public static string loadingHint_earlyGoals02_02_sa = "_loaded/loadingHints/loadingHint_earlyGoals02_02_sa.png";
		public static string loadingHint_earlyGoals03_01_sa = "_loaded/loadingHints/loadingHint_earlyGoals03_01_sa.png";
		public static string loadingHint_earlyGoals03_02_sa = "_loaded/loadingHints/loadingHint_earlyGoals03_02_sa.png";
		public static string loadingHint_earlyGoals_01_sa = "_loaded/loadingHints/loadingHint_earlyGoals_01_sa.png";
		public static string loadingHint_earlyGoals_02_sa = "_loaded/loadingHints/loadingHint_earlyGoals_02_sa.png";
		public static string loadingHint_earlyGoals_03_sa = "_loaded/loadingHints/loadingHint_earlyGoals_03_sa.png";
		/// <summary>
		/// Three elderDrake hints, numbered 01 to 03 with the _sa suffix, like the bull demon
		/// block. No portrait or skill field uses the elderDrake name, so this group does not line
		/// up with any portrait group.
		/// </summary>
		public static string loadingHint_elderDrake_01_sa = "_loaded/loadingHints/loadingHint_elderDrake_01_sa.png";
		public static string loadingHint_elderDrake_02_sa = "_loaded/loadingHints/loadingHint_elderDrake_02_sa.png";
		public static string loadingHint_elderDrake_03_sa = "_loaded/loadingHints/loadingHint_elderDrake_03_sa.png";
		public static string loadingHint_evolve_01_sa = "_loaded/loadingHints/loadingHint_evolve_01_sa.png";
		public static string loadingHint_evolve_02_sa = "_loaded/loadingHints/loadingHint_evolve_02_sa.png";
		public static string loadingHint_evolve_03_sa = "_loaded/loadingHints/loadingHint_evolve_03_sa.png";
		/// <summary>
		/// Only two gearup hints exist, 01 and 02. A caller that loops to 03, as the three-entry
		/// groups allow, has no field to read for a third gearup image.
		/// </summary>
		public static string loadingHint_gearup_01_sa = "_loaded/loadingHints/loadingHint_gearup_01_sa.png";
		public static string loadingHint_gearup_02_sa = "_loaded/loadingHints/loadingHint_gearup_02_sa.png";
		/// <summary>
		/// The _chinese form for guardian spirit is placed after _sa, giving `..._01_sa_chinese`.
		/// This differs from the champion hints, where _chinese follows the hero name directly
		/// because those names carry no _sa.
		/// </summary>
		public static string loadingHint_guardianSpirit_01_sa = "_loaded/loadingHints/loadingHint_guardianSpirit_01_sa.png";
		public static string loadingHint_guardianSpirit_01_sa_chinese = "_loaded/loadingHints/loadingHint_guardianSpirit_01_sa_chinese.png";
		public static string loadingHint_guardianSpirit_02_sa = "_loaded/loadingHints/loadingHint_guardianSpirit_02_sa.png";
		public static string loadingHint_guardianSpirit_03_sa = "_loaded/loadingHints/loadingHint_guardianSpirit_03_sa.png";
		/// <summary>
		/// Two outerHarbinger hints, 01 and 02. Like gearup, this series stops at 02.
		/// </summary>
		public static string loadingHint_outerHarbinger_01_sa = "_loaded/loadingHints/loadingHint_outerHarbinger_01_sa.png";
		public static string loadingHint_outerHarbinger_02_sa = "_loaded/loadingHints/loadingHint_outerHarbinger_02_sa.png";
		public static string loadingHint_powerup_01_sa = "_loaded/loadingHints/loadingHint_powerup_01_sa.png";
		public static string loadingHint_powerup_02_sa = "_loaded/loadingHints/loadingHint_powerup_02_sa.png";
		public static string loadingHint_powerup_03_sa = "_loaded/loadingHints/loadingHint_powerup_03_sa.png";
		/// <summary>
		/// The pvp hints are split into three series: champion with one image, shards with three
		/// and stats with two. Each number restarts at 01 within its own series.
		/// </summary>
		public static string loadingHint_pvp_champion_01_sa = "_loaded/loadingHints/loadingHint_pvp_champion_01_sa.png";
		public static string loadingHint_pvp_shards_01_sa = "_loaded/loadingHints/loadingHint_pvp_shards_01_sa.png";
		public static string loadingHint_pvp_shards_02_sa = "_loaded/loadingHints/loadingHint_pvp_shards_02_sa.png";
		public static string loadingHint_pvp_shards_03_sa = "_loaded/loadingHints/loadingHint_pvp_shards_03_sa.png";
		public static string loadingHint_pvp_stats_01_sa = "_loaded/loadingHints/loadingHint_pvp_stats_01_sa.png";
		public static string loadingHint_pvp_stats_02_sa = "_loaded/loadingHints/loadingHint_pvp_stats_02_sa.png";
		/// <summary>
		/// The scion hints cover five elements with capitalised names (Dark, Fire, Light, Nature,
		/// Water) and numbers 01 to 03, 15 entries in all. There is no neutral scion, unlike the
		/// bull demon hints above.
		/// </summary>
		public static string loadingHint_scionDark_01_sa = "_loaded/loadingHints/loadingHint_scionDark_01_sa.png";
		public static string loadingHint_scionDark_02_sa = "_loaded/loadingHints/loadingHint_scionDark_02_sa.png";
		public static string loadingHint_scionDark_03_sa = "_loaded/loadingHints/loadingHint_scionDark_03_sa.png";
		public static string loadingHint_scionFire_01_sa = "_loaded/loadingHints/loadingHint_scionFire_01_sa.png";
		public static string loadingHint_scionFire_02_sa = "_loaded/loadingHints/loadingHint_scionFire_02_sa.png";
		public static string loadingHint_scionFire_03_sa = "_loaded/loadingHints/loadingHint_scionFire_03_sa.png";
		public static string loadingHint_scionLight_01_sa = "_loaded/loadingHints/loadingHint_scionLight_01_sa.png";
		public static string loadingHint_scionLight_02_sa = "_loaded/loadingHints/loadingHint_scionLight_02_sa.png";
		public static string loadingHint_scionLight_03_sa = "_loaded/loadingHints/loadingHint_scionLight_03_sa.png";
		public static string loadingHint_scionNature_01_sa = "_loaded/loadingHints/loadingHint_scionNature_01_sa.png";
		public static string loadingHint_scionNature_02_sa = "_loaded/loadingHints/loadingHint_scionNature_02_sa.png";
		public static string loadingHint_scionNature_03_sa = "_loaded/loadingHints/loadingHint_scionNature_03_sa.png";
		public static string loadingHint_scionWater_01_sa = "_loaded/loadingHints/loadingHint_scionWater_01_sa.png";
		public static string loadingHint_scionWater_02_sa = "_loaded/loadingHints/loadingHint_scionWater_02_sa.png";
		public static string loadingHint_scionWater_03_sa = "_loaded/loadingHints/loadingHint_scionWater_03_sa.png";
		/// <summary>
		/// The splash hint has no number and no _sa suffix, and its _chinese form follows directly
		/// after it, in the same way as the champion hints.
		/// </summary>
		public static string loadingHint_snk_splash = "_loaded/loadingHints/loadingHint_snk_splash.png";
		public static string loadingHint_snk_splash_chinese = "_loaded/loadingHints/loadingHint_snk_splash_chinese.png";
		/// <summary>
		/// Three steelWidow hints numbered 01 to 03 close the loadingHints folder.
		/// </summary>
		public static string loadingHint_steelWidow_01_sa = "_loaded/loadingHints/loadingHint_steelWidow_01_sa.png";
		public static string loadingHint_steelWidow_02_sa = "_loaded/loadingHints/loadingHint_steelWidow_02_sa.png";
		public static string loadingHint_steelWidow_03_sa = "_loaded/loadingHints/loadingHint_steelWidow_03_sa.png";
		/// <summary>
		/// Seven outfit rarity icons numbered 01 to 07 with two digits. The number is part of the
		/// file name; the class attaches no other meaning to it.
		/// </summary>
		public static string icon_outfit_01 = "_loaded/outfitRarities/icon_outfit_01.png";
		public static string icon_outfit_02 = "_loaded/outfitRarities/icon_outfit_02.png";
		public static string icon_outfit_03 = "_loaded/outfitRarities/icon_outfit_03.png";
		public static string icon_outfit_04 = "_loaded/outfitRarities/icon_outfit_04.png";
		public static string icon_outfit_05 = "_loaded/outfitRarities/icon_outfit_05.png";
		public static string icon_outfit_06 = "_loaded/outfitRarities/icon_outfit_06.png";
		public static string icon_outfit_07 = "_loaded/outfitRarities/icon_outfit_07.png";
		/// <summary>
		/// The shop folder holds 56 images, mostly prefixed icon_. Several mirror currency images
		/// kept elsewhere, but each shop field points at its own file under `_loaded/shop/`, so the
		/// shop and currency images can be changed one without the other.
		/// </summary>
		public static string bundle_premiumPack = "_loaded/shop/bundle_premiumPack.png";
		public static string bundle_summonerPack = "_loaded/shop/bundle_summonerPack.png";
		/// <summary>
		/// Three crate images named Bronze, Gold and Silver, listed in alphabetical order, which
		/// does not match the order of the metals.
		/// </summary>
		public static string Dragon_CratesBronze = "_loaded/shop/Dragon_CratesBronze.png";
		public static string Dragon_CratesGold = "_loaded/shop/Dragon_CratesGold.png";
		public static string Dragon_CratesSilver = "_loaded/shop/Dragon_CratesSilver.png";
		/// <summary>
		/// A single shop icon for inventory slots. It has no link to the gear slot images under
		/// `_loaded/gear/slots/`, which are separate files.
		/// </summary>
		public static string icon_champion_inventory_slot = "_loaded/shop/icon_champion_inventory_slot.png";
		public static string icon_changeName = "_loaded/shop/icon_changeName.png";
		public static string icon_doubleElixirpng = "_loaded/shop/icon_doubleElixirpng.png";
		public static string icon_doubleGold = "_loaded/shop/icon_doubleGold.png";
		public static string icon_doublePvp = "_loaded/shop/icon_doublePvp.png";
		public static string icon_doubleXP = "_loaded/shop/icon_doubleXP.png";
		/// <summary>
		/// The shop holds one energy icon per kind: pve, pvp and snk. Together with the energies
		/// folder and the textIcon group, each kind of energy has up to three images, and each is
		/// read through its own field.
		/// </summary>
		public static string icon_energy_pve = "_loaded/shop/icon_energy_pve.png";
		public static string icon_energy_pvp = "_loaded/shop/icon_energy_pvp.png";
		public static string icon_energy_snk = "_loaded/shop/icon_energy_snk.png";
		/// <summary>
		/// From here the shop mirrors fifteen Gacha currency names by adding icon_ while keeping
		/// the Gacha casing, for example icon_FireStone against FireStone. Both fields exist and
		/// point at different folders, `_loaded/shop/` and `_loaded/currencies/Gacha/`.
		/// </summary>
		public static string icon_FireStone = "_loaded/shop/icon_FireStone.png";
		public static string icon_hard = "_loaded/shop/icon_hard.png";
		public static string icon_LegendaryLightDarkStone = "_loaded/shop/icon_LegendaryLightDarkStone.png";
		public static string icon_LegendaryShard = "_loaded/shop/icon_LegendaryShard.png";
		public static string icon_LegendaryStone = "_loaded/shop/icon_LegendaryStone.png";
		public static string icon_LightDarkShard = "_loaded/shop/icon_LightDarkShard.png";
		public static string icon_LightDarkStone = "_loaded/shop/icon_LightDarkStone.png";
		/// <summary>
		/// The premium MOBA icon has an _off form listed right after it. This pair is separate from
		/// icon_moba in the textIcon group.
		/// </summary>
		public static string icon_mobaPremium = "_loaded/shop/icon_mobaPremium.png";
		public static string icon_mobaPremium_off = "_loaded/shop/icon_mobaPremium_off.png";
		public static string icon_MysteriousShard = "_loaded/shop/icon_MysteriousShard.png";
		public static string icon_NatureStone = "_loaded/shop/icon_NatureStone.png";
		/// <summary>
		/// Eight random-reward icons: a plain one, common, and six snk forms (dark, fire, light,
		/// nature, random, water). random sits among the element words in alphabetical order, so a
		/// loop over the snk fields that expects only elements meets it between nature and water.
		/// </summary>
		public static string icon_randomReward = "_loaded/shop/icon_randomReward.png";
		public static string icon_randomReward_common = "_loaded/shop/icon_randomReward_common.png";
		public static string icon_randomReward_snk_dark = "_loaded/shop/icon_randomReward_snk_dark.png";
		public static string icon_randomReward_snk_fire = "_loaded/shop/icon_randomReward_snk_fire.png";
		public static string icon_randomReward_snk_light = "_loaded/shop/icon_randomReward_snk_light.png";
		public static string icon_randomReward_snk_nature = "_loaded/shop/icon_randomReward_snk_nature.png";
		public static string icon_randomReward_snk_random = "_loaded/shop/icon_randomReward_snk_random.png";
		public static string icon_randomReward_snk_water = "_loaded/shop/icon_randomReward_snk_water.png";
		public static string icon_RareShard = "_loaded/shop/icon_RareShard.png";
		public static string icon_RareStone = "_loaded/shop/icon_RareStone.png";
		/// <summary>
		/// Shop counterparts of the three dragon bone grades. Here the name is written dragonBone
		/// after icon_shop_, matching the currency fields' lowercase d.
		/// </summary>
		public static string icon_shop_dragonBone_basic = "_loaded/shop/icon_shop_dragonBone_basic.png";
		public static string icon_shop_dragonBone_legendary = "_loaded/shop/icon_shop_dragonBone_legendary.png";
		public static string icon_shop_dragonBone_rare = "_loaded/shop/icon_shop_dragonBone_rare.png";
		/// <summary>
		/// Two guild-war shop icons whose last words, warToken and writOfWar, use camelCase, unlike
		/// both the Guildwar currency fields and the textIcon fields.
		/// </summary>
		public static string icon_shop_guildwar_warToken = "_loaded/shop/icon_shop_guildwar_warToken.png";
		public static string icon_shop_guildwar_writOfWar = "_loaded/shop/icon_shop_guildwar_writOfWar.png";
		public static string icon_shop_halloween = "_loaded/shop/icon_shop_halloween.png";
		/// <summary>
		/// Four outfit shop icons. The base kind is called normal here, where the currency and
		/// textIcon groups leave it without a suffix.
		/// </summary>
		public static string icon_shop_outfit_normal = "_loaded/shop/icon_shop_outfit_normal.png";
		public static string icon_shop_outfit_premium = "_loaded/shop/icon_shop_outfit_premium.png";
		public static string icon_shop_outfit_rare1 = "_loaded/shop/icon_shop_outfit_rare1.png";
		public static string icon_shop_outfit_snk = "_loaded/shop/icon_shop_outfit_snk.png";
		public static string icon_soft = "_loaded/shop/icon_soft.png";
		public static string icon_SpeedShard = "_loaded/shop/icon_SpeedShard.png";
		public static string icon_SpeedStone = "_loaded/shop/icon_SpeedStone.png";
		public static string icon_SummoningStone = "_loaded/shop/icon_SummoningStone.png";
		public static string icon_UltimateStone = "_loaded/shop/icon_UltimateStone.png";
		public static string icon_WaterStone = "_loaded/shop/icon_WaterStone.png";
		public static string icon_xp = "_loaded/shop/icon_xp.png";
		/// <summary>
		/// Four in-app gold images numbered 01 to 04 with two digits.
		/// </summary>
		public static string inappitem_gold_01 = "_loaded/shop/inappitem_gold_01.png";
		public static string inappitem_gold_02 = "_loaded/shop/inappitem_gold_02.png";
		public static string inappitem_gold_03 = "_loaded/shop/inappitem_gold_03.png";
		public static string inappitem_gold_04 = "_loaded/shop/inappitem_gold_04.png";
		/// <summary>
		/// The skills folder holds 480 icons. Most sit in a subfolder named after the field's
		/// prefix, but a few do not, so the subfolder cannot always be taken from the name. Each
		/// hero has its own number of icons, from two for bee to 41 for bossdragoncoop.
		/// </summary>
		public static string amazon_earthSmash = "_loaded/skills/amazon/amazon_earthSmash.png";
		public static string amazon_manaBoost = "_loaded/skills/amazon/amazon_manaBoost.png";
		public static string amazon_tikiSmash = "_loaded/skills/amazon/amazon_tikiSmash.png";
		public static string amazon_tikiSpin = "_loaded/skills/amazon/amazon_tikiSpin.png";
		public static string archangel_aegis = "_loaded/skills/archangel/archangel_aegis.png";
		public static string archangel_gloriousLeap = "_loaded/skills/archangel/archangel_gloriousLeap.png";
		public static string archangel_radiantAscendance = "_loaded/skills/archangel/archangel_radiantAscendance.png";
		public static string archangel_sacredSpear = "_loaded/skills/archangel/archangel_sacredSpear.png";
		public static string archergirl_bullseye = "_loaded/skills/archergirl/archergirl_bullseye.png";
		public static string archergirl_combatRoll = "_loaded/skills/archergirl/archergirl_combatRoll.png";
		public static string archergirl_piercingArrow = "_loaded/skills/archergirl/archergirl_piercingArrow.png";
		public static string archergirl_suppressionVolley = "_loaded/skills/archergirl/archergirl_suppressionVolley.png";
		/// <summary>
		/// basilisk has four skill icons, like many of the heroes that have full ten-entry portrait
		/// groups. The skill count does not follow from the portrait shape: bee has only five
		/// portraits and two skills.
		/// </summary>
		public static string basilisk_fireBreath = "_loaded/skills/basilisk/basilisk_fireBreath.png";
		public static string basilisk_impenetrableShield = "_loaded/skills/basilisk/basilisk_impenetrableShield.png";
		public static string basilisk_petrifyingGlare = "_loaded/skills/basilisk/basilisk_petrifyingGlare.png";
		public static string basilisk_rend = "_loaded/skills/basilisk/basilisk_rend.png";
		/// <summary>
		/// bee has two skill icons and is listed before beetle here, though beetle came first in
		/// the portrait list, so the two lists differ in their order.
		/// </summary>
		public static string bee_needleRush = "_loaded/skills/bee/bee_needleRush.png";
		public static string bee_stingerJab = "_loaded/skills/bee/bee_stingerJab.png";
		public static string beetle_acidSpit = "_loaded/skills/beetle/beetle_acidSpit.png";
		public static string beetle_corrosiveBarrage = "_loaded/skills/beetle/beetle_corrosiveBarrage.png";
		public static string blademaster_danceOfDeath = "_loaded/skills/blademaster/blademaster_danceOfDeath.png";
		public static string blademaster_dervishSpin = "_loaded/skills/blademaster/blademaster_dervishSpin.png";
		public static string blademaster_flurry = "_loaded/skills/blademaster/blademaster_flurry.png";
		public static string blademaster_razorDash = "_loaded/skills/blademaster/blademaster_razorDash.png";
		/// <summary>
		/// boonsister has six skill icons, more than the four of most neighbouring heroes.
		/// </summary>
		public static string boonsister_dampen = "_loaded/skills/boonsister/boonsister_dampen.png";
		public static string boonsister_healingRing = "_loaded/skills/boonsister/boonsister_healingRing.png";
		public static string boonsister_shards = "_loaded/skills/boonsister/boonsister_shards.png";
		public static string boonsister_stream = "_loaded/skills/boonsister/boonsister_stream.png";
		public static string boonsister_torrentialStrike = "_loaded/skills/boonsister/boonsister_torrentialStrike.png";
		public static string boonsister_waterWhip = "_loaded/skills/boonsister/boonsister_waterWhip.png";
		/// <summary>
		/// The bossbulldemon subfolder holds seven images: five prefixed bossbulldemon_ and two
		/// whose names start differently. A prefix filter on bossbulldemon_ returns five of the
		/// seven files in this folder.
		/// </summary>
		public static string bossbulldemon_axe = "_loaded/skills/bossbulldemon/bossbulldemon_axe.png";
		public static string bossbulldemon_fan = "_loaded/skills/bossbulldemon/bossbulldemon_fan.png";
		public static string bossbulldemon_fury = "_loaded/skills/bossbulldemon/bossbulldemon_fury.png";
		public static string bossbulldemon_mince = "_loaded/skills/bossbulldemon/bossbulldemon_mince.png";
		public static string bossbulldemon_summon = "_loaded/skills/bossbulldemon/bossbulldemon_summon.png";
		/// <summary>
		/// Lives in skills/bossbulldemon even though its name starts with raidbosses. It is a
		/// different file from bossdragon_enrage, bossouter_enrage and bossspider_enrage, each in
		/// its own boss folder.
		/// </summary>
		public static string raidbosses_enrage = "_loaded/skills/bossbulldemon/raidbosses_enrage.png";
		/// <summary>
		/// Also in the bossbulldemon subfolder despite its raidtower prefix. bossdragon_tower and
		/// bossspider_tower are separate files in their own boss subfolders.
		/// </summary>
		public static string raidtower_tower = "_loaded/skills/bossbulldemon/raidtower_tower.png";
		/// <summary>
		/// bossdragon has six skill icons, among them enrage and tower, which also appear under the
		/// names of other bosses but as separate files.
		/// </summary>
		public static string bossdragon_breath = "_loaded/skills/bossdragon/bossdragon_breath.png";
		public static string bossdragon_devour = "_loaded/skills/bossdragon/bossdragon_devour.png";
		public static string bossdragon_enrage = "_loaded/skills/bossdragon/bossdragon_enrage.png";
		public static string bossdragon_roar = "_loaded/skills/bossdragon/bossdragon_roar.png";
		public static string bossdragon_spit = "_loaded/skills/bossdragon/bossdragon_spit.png";
		public static string bossdragon_tower = "_loaded/skills/bossdragon/bossdragon_tower.png";
		/// <summary>
		/// The largest skill group: 41 icons for bossdragoncoop, running from aimedBreath to
		/// unbreakableScales in alphabetical order. Names are camelCase after the underscore.
		/// </summary>
		public static string bossdragoncoop_aimedBreath = "_loaded/skills/bossdragoncoop/bossdragoncoop_aimedBreath.png";
		public static string bossdragoncoop_antiMagicAura = "_loaded/skills/bossdragoncoop/bossdragoncoop_antiMagicAura.png";
		public static string bossdragoncoop_blight = "_loaded/skills/bossdragoncoop/bossdragoncoop_blight.png";
		public static string bossdragoncoop_blightRoar = "_loaded/skills/bossdragoncoop/bossdragoncoop_blightRoar.png";
		public static string bossdragoncoop_bloodFrenzy = "_loaded/skills/bossdragoncoop/bossdragoncoop_bloodFrenzy.png";
		public static string bossdragoncoop_bomb = "_loaded/skills/bossdragoncoop/bossdragoncoop_bomb.png";
		public static string bossdragoncoop_coneBreath = "_loaded/skills/bossdragoncoop/bossdragoncoop_coneBreath.png";
		public static string bossdragoncoop_critImmunity = "_loaded/skills/bossdragoncoop/bossdragoncoop_critImmunity.png";
		public static string bossdragoncoop_curse = "_loaded/skills/bossdragoncoop/bossdragoncoop_curse.png";
		public static string bossdragoncoop_darkness = "_loaded/skills/bossdragoncoop/bossdragoncoop_darkness.png";
		public static string bossdragoncoop_decayingFlesh = "_loaded/skills/bossdragoncoop/bossdragoncoop_decayingFlesh.png";
		public static string bossdragoncoop_devour = "_loaded/skills/bossdragoncoop/bossdragoncoop_devour.png";
		public static string bossdragoncoop_elementalChain = "_loaded/skills/bossdragoncoop/bossdragoncoop_elementalChain.png";
		public static string bossdragoncoop_elementalDevil = "_loaded/skills/bossdragoncoop/bossdragoncoop_elementalDevil.png";
		public static string bossdragoncoop_elementalOverdrive = "_loaded/skills/bossdragoncoop/bossdragoncoop_elementalOverdrive.png";
		public static string bossdragoncoop_elementalSwitch = "_loaded/skills/bossdragoncoop/bossdragoncoop_elementalSwitch.png";
		public static string bossdragoncoop_enrage = "_loaded/skills/bossdragoncoop/bossdragoncoop_enrage.png";
		public static string bossdragoncoop_enrageTimer = "_loaded/skills/bossdragoncoop/bossdragoncoop_enrageTimer.png";
		public static string bossdragoncoop_exhaustion = "_loaded/skills/bossdragoncoop/bossdragoncoop_exhaustion.png";
		public static string bossdragoncoop_feast = "_loaded/skills/bossdragoncoop/bossdragoncoop_feast.png";
		public static string bossdragoncoop_flowerBreath = "_loaded/skills/bossdragoncoop/bossdragoncoop_flowerBreath.png";
		public static string bossdragoncoop_flowerSpit = "_loaded/skills/bossdragoncoop/bossdragoncoop_flowerSpit.png";
		public static string bossdragoncoop_gust = "_loaded/skills/bossdragoncoop/bossdragoncoop_gust.png";
		public static string bossdragoncoop_highCrit = "_loaded/skills/bossdragoncoop/bossdragoncoop_highCrit.png";
		public static string bossdragoncoop_immortalWrath = "_loaded/skills/bossdragoncoop/bossdragoncoop_immortalWrath.png";
		public static string bossdragoncoop_immunity = "_loaded/skills/bossdragoncoop/bossdragoncoop_immunity.png";
		public static string bossdragoncoop_lifesteal = "_loaded/skills/bossdragoncoop/bossdragoncoop_lifesteal.png";
		public static string bossdragoncoop_lineSpit = "_loaded/skills/bossdragoncoop/bossdragoncoop_lineSpit.png";
		public static string bossdragoncoop_megaFlare = "_loaded/skills/bossdragoncoop/bossdragoncoop_megaFlare.png";
		public static string bossdragoncoop_meteor = "_loaded/skills/bossdragoncoop/bossdragoncoop_meteor.png";
		public static string bossdragoncoop_periodicShield = "_loaded/skills/bossdragoncoop/bossdragoncoop_periodicShield.png";
		public static string bossdragoncoop_poisonCloud = "_loaded/skills/bossdragoncoop/bossdragoncoop_poisonCloud.png";
		public static string bossdragoncoop_rake = "_loaded/skills/bossdragoncoop/bossdragoncoop_rake.png";
		public static string bossdragoncoop_ram = "_loaded/skills/bossdragoncoop/bossdragoncoop_ram.png";
		public static string bossdragoncoop_reflectiveScales = "_loaded/skills/bossdragoncoop/bossdragoncoop_reflectiveScales.png";
		public static string bossdragoncoop_regeneratingShield = "_loaded/skills/bossdragoncoop/bossdragoncoop_regeneratingShield.png";
		public static string bossdragoncoop_sharpenAccuity = "_loaded/skills/bossdragoncoop/bossdragoncoop_sharpenAccuity.png";
		public static string bossdragoncoop_speedster = "_loaded/skills/bossdragoncoop/bossdragoncoop_speedster.png";
		public static string bossdragoncoop_spit = "_loaded/skills/bossdragoncoop/bossdragoncoop_spit.png";
		public static string bossdragoncoop_spreadedBreath = "_loaded/skills/bossdragoncoop/bossdragoncoop_spreadedBreath.png";
		public static string bossdragoncoop_unbreakableScales = "_loaded/skills/bossdragoncoop/bossdragoncoop_unbreakableScales.png";
		/// <summary>
		/// The crystal subfolder holds 14 icons with single-word lowercase names after the
		/// underscore, unlike the camelCase names of its parent boss.
		/// </summary>
		public static string bossdragoncoopcrystal_blast = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_blast.png";
		public static string bossdragoncoopcrystal_burst = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_burst.png";
		public static string bossdragoncoopcrystal_cleansing = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_cleansing.png";
		public static string bossdragoncoopcrystal_decay = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_decay.png";
		public static string bossdragoncoopcrystal_defensive = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_defensive.png";
		public static string bossdragoncoopcrystal_disorienting = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_disorienting.png";
		public static string bossdragoncoopcrystal_flower = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_flower.png";
		public static string bossdragoncoopcrystal_offensive = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_offensive.png";
		public static string bossdragoncoopcrystal_prison = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_prison.png";
		public static string bossdragoncoopcrystal_puddle = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_puddle.png";
		public static string bossdragoncoopcrystal_purging = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_purging.png";
		public static string bossdragoncoopcrystal_restoration = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_restoration.png";
		public static string bossdragoncoopcrystal_vengeful = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_vengeful.png";
		public static string bossdragoncoopcrystal_weakening = "_loaded/skills/bossdragoncoopcrystal/bossdragoncoopcrystal_weakening.png";
		/// <summary>
		/// bossouter has 13 skill icons. Its motionBomb entry is a separate file from the
		/// debuff_motion_bomb_legendary buff image and the motion_bomb_legendary text icon.
		/// </summary>
		public static string bossouter_annihilation = "_loaded/skills/bossouter/bossouter_annihilation.png";
		public static string bossouter_blackHole = "_loaded/skills/bossouter/bossouter_blackHole.png";
		public static string bossouter_cosmicRay = "_loaded/skills/bossouter/bossouter_cosmicRay.png";
		public static string bossouter_enrage = "_loaded/skills/bossouter/bossouter_enrage.png";
		public static string bossouter_gatlingShards = "_loaded/skills/bossouter/bossouter_gatlingShards.png";
		public static string bossouter_meteor = "_loaded/skills/bossouter/bossouter_meteor.png";
		public static string bossouter_motionBomb = "_loaded/skills/bossouter/bossouter_motionBomb.png";
		public static string bossouter_nebulaStars = "_loaded/skills/bossouter/bossouter_nebulaStars.png";
		public static string bossouter_purge = "_loaded/skills/bossouter/bossouter_purge.png";
		public static string bossouter_regenerate = "_loaded/skills/bossouter/bossouter_regenerate.png";
		public static string bossouter_shield = "_loaded/skills/bossouter/bossouter_shield.png";
		public static string bossouter_tentacleRoar = "_loaded/skills/bossouter/bossouter_tentacleRoar.png";
		public static string bossouter_timeReversal = "_loaded/skills/bossouter/bossouter_timeReversal.png";
		/// <summary>
		/// bossspider has nine skill icons. laser and laserFrenzy share a prefix, as do bigLaser
		/// and laser in spirit, so a substring search for laser matches three fields.
		/// </summary>
		public static string bossspider_bigLaser = "_loaded/skills/bossspider/bossspider_bigLaser.png";
		public static string bossspider_enrage = "_loaded/skills/bossspider/bossspider_enrage.png";
		public static string bossspider_glare = "_loaded/skills/bossspider/bossspider_glare.png";
		public static string bossspider_laser = "_loaded/skills/bossspider/bossspider_laser.png";
		public static string bossspider_laserFrenzy = "_loaded/skills/bossspider/bossspider_laserFrenzy.png";
		public static string bossspider_shield = "_loaded/skills/bossspider/bossspider_shield.png";
		public static string bossspider_spit = "_loaded/skills/bossspider/bossspider_spit.png";
		public static string bossspider_tower = "_loaded/skills/bossspider/bossspider_tower.png";
		public static string bossspider_web = "_loaded/skills/bossspider/bossspider_web.png";
		/// <summary>
		/// bountyhunter has six skill icons.
		/// </summary>
		public static string bountyhunter_discharge = "_loaded/skills/bountyhunter/bountyhunter_discharge.png";
		public static string bountyhunter_energyBolt = "_loaded/skills/bountyhunter/bountyhunter_energyBolt.png";
		public static string bountyhunter_epicLeap = "_loaded/skills/bountyhunter/bountyhunter_epicLeap.png";
		public static string bountyhunter_hackSlash = "_loaded/skills/bountyhunter/bountyhunter_hackSlash.png";
		public static string bountyhunter_lootPinata = "_loaded/skills/bountyhunter/bountyhunter_lootPinata.png";
		public static string bountyhunter_vortex = "_loaded/skills/bountyhunter/bountyhunter_vortex.png";
		public static string candygirl_bubblegumBlast = "_loaded/skills/candygirl/candygirl_bubblegumBlast.png";
		public static string candygirl_candyCannon = "_loaded/skills/candygirl/candygirl_candyCannon.png";
		public static string candygirl_makeItRain = "_loaded/skills/candygirl/candygirl_makeItRain.png";
		public static string candygirl_sugarRush = "_loaded/skills/candygirl/candygirl_sugarRush.png";
		/// <summary>
		/// chinesespearman has six skill icons.
		/// </summary>
		public static string chinesespearman_airSlash = "_loaded/skills/chinesespearman/chinesespearman_airSlash.png";
		public static string chinesespearman_lethalThrust = "_loaded/skills/chinesespearman/chinesespearman_lethalThrust.png";
		public static string chinesespearman_martialDance = "_loaded/skills/chinesespearman/chinesespearman_martialDance.png";
		public static string chinesespearman_ramblingStrike = "_loaded/skills/chinesespearman/chinesespearman_ramblingStrike.png";
		public static string chinesespearman_risingSmash = "_loaded/skills/chinesespearman/chinesespearman_risingSmash.png";
		public static string chinesespearman_spinningSpear = "_loaded/skills/chinesespearman/chinesespearman_spinningSpear.png";
		/// <summary>
		/// coop_revive has its own subfolder with the same name. Its only file shares the
		/// subfolder's name, so the path repeats coop_revive twice.
		/// </summary>
		public static string coop_revive = "_loaded/skills/coop_revive/coop_revive.png";
		/// <summary>
		/// cowboy has eight reload icons, one per word from Earth to Wind in alphabetical order,
		/// followed by revolver, nine entries in all.
		/// </summary>
		public static string cowboy_reloadEarth = "_loaded/skills/cowboy/cowboy_reloadEarth.png";
		public static string cowboy_reloadFire = "_loaded/skills/cowboy/cowboy_reloadFire.png";
		public static string cowboy_reloadIce = "_loaded/skills/cowboy/cowboy_reloadIce.png";
		public static string cowboy_reloadLightning = "_loaded/skills/cowboy/cowboy_reloadLightning.png";
		public static string cowboy_reloadPoison = "_loaded/skills/cowboy/cowboy_reloadPoison.png";
		public static string cowboy_reloadPrismatic = "_loaded/skills/cowboy/cowboy_reloadPrismatic.png";
		public static string cowboy_reloadSpirit = "_loaded/skills/cowboy/cowboy_reloadSpirit.png";
		public static string cowboy_reloadWind = "_loaded/skills/cowboy/cowboy_reloadWind.png";
		public static string cowboy_revolver = "_loaded/skills/cowboy/cowboy_revolver.png";
		/// <summary>
		/// Four critter skill icons. The portrait list has six critter entries, including two max
		/// forms that have no skill icon here.
		/// </summary>
		public static string critter_evolution = "_loaded/skills/critter/critter_evolution.png";
		public static string critter_skillUp = "_loaded/skills/critter/critter_skillUp.png";
		public static string critter_xpBasic = "_loaded/skills/critter/critter_xpBasic.png";
		public static string critter_xpImproved = "_loaded/skills/critter/critter_xpImproved.png";
		public static string crowhag_darkPact = "_loaded/skills/crowhag/crowhag_darkPact.png";
		public static string crowhag_hex = "_loaded/skills/crowhag/crowhag_hex.png";
		public static string crowhag_vileBrew = "_loaded/skills/crowhag/crowhag_vileBrew.png";
		public static string crowhag_wingsOfTerror = "_loaded/skills/crowhag/crowhag_wingsOfTerror.png";
		public static string crystalpriest_crystalShard = "_loaded/skills/crystalpriest/crystalpriest_crystalShard.png";
		public static string crystalpriest_purify = "_loaded/skills/crystalpriest/crystalpriest_purify.png";
		public static string crystalpriest_waveOfHarmony = "_loaded/skills/crystalpriest/crystalpriest_waveOfHarmony.png";
		/// <summary>
		/// No portrait field uses the crystalswordsman prefix; its three skill icons are the only
		/// entries for that name in this class.
		/// </summary>
		public static string crystalswordsman_barrier = "_loaded/skills/crystalswordsman/crystalswordsman_barrier.png";
		public static string crystalswordsman_powerStrike = "_loaded/skills/crystalswordsman/crystalswordsman_powerStrike.png";
		public static string crystalswordsman_sourcing = "_loaded/skills/crystalswordsman/crystalswordsman_sourcing.png";
		/// <summary>
		/// The default subfolder holds 30 icons: six kinds (autoattack, blank, skill1 to skill4)
		/// times five elements. No neutral form exists, so a neutral unit has no default icon among
		/// these fields.
		/// </summary>
		public static string autoattack_dark = "_loaded/skills/default/autoattack_dark.png";
		public static string autoattack_fire = "_loaded/skills/default/autoattack_fire.png";
		public static string autoattack_light = "_loaded/skills/default/autoattack_light.png";
		public static string autoattack_nature = "_loaded/skills/default/autoattack_nature.png";
		public static string autoattack_water = "_loaded/skills/default/autoattack_water.png";
		/// <summary>
		/// Five blank icons, one per element, listed right after the five autoattack icons.
		/// </summary>
		public static string blank_dark = "_loaded/skills/default/blank_dark.png";
		public static string blank_fire = "_loaded/skills/default/blank_fire.png";
		public static string blank_light = "_loaded/skills/default/blank_light.png";
		public static string blank_nature = "_loaded/skills/default/blank_nature.png";
		public static string blank_water = "_loaded/skills/default/blank_water.png";
		/// <summary>
		/// The skill1 to skill4 icons follow, each with five elements. The kind comes first in the
		/// name and the element second, for example skill3_water.
		/// </summary>
		public static string skill1_dark = "_loaded/skills/default/skill1_dark.png";
		public static string skill1_fire = "_loaded/skills/default/skill1_fire.png";
		public static string skill1_light = "_loaded/skills/default/skill1_light.png";
		public static string skill1_nature = "_loaded/skills/default/skill1_nature.png";
		public static string skill1_water = "_loaded/skills/default/skill1_water.png";
		public static string skill2_dark = "_loaded/skills/default/skill2_dark.png";
		public static string skill2_fire = "_loaded/skills/default/skill2_fire.png";
		public static string skill2_light = "_loaded/skills/default/skill2_light.png";
		public static string skill2_nature = "_loaded/skills/default/skill2_nature.png";
		public static string skill2_water = "_loaded/skills/default/skill2_water.png";
		public static string skill3_dark = "_loaded/skills/default/skill3_dark.png";
		public static string skill3_fire = "_loaded/skills/default/skill3_fire.png";
		public static string skill3_light = "_loaded/skills/default/skill3_light.png";
		public static string skill3_nature = "_loaded/skills/default/skill3_nature.png";
		public static string skill3_water = "_loaded/skills/default/skill3_water.png";
		public static string skill4_dark = "_loaded/skills/default/skill4_dark.png";
		public static string skill4_fire = "_loaded/skills/default/skill4_fire.png";
		public static string skill4_light = "_loaded/skills/default/skill4_light.png";
		public static string skill4_nature = "_loaded/skills/default/skill4_nature.png";
		public static string skill4_water = "_loaded/skills/default/skill4_water.png";
		/// <summary>
		/// demonhunter has nine skill icons.
		/// </summary>
		public static string demonhunter_banishingTalisman = "_loaded/skills/demonhunter/demonhunter_banishingTalisman.png";
		public static string demonhunter_crossbow = "_loaded/skills/demonhunter/demonhunter_crossbow.png";
		public static string demonhunter_cure = "_loaded/skills/demonhunter/demonhunter_cure.png";
		public static string demonhunter_demonTrap = "_loaded/skills/demonhunter/demonhunter_demonTrap.png";
		public static string demonhunter_holyWater = "_loaded/skills/demonhunter/demonhunter_holyWater.png";
		public static string demonhunter_preciseShot = "_loaded/skills/demonhunter/demonhunter_preciseShot.png";
		public static string demonhunter_rapidShot = "_loaded/skills/demonhunter/demonhunter_rapidShot.png";
		public static string demonhunter_sigil = "_loaded/skills/demonhunter/demonhunter_sigil.png";
		public static string demonhunter_vault = "_loaded/skills/demonhunter/demonhunter_vault.png";
		/// <summary>
		/// dinorider has four skill icons.
		/// </summary>
		public static string dinorider_blowgun = "_loaded/skills/dinorider/dinorider_blowgun.png";
		public static string dinorider_fearfulRoar = "_loaded/skills/dinorider/dinorider_fearfulRoar.png";
		public static string dinorider_headbutt = "_loaded/skills/dinorider/dinorider_headbutt.png";
		public static string dinorider_paralysisDart = "_loaded/skills/dinorider/dinorider_paralysisDart.png";
		/// <summary>
		/// No portrait field uses the djinn prefix; these five icons are the only djinn entries in
		/// this class.
		/// </summary>
		public static string djinn_backstab = "_loaded/skills/djinn/djinn_backstab.png";
		public static string djinn_dementedDash = "_loaded/skills/djinn/djinn_dementedDash.png";
		public static string djinn_madRush = "_loaded/skills/djinn/djinn_madRush.png";
		public static string djinn_voidHex = "_loaded/skills/djinn/djinn_voidHex.png";
		public static string djinn_wickedClaw = "_loaded/skills/djinn/djinn_wickedClaw.png";
		public static string dragonguard_bludgeon = "_loaded/skills/dragonguard/dragonguard_bludgeon.png";
		public static string dragonguard_guardianLeap = "_loaded/skills/dragonguard/dragonguard_guardianLeap.png";
		public static string dragonguard_megatonStomp = "_loaded/skills/dragonguard/dragonguard_megatonStomp.png";
		public static string dragonguard_mightySwing = "_loaded/skills/dragonguard/dragonguard_mightySwing.png";
		/// <summary>
		/// dryad has four skill icons.
		/// </summary>
		public static string dryad_ensnaringRoots = "_loaded/skills/dryad/dryad_ensnaringRoots.png";
		public static string dryad_healingBloom = "_loaded/skills/dryad/dryad_healingBloom.png";
		public static string dryad_wallOfThorns = "_loaded/skills/dryad/dryad_wallOfThorns.png";
		public static string dryad_willOWisp = "_loaded/skills/dryad/dryad_willOWisp.png";
		public static string elemental_elementalBolt = "_loaded/skills/elemental/elemental_elementalBolt.png";
		public static string elemental_primalEnergy = "_loaded/skills/elemental/elemental_primalEnergy.png";
		public static string elemental_surge = "_loaded/skills/elemental/elemental_surge.png";
		/// <summary>
		/// engineer has seven skill icons, among them bombling and bomblingWalk as two separate
		/// files.
		/// </summary>
		public static string engineer_bombling = "_loaded/skills/engineer/engineer_bombling.png";
		public static string engineer_bomblingWalk = "_loaded/skills/engineer/engineer_bomblingWalk.png";
		public static string engineer_boomshot = "_loaded/skills/engineer/engineer_boomshot.png";
		public static string engineer_chainReaction = "_loaded/skills/engineer/engineer_chainReaction.png";
		public static string engineer_clusterBomb = "_loaded/skills/engineer/engineer_clusterBomb.png";
		public static string engineer_concussionGrenade = "_loaded/skills/engineer/engineer_concussionGrenade.png";
		public static string engineer_transphasicBomb = "_loaded/skills/engineer/engineer_transphasicBomb.png";
		public static string faerie_arcaneNova = "_loaded/skills/faerie/faerie_arcaneNova.png";
		public static string faerie_pixieDust = "_loaded/skills/faerie/faerie_pixieDust.png";
		public static string faerie_sparkleSpray = "_loaded/skills/faerie/faerie_sparkleSpray.png";
		public static string faerie_trickyWinks = "_loaded/skills/faerie/faerie_trickyWinks.png";
		public static string flyingdemon_furiousDash = "_loaded/skills/flyingdemon/flyingdemon_furiousDash.png";
		public static string flyingdemon_impale = "_loaded/skills/flyingdemon/flyingdemon_impale.png";
		public static string flyingdemon_leechStrike = "_loaded/skills/flyingdemon/flyingdemon_leechStrike.png";
		/// <summary>
		/// footman has four skill icons.
		/// </summary>
		public static string footman_bellowingStrike = "_loaded/skills/footman/footman_bellowingStrike.png";
		public static string footman_defensiveFormation = "_loaded/skills/footman/footman_defensiveFormation.png";
		public static string footman_protectiveAura = "_loaded/skills/footman/footman_protectiveAura.png";
		public static string footman_shieldBash = "_loaded/skills/footman/footman_shieldBash.png";
		/// <summary>
		/// foxninja has seven skill icons. Its gust is a different file from bossdragoncoop_gust.
		/// </summary>
		public static string foxninja_cutthroat = "_loaded/skills/foxninja/foxninja_cutthroat.png";
		public static string foxninja_fanToss = "_loaded/skills/foxninja/foxninja_fanToss.png";
		public static string foxninja_gust = "_loaded/skills/foxninja/foxninja_gust.png";
		public static string foxninja_heartRipper = "_loaded/skills/foxninja/foxninja_heartRipper.png";
		public static string foxninja_squall = "_loaded/skills/foxninja/foxninja_squall.png";
		public static string foxninja_tortureBlades = "_loaded/skills/foxninja/foxninja_tortureBlades.png";
		public static string foxninja_typhoon = "_loaded/skills/foxninja/foxninja_typhoon.png";
		public static string futurepopstar_beatDown = "_loaded/skills/futurepopstar/futurepopstar_beatDown.png";
		public static string futurepopstar_harmony = "_loaded/skills/futurepopstar/futurepopstar_harmony.png";
		public static string futurepopstar_inspiringLyrics = "_loaded/skills/futurepopstar/futurepopstar_inspiringLyrics.png";
		public static string futurepopstar_sonar = "_loaded/skills/futurepopstar/futurepopstar_sonar.png";
		public static string futurepopstar_sonicPulse = "_loaded/skills/futurepopstar/futurepopstar_sonicPulse.png";
		public static string futurepopstar_tune = "_loaded/skills/futurepopstar/futurepopstar_tune.png";
		/// <summary>
		/// golem has four skill icons.
		/// </summary>
		public static string golem_earthquake = "_loaded/skills/golem/golem_earthquake.png";
		public static string golem_inhale = "_loaded/skills/golem/golem_inhale.png";
		public static string golem_insideOut = "_loaded/skills/golem/golem_insideOut.png";
		public static string golem_rockFist = "_loaded/skills/golem/golem_rockFist.png";
		public static string greaterdemon_ballAndChain = "_loaded/skills/greaterdemon/greaterdemon_ballAndChain.png";
		public static string greaterdemon_crush = "_loaded/skills/greaterdemon/greaterdemon_crush.png";
		public static string greaterdemon_devourMagic = "_loaded/skills/greaterdemon/greaterdemon_devourMagic.png";
		public static string greaterdemon_dredge = "_loaded/skills/greaterdemon/greaterdemon_dredge.png";
		public static string grublinshaman_dazzle = "_loaded/skills/grublinshaman/grublinshaman_dazzle.png";
		public static string grublinshaman_jinx = "_loaded/skills/grublinshaman/grublinshaman_jinx.png";
		public static string grublinshaman_wildBoon = "_loaded/skills/grublinshaman/grublinshaman_wildBoon.png";
		public static string grublinslinger_encourage = "_loaded/skills/grublinslinger/grublinslinger_encourage.png";
		public static string grublinslinger_keenShot = "_loaded/skills/grublinslinger/grublinslinger_keenShot.png";
		public static string grublinslinger_slingShot = "_loaded/skills/grublinslinger/grublinslinger_slingShot.png";
		/// <summary>
		/// No portrait field uses the guildwarguardian prefix. Six skill icons, with massCleanse,
		/// massPurge and massStun sharing the mass prefix.
		/// </summary>
		public static string guildwarguardian_acidPool = "_loaded/skills/guildwarguardian/guildwarguardian_acidPool.png";
		public static string guildwarguardian_gravityPull = "_loaded/skills/guildwarguardian/guildwarguardian_gravityPull.png";
		public static string guildwarguardian_massCleanse = "_loaded/skills/guildwarguardian/guildwarguardian_massCleanse.png";
		public static string guildwarguardian_massPurge = "_loaded/skills/guildwarguardian/guildwarguardian_massPurge.png";
		public static string guildwarguardian_massStun = "_loaded/skills/guildwarguardian/guildwarguardian_massStun.png";
		public static string guildwarguardian_waveOfDoom = "_loaded/skills/guildwarguardian/guildwarguardian_waveOfDoom.png";
		public static string harpy_bitingFeather = "_loaded/skills/harpy/harpy_bitingFeather.png";
		public static string harpy_mend = "_loaded/skills/harpy/harpy_mend.png";
		public static string harpy_razorQuill = "_loaded/skills/harpy/harpy_razorQuill.png";
		public static string harpy_shriek = "_loaded/skills/harpy/harpy_shriek.png";
		public static string imp_devilishRam = "_loaded/skills/imp/imp_devilishRam.png";
		public static string imp_hoppingFlame = "_loaded/skills/imp/imp_hoppingFlame.png";
		public static string imp_mischievousFlame = "_loaded/skills/imp/imp_mischievousFlame.png";
		/// <summary>
		/// invoker has five skill icons.
		/// </summary>
		public static string invoker_astralBolt = "_loaded/skills/invoker/invoker_astralBolt.png";
		public static string invoker_cosmicCollapse = "_loaded/skills/invoker/invoker_cosmicCollapse.png";
		public static string invoker_fallingStar = "_loaded/skills/invoker/invoker_fallingStar.png";
		public static string invoker_galacticRay = "_loaded/skills/invoker/invoker_galacticRay.png";
		public static string invoker_meteorShower = "_loaded/skills/invoker/invoker_meteorShower.png";
		/// <summary>
		/// kyokusanagi has six skill icons.
		/// </summary>
		public static string kyokusanagi_explosiveGrab = "_loaded/skills/kyokusanagi/kyokusanagi_explosiveGrab.png";
		public static string kyokusanagi_fireCombo = "_loaded/skills/kyokusanagi/kyokusanagi_fireCombo.png";
		public static string kyokusanagi_fireSpin = "_loaded/skills/kyokusanagi/kyokusanagi_fireSpin.png";
		public static string kyokusanagi_flameWave = "_loaded/skills/kyokusanagi/kyokusanagi_flameWave.png";
		public static string kyokusanagi_kusanagisLegacy = "_loaded/skills/kyokusanagi/kyokusanagi_kusanagisLegacy.png";
		public static string kyokusanagi_megaPunch = "_loaded/skills/kyokusanagi/kyokusanagi_megaPunch.png";
		/// <summary>
		/// The leader subfolder holds six condition icons, any plus the five elements, and one
		/// trait icon. any stands beside the elements in alphabetical order.
		/// </summary>
		public static string leader_condition_any = "_loaded/skills/leader/leader_condition_any.png";
		public static string leader_condition_dark = "_loaded/skills/leader/leader_condition_dark.png";
		public static string leader_condition_fire = "_loaded/skills/leader/leader_condition_fire.png";
		public static string leader_condition_light = "_loaded/skills/leader/leader_condition_light.png";
		public static string leader_condition_nature = "_loaded/skills/leader/leader_condition_nature.png";
		public static string leader_condition_water = "_loaded/skills/leader/leader_condition_water.png";
		/// <summary>
		/// The only trait icon listed. It shares the leader_ prefix with the condition icons above,
		/// so a leader_ filter returns seven fields.
		/// </summary>
		public static string leader_trait_attack = "_loaded/skills/leader/leader_trait_attack.png";
		/// <summary>
		/// magicalgirl has six skill icons.
		/// </summary>
		public static string magicalgirl_forceOfWill = "_loaded/skills/magicalgirl/magicalgirl_forceOfWill.png";
		public static string magicalgirl_healingCircle = "_loaded/skills/magicalgirl/magicalgirl_healingCircle.png";
		public static string magicalgirl_inspire = "_loaded/skills/magicalgirl/magicalgirl_inspire.png";
		public static string magicalgirl_queenOfHearts = "_loaded/skills/magicalgirl/magicalgirl_queenOfHearts.png";
		public static string magicalgirl_rayOfJustice = "_loaded/skills/magicalgirl/magicalgirl_rayOfJustice.png";
		public static string magicalgirl_ribbon = "_loaded/skills/magicalgirl/magicalgirl_ribbon.png";
		/// <summary>
		/// maishiranui has seven skill icons.
		/// </summary>
		public static string maishiranui_backflipKick = "_loaded/skills/maishiranui/maishiranui_backflipKick.png";
		public static string maishiranui_fanThrow = "_loaded/skills/maishiranui/maishiranui_fanThrow.png";
		public static string maishiranui_fireDash = "_loaded/skills/maishiranui/maishiranui_fireDash.png";
		public static string maishiranui_fireTornado = "_loaded/skills/maishiranui/maishiranui_fireTornado.png";
		public static string maishiranui_flame = "_loaded/skills/maishiranui/maishiranui_flame.png";
		public static string maishiranui_koppoken = "_loaded/skills/maishiranui/maishiranui_koppoken.png";
		public static string maishiranui_rollDash = "_loaded/skills/maishiranui/maishiranui_rollDash.png";
		public static string mercenary_finalBlow = "_loaded/skills/mercenary/mercenary_finalBlow.png";
		public static string mercenary_hamstring = "_loaded/skills/mercenary/mercenary_hamstring.png";
		public static string mercenary_slash = "_loaded/skills/mercenary/mercenary_slash.png";
		public static string mercenary_uppercutRush = "_loaded/skills/mercenary/mercenary_uppercutRush.png";
		public static string monkeyking_flip = "_loaded/skills/monkeyking/monkeyking_flip.png";
		public static string monkeyking_monkeyTricks = "_loaded/skills/monkeyking/monkeyking_monkeyTricks.png";
		public static string monkeyking_nimbusSomersault = "_loaded/skills/monkeyking/monkeyking_nimbusSomersault.png";
		public static string monkeyking_teamPlay = "_loaded/skills/monkeyking/monkeyking_teamPlay.png";
		public static string mushroom_headbutt = "_loaded/skills/mushroom/mushroom_headbutt.png";
		public static string mushroom_sporeCloud = "_loaded/skills/mushroom/mushroom_sporeCloud.png";
		public static string naga_changingTides = "_loaded/skills/naga/naga_changingTides.png";
		public static string naga_ebbAndFlow = "_loaded/skills/naga/naga_ebbAndFlow.png";
		public static string naga_inkJet = "_loaded/skills/naga/naga_inkJet.png";
		public static string naga_rejuvenatingStream = "_loaded/skills/naga/naga_rejuvenatingStream.png";
		public static string ninjafrog_brushStroke = "_loaded/skills/ninjafrog/ninjafrog_brushStroke.png";
		public static string ninjafrog_demonStrike = "_loaded/skills/ninjafrog/ninjafrog_demonStrike.png";
		public static string ninjafrog_inkSlash = "_loaded/skills/ninjafrog/ninjafrog_inkSlash.png";
		public static string ninjafrog_tongueSlap = "_loaded/skills/ninjafrog/ninjafrog_tongueSlap.png";
		/// <summary>
		/// Four outer groups follow: outerblademaster with 8, outercritter with 3, outernaga with
		/// 10 and outerskandgrunt with 5. None of the four prefixes appears among the portrait
		/// fields.
		/// </summary>
		public static string outerblademaster_bladeWaves = "_loaded/skills/outerblademaster/outerblademaster_bladeWaves.png";
		public static string outerblademaster_chaoticWhirlwind = "_loaded/skills/outerblademaster/outerblademaster_chaoticWhirlwind.png";
		public static string outerblademaster_cloneOnslaught = "_loaded/skills/outerblademaster/outerblademaster_cloneOnslaught.png";
		public static string outerblademaster_cosmicPower = "_loaded/skills/outerblademaster/outerblademaster_cosmicPower.png";
		public static string outerblademaster_displacement = "_loaded/skills/outerblademaster/outerblademaster_displacement.png";
		public static string outerblademaster_drainingBlades = "_loaded/skills/outerblademaster/outerblademaster_drainingBlades.png";
		public static string outerblademaster_fearmonger = "_loaded/skills/outerblademaster/outerblademaster_fearmonger.png";
		public static string outerblademaster_maelstrom = "_loaded/skills/outerblademaster/outerblademaster_maelstrom.png";
		/// <summary>
		/// outercritter has skillUp, xpBasic and xpImproved but no evolution icon, unlike the plain
		/// critter group, which has all four.
		/// </summary>
		public static string outercritter_skillUp = "_loaded/skills/outercritter/outercritter_skillUp.png";
		public static string outercritter_xpBasic = "_loaded/skills/outercritter/outercritter_xpBasic.png";
		public static string outercritter_xpImproved = "_loaded/skills/outercritter/outercritter_xpImproved.png";
		/// <summary>
		/// outernaga has ten skill icons.
		/// </summary>
		public static string outernaga_artillery = "_loaded/skills/outernaga/outernaga_artillery.png";
		public static string outernaga_chainsOfDoom = "_loaded/skills/outernaga/outernaga_chainsOfDoom.png";
		public static string outernaga_cosmicStorm = "_loaded/skills/outernaga/outernaga_cosmicStorm.png";
		public static string outernaga_cosmoclasm = "_loaded/skills/outernaga/outernaga_cosmoclasm.png";
		public static string outernaga_energyBlast = "_loaded/skills/outernaga/outernaga_energyBlast.png";
		public static string outernaga_energySplit = "_loaded/skills/outernaga/outernaga_energySplit.png";
		public static string outernaga_meteor = "_loaded/skills/outernaga/outernaga_meteor.png";
		public static string outernaga_negativeGate = "_loaded/skills/outernaga/outernaga_negativeGate.png";
		public static string outernaga_shatter = "_loaded/skills/outernaga/outernaga_shatter.png";
		public static string outernaga_voidBeam = "_loaded/skills/outernaga/outernaga_voidBeam.png";
		/// <summary>
		/// outerskandgrunt has five skill icons.
		/// </summary>
		public static string outerskandgrunt_battleCry = "_loaded/skills/outerskandgrunt/outerskandgrunt_battleCry.png";
		public static string outerskandgrunt_dualSavagery = "_loaded/skills/outerskandgrunt/outerskandgrunt_dualSavagery.png";
		public static string outerskandgrunt_protectiveLeap = "_loaded/skills/outerskandgrunt/outerskandgrunt_protectiveLeap.png";
		public static string outerskandgrunt_savageStrikes = "_loaded/skills/outerskandgrunt/outerskandgrunt_savageStrikes.png";
		public static string outerskandgrunt_tagJump = "_loaded/skills/outerskandgrunt/outerskandgrunt_tagJump.png";
		/// <summary>
		/// pirate has eight skill icons.
		/// </summary>
		public static string pirate_allAboard = "_loaded/skills/pirate/pirate_allAboard.png";
		public static string pirate_anchor = "_loaded/skills/pirate/pirate_anchor.png";
		public static string pirate_bounce = "_loaded/skills/pirate/pirate_bounce.png";
		public static string pirate_cutlassSlash = "_loaded/skills/pirate/pirate_cutlassSlash.png";
		public static string pirate_demoralizingShout = "_loaded/skills/pirate/pirate_demoralizingShout.png";
		public static string pirate_devotedCrew = "_loaded/skills/pirate/pirate_devotedCrew.png";
		public static string pirate_flintlockPistol = "_loaded/skills/pirate/pirate_flintlockPistol.png";
		public static string pirate_leadShot = "_loaded/skills/pirate/pirate_leadShot.png";
		/// <summary>
		/// psykomancer has five skill icons.
		/// </summary>
		public static string psykomancer_forcePulse = "_loaded/skills/psykomancer/psykomancer_forcePulse.png";
		public static string psykomancer_forceWall = "_loaded/skills/psykomancer/psykomancer_forceWall.png";
		public static string psykomancer_plasmaBeam = "_loaded/skills/psykomancer/psykomancer_plasmaBeam.png";
		public static string psykomancer_strafe = "_loaded/skills/psykomancer/psykomancer_strafe.png";
		public static string psykomancer_swarm = "_loaded/skills/psykomancer/psykomancer_swarm.png";
		/// <summary>
		/// queenbee has 14 skill icons, the largest hero skill group after the bosses. Capital
		/// letters fall in varying places (beeBop, planBee, theBTeam), so the exact case of each
		/// name has to be copied.
		/// </summary>
		public static string queenbee_beebardment = "_loaded/skills/queenbee/queenbee_beebardment.png";
		public static string queenbee_beeBop = "_loaded/skills/queenbee/queenbee_beeBop.png";
		public static string queenbee_beebylon = "_loaded/skills/queenbee/queenbee_beebylon.png";
		public static string queenbee_beedevil = "_loaded/skills/queenbee/queenbee_beedevil.png";
		public static string queenbee_beegrudge = "_loaded/skills/queenbee/queenbee_beegrudge.png";
		public static string queenbee_beenado = "_loaded/skills/queenbee/queenbee_beenado.png";
		public static string queenbee_beesiege = "_loaded/skills/queenbee/queenbee_beesiege.png";
		public static string queenbee_beestow = "_loaded/skills/queenbee/queenbee_beestow.png";
		public static string queenbee_beeVolley = "_loaded/skills/queenbee/queenbee_beeVolley.png";
		public static string queenbee_beewilder = "_loaded/skills/queenbee/queenbee_beewilder.png";
		public static string queenbee_planBee = "_loaded/skills/queenbee/queenbee_planBee.png";
		public static string queenbee_soBeeIt = "_loaded/skills/queenbee/queenbee_soBeeIt.png";
		public static string queenbee_theBTeam = "_loaded/skills/queenbee/queenbee_theBTeam.png";
		public static string queenbee_thereCanBeeOnlyOne = "_loaded/skills/queenbee/queenbee_thereCanBeeOnlyOne.png";
		/// <summary>
		/// raptor has six skill icons.
		/// </summary>
		public static string raptor_healingBreeze = "_loaded/skills/raptor/raptor_healingBreeze.png";
		public static string raptor_tailwind = "_loaded/skills/raptor/raptor_tailwind.png";
		public static string raptor_thunderbolt = "_loaded/skills/raptor/raptor_thunderbolt.png";
		public static string raptor_tornado = "_loaded/skills/raptor/raptor_tornado.png";
		public static string raptor_windArmor = "_loaded/skills/raptor/raptor_windArmor.png";
		public static string raptor_zap = "_loaded/skills/raptor/raptor_zap.png";
		public static string ratscamp_dirtyTrick = "_loaded/skills/ratscamp/ratscamp_dirtyTrick.png";
		public static string ratscamp_doubleTrouble = "_loaded/skills/ratscamp/ratscamp_doubleTrouble.png";
		public static string ratscamp_exploitWeakness = "_loaded/skills/ratscamp/ratscamp_exploitWeakness.png";
		/// <summary>
		/// rollerderby has five skill icons.
		/// </summary>
		public static string rollerderby_bonk = "_loaded/skills/rollerderby/rollerderby_bonk.png";
		public static string rollerderby_brace = "_loaded/skills/rollerderby/rollerderby_brace.png";
		public static string rollerderby_breakaway = "_loaded/skills/rollerderby/rollerderby_breakaway.png";
		public static string rollerderby_grandSlam = "_loaded/skills/rollerderby/rollerderby_grandSlam.png";
		public static string rollerderby_powerJam = "_loaded/skills/rollerderby/rollerderby_powerJam.png";
		public static string royaltower_checkmate = "_loaded/skills/royaltower/royaltower_checkmate.png";
		public static string royaltower_joust = "_loaded/skills/royaltower/royaltower_joust.png";
		public static string royaltower_lanceHeal = "_loaded/skills/royaltower/royaltower_lanceHeal.png";
		public static string royaltower_retaliation = "_loaded/skills/royaltower/royaltower_retaliation.png";
		/// <summary>
		/// sentinel has four skill icons.
		/// </summary>
		public static string sentinel_buzzsaw = "_loaded/skills/sentinel/sentinel_buzzsaw.png";
		public static string sentinel_electricField = "_loaded/skills/sentinel/sentinel_electricField.png";
		public static string sentinel_hookshot = "_loaded/skills/sentinel/sentinel_hookshot.png";
		public static string sentinel_slaughter = "_loaded/skills/sentinel/sentinel_slaughter.png";
		public static string serpent_empoweringAura = "_loaded/skills/serpent/serpent_empoweringAura.png";
		public static string serpent_energyBall = "_loaded/skills/serpent/serpent_energyBall.png";
		/// <summary>
		/// shark has six skill icons.
		/// </summary>
		public static string shark_brutalStrike = "_loaded/skills/shark/shark_brutalStrike.png";
		public static string shark_cutShank = "_loaded/skills/shark/shark_cutShank.png";
		public static string shark_cuttingEdge = "_loaded/skills/shark/shark_cuttingEdge.png";
		public static string shark_dive = "_loaded/skills/shark/shark_dive.png";
		public static string shark_finalBite = "_loaded/skills/shark/shark_finalBite.png";
		public static string shark_seekBlood = "_loaded/skills/shark/shark_seekBlood.png";
		public static string skandengine_bloodlust = "_loaded/skills/skandengine/skandengine_bloodlust.png";
		public static string skandengine_brutalCharge = "_loaded/skills/skandengine/skandengine_brutalCharge.png";
		public static string skandengine_gorge = "_loaded/skills/skandengine/skandengine_gorge.png";
		public static string skandengine_meatGrinder = "_loaded/skills/skandengine/skandengine_meatGrinder.png";
		/// <summary>
		/// skandflamer has six skill icons.
		/// </summary>
		public static string skandflamer_burningFrenzy = "_loaded/skills/skandflamer/skandflamer_burningFrenzy.png";
		public static string skandflamer_fireTrap = "_loaded/skills/skandflamer/skandflamer_fireTrap.png";
		public static string skandflamer_flamethrower = "_loaded/skills/skandflamer/skandflamer_flamethrower.png";
		public static string skandflamer_gasTank = "_loaded/skills/skandflamer/skandflamer_gasTank.png";
		public static string skandflamer_heatWave = "_loaded/skills/skandflamer/skandflamer_heatWave.png";
		public static string skandflamer_rainingBrimstone = "_loaded/skills/skandflamer/skandflamer_rainingBrimstone.png";
		/// <summary>
		/// skandgrunt has five skill icons.
		/// </summary>
		public static string skandgrunt_relentlessStrike = "_loaded/skills/skandgrunt/skandgrunt_relentlessStrike.png";
		public static string skandgrunt_savageLeap = "_loaded/skills/skandgrunt/skandgrunt_savageLeap.png";
		public static string skandgrunt_unstoppableRage = "_loaded/skills/skandgrunt/skandgrunt_unstoppableRage.png";
		public static string skandgrunt_warCry = "_loaded/skills/skandgrunt/skandgrunt_warCry.png";
		public static string skandgrunt_whirlingAxe = "_loaded/skills/skandgrunt/skandgrunt_whirlingAxe.png";
		public static string slime_mudPuddle = "_loaded/skills/slime/slime_mudPuddle.png";
		public static string slime_mudSlap = "_loaded/skills/slime/slime_mudSlap.png";
		public static string snakelady_aweStruckKiss = "_loaded/skills/snakelady/snakelady_aweStruckKiss.png";
		public static string snakelady_serpentKiss = "_loaded/skills/snakelady/snakelady_serpentKiss.png";
		public static string snakelady_venomBurst = "_loaded/skills/snakelady/snakelady_venomBurst.png";
		public static string snakelady_viperNest = "_loaded/skills/snakelady/snakelady_viperNest.png";
		/// <summary>
		/// sniper has nine skill icons.
		/// </summary>
		public static string sniper_blastingBullet = "_loaded/skills/sniper/sniper_blastingBullet.png";
		public static string sniper_burstRifle = "_loaded/skills/sniper/sniper_burstRifle.png";
		public static string sniper_camping = "_loaded/skills/sniper/sniper_camping.png";
		public static string sniper_invisibilityCloak = "_loaded/skills/sniper/sniper_invisibilityCloak.png";
		public static string sniper_longShot = "_loaded/skills/sniper/sniper_longShot.png";
		public static string sniper_orbitalStrike = "_loaded/skills/sniper/sniper_orbitalStrike.png";
		public static string sniper_scanningDrone = "_loaded/skills/sniper/sniper_scanningDrone.png";
		public static string sniper_snipe = "_loaded/skills/sniper/sniper_snipe.png";
		public static string sniper_tacticalGrenade = "_loaded/skills/sniper/sniper_tacticalGrenade.png";
		public static string speargrublin_bigBadCharge = "_loaded/skills/speargrublin/speargrublin_bigBadCharge.png";
		public static string speargrublin_javelinToss = "_loaded/skills/speargrublin/speargrublin_javelinToss.png";
		public static string speargrublin_pokePoke = "_loaded/skills/speargrublin/speargrublin_pokePoke.png";
		public static string symbiot_kineticPunch = "_loaded/skills/symbiot/symbiot_kineticPunch.png";
		public static string symbiot_psionicBarrier = "_loaded/skills/symbiot/symbiot_psionicBarrier.png";
		public static string symbiot_pummel = "_loaded/skills/symbiot/symbiot_pummel.png";
		public static string symbiot_suppressionPulse = "_loaded/skills/symbiot/symbiot_suppressionPulse.png";
		/// <summary>
		/// technician has six skill icons.
		/// </summary>
		public static string technician_electroshock = "_loaded/skills/technician/technician_electroshock.png";
		public static string technician_flyby = "_loaded/skills/technician/technician_flyby.png";
		public static string technician_laser = "_loaded/skills/technician/technician_laser.png";
		public static string technician_missileStorm = "_loaded/skills/technician/technician_missileStorm.png";
		public static string technician_pulse = "_loaded/skills/technician/technician_pulse.png";
		public static string technician_teslaTeam = "_loaded/skills/technician/technician_teslaTeam.png";
		public static string timekeeper_echoBlade = "_loaded/skills/timekeeper/timekeeper_echoBlade.png";
		public static string timekeeper_rippleBomb = "_loaded/skills/timekeeper/timekeeper_rippleBomb.png";
		public static string timekeeper_temporalFlux = "_loaded/skills/timekeeper/timekeeper_temporalFlux.png";
		public static string timekeeper_temporalVoid = "_loaded/skills/timekeeper/timekeeper_temporalVoid.png";
		public static string treadrobot_bulldoze = "_loaded/skills/treadrobot/treadrobot_bulldoze.png";
		public static string treadrobot_crushingPincer = "_loaded/skills/treadrobot/treadrobot_crushingPincer.png";
		public static string treadrobot_slicingBeam = "_loaded/skills/treadrobot/treadrobot_slicingBeam.png";
		public static string tridentlizard_frenziedJab = "_loaded/skills/tridentlizard/tridentlizard_frenziedJab.png";
		public static string tridentlizard_spearStorm = "_loaded/skills/tridentlizard/tridentlizard_spearStorm.png";
		public static string tridentlizard_sturdyScales = "_loaded/skills/tridentlizard/tridentlizard_sturdyScales.png";
		/// <summary>
		/// vampire has nine skill icons. Several names join two skill names in one word, such as
		/// comboTeleportBatSwarm.
		/// </summary>
		public static string vampire_batAffinity = "_loaded/skills/vampire/vampire_batAffinity.png";
		public static string vampire_batSwarm = "_loaded/skills/vampire/vampire_batSwarm.png";
		public static string vampire_bloodlust = "_loaded/skills/vampire/vampire_bloodlust.png";
		public static string vampire_comboTeleportBatSwarm = "_loaded/skills/vampire/vampire_comboTeleportBatSwarm.png";
		public static string vampire_crimsonThrustBatAffinity = "_loaded/skills/vampire/vampire_crimsonThrustBatAffinity.png";
		public static string vampire_swipesCrimsonStorm = "_loaded/skills/vampire/vampire_swipesCrimsonStorm.png";
		public static string vampire_triAttackVeilOfShadows = "_loaded/skills/vampire/vampire_triAttackVeilOfShadows.png";
		public static string vampire_trueForm = "_loaded/skills/vampire/vampire_trueForm.png";
		/// <summary>
		/// Starts its skill part with a capital V after the underscore, unlike the other vampire
		/// entries. The matching word inside triAttackVeilOfShadows is also capitalised there, but
		/// as the middle of a longer name.
		/// </summary>
		public static string vampire_VeilOfShadows = "_loaded/skills/vampire/vampire_VeilOfShadows.png";
		/// <summary>
		/// whitemage has nine skill icons and closes the skills folder.
		/// </summary>
		public static string whitemage_bless = "_loaded/skills/whitemage/whitemage_bless.png";
		public static string whitemage_giveUsStrength = "_loaded/skills/whitemage/whitemage_giveUsStrength.png";
		public static string whitemage_holyLance = "_loaded/skills/whitemage/whitemage_holyLance.png";
		public static string whitemage_penance = "_loaded/skills/whitemage/whitemage_penance.png";
		public static string whitemage_pureOfHeart = "_loaded/skills/whitemage/whitemage_pureOfHeart.png";
		public static string whitemage_radiantMagic = "_loaded/skills/whitemage/whitemage_radiantMagic.png";
		public static string whitemage_sanctify = "_loaded/skills/whitemage/whitemage_sanctify.png";
		public static string whitemage_sharingLight = "_loaded/skills/whitemage/whitemage_sharingLight.png";
		public static string whitemage_smite = "_loaded/skills/whitemage/whitemage_smite.png";
		/// <summary>
		/// The textIcon folder holds 111 images with short names, mostly lowercase. Many share a
		/// word with a buff, currency or shop image, but each points at its own file under
		/// `_loaded/textIcon/`.
		/// </summary>
		public static string battlerating = "_loaded/textIcon/battlerating.png";
		public static string blight = "_loaded/textIcon/blight.png";
		public static string blight_legendary = "_loaded/textIcon/blight_legendary.png";
		public static string blind = "_loaded/textIcon/blind.png";
		public static string blockbuff = "_loaded/textIcon/blockbuff.png";
		public static string blockbuff_legendary = "_loaded/textIcon/blockbuff_legendary.png";
		public static string champXP = "_loaded/textIcon/champXP.png";
		public static string cooldown = "_loaded/textIcon/cooldown.png";
		/// <summary>
		/// Four currency text icons: guild, hard, pvp and soft. Each is a separate file from the
		/// currency images with similar names.
		/// </summary>
		public static string currency_guild = "_loaded/textIcon/currency_guild.png";
		public static string currency_hard = "_loaded/textIcon/currency_hard.png";
		public static string currency_pvp = "_loaded/textIcon/currency_pvp.png";
		public static string currency_soft = "_loaded/textIcon/currency_soft.png";
		public static string def_shred = "_loaded/textIcon/def_shred.png";
		public static string disorient = "_loaded/textIcon/disorient.png";
		public static string disorient_legendary = "_loaded/textIcon/disorient_legendary.png";
		/// <summary>
		/// Six element icons, including neutral, which the default skill icons lack.
		/// </summary>
		public static string element_dark = "_loaded/textIcon/element_dark.png";
		public static string element_fire = "_loaded/textIcon/element_fire.png";
		public static string element_light = "_loaded/textIcon/element_light.png";
		public static string element_nature = "_loaded/textIcon/element_nature.png";
		public static string element_neutral = "_loaded/textIcon/element_neutral.png";
		public static string element_water = "_loaded/textIcon/element_water.png";
		public static string endure = "_loaded/textIcon/endure.png";
		public static string energy = "_loaded/textIcon/energy.png";
		/// <summary>
		/// energypvp is written as one lowercase word. EnergyPVP, energy_pvp and icon_energy_pvp
		/// are three other fields for PvP energy, each pointing at a different file.
		/// </summary>
		public static string energypvp = "_loaded/textIcon/energypvp.png";
		public static string fear = "_loaded/textIcon/fear.png";
		/// <summary>
		/// There are 21 numbered gear set icons plus gearset_all and gearset_default. The list
		/// follows name order, not number order: gearset1, then gearset10 to gearset19, then
		/// gearset2, gearset20, gearset21, then gearset3 to gearset9. The tenth field in the list
		/// is therefore gearset18, not gearset10.
		/// </summary>
		public static string gearset1 = "_loaded/textIcon/gearset1.png";
		public static string gearset10 = "_loaded/textIcon/gearset10.png";
		public static string gearset11 = "_loaded/textIcon/gearset11.png";
		public static string gearset12 = "_loaded/textIcon/gearset12.png";
		public static string gearset13 = "_loaded/textIcon/gearset13.png";
		public static string gearset14 = "_loaded/textIcon/gearset14.png";
		public static string gearset15 = "_loaded/textIcon/gearset15.png";
		public static string gearset16 = "_loaded/textIcon/gearset16.png";
		public static string gearset17 = "_loaded/textIcon/gearset17.png";
		public static string gearset18 = "_loaded/textIcon/gearset18.png";
		public static string gearset19 = "_loaded/textIcon/gearset19.png";
		public static string gearset2 = "_loaded/textIcon/gearset2.png";
		public static string gearset20 = "_loaded/textIcon/gearset20.png";
		public static string gearset21 = "_loaded/textIcon/gearset21.png";
		public static string gearset3 = "_loaded/textIcon/gearset3.png";
		public static string gearset4 = "_loaded/textIcon/gearset4.png";
		public static string gearset5 = "_loaded/textIcon/gearset5.png";
		public static string gearset6 = "_loaded/textIcon/gearset6.png";
		public static string gearset7 = "_loaded/textIcon/gearset7.png";
		public static string gearset8 = "_loaded/textIcon/gearset8.png";
		public static string gearset9 = "_loaded/textIcon/gearset9.png";
		/// <summary>
		/// gearset_all and gearset_default come after all the numbered entries because the
		/// underscore sorts after the digits here.
		/// </summary>
		public static string gearset_all = "_loaded/textIcon/gearset_all.png";
		public static string gearset_default = "_loaded/textIcon/gearset_default.png";
		public static string greenArrow = "_loaded/textIcon/greenArrow.png";
		public static string guildXP = "_loaded/textIcon/guildXP.png";
		/// <summary>
		/// Three guild war result icons: draw, loss and win.
		/// </summary>
		public static string gw_draw = "_loaded/textIcon/gw_draw.png";
		public static string gw_loss = "_loaded/textIcon/gw_loss.png";
		public static string gw_win = "_loaded/textIcon/gw_win.png";
		public static string haste = "_loaded/textIcon/haste.png";
		public static string help = "_loaded/textIcon/help.png";
		public static string hitshield = "_loaded/textIcon/hitshield.png";
		public static string hitshield_legendary = "_loaded/textIcon/hitshield_legendary.png";
		public static string icon_moba = "_loaded/textIcon/icon_moba.png";
		public static string immobilize = "_loaded/textIcon/immobilize.png";
		public static string immunity = "_loaded/textIcon/immunity.png";
		public static string invulnerability = "_loaded/textIcon/invulnerability.png";
		public static string legendaryrstone = "_loaded/textIcon/legendaryrstone.png";
		/// <summary>
		/// Differs only in case from LegendaryShard in the Gacha folder; the two fields point at
		/// different files.
		/// </summary>
		public static string legendaryshard = "_loaded/textIcon/legendaryshard.png";
		/// <summary>
		/// Five lower_ icons: acc, atk, atk_legendary, atk_spd and def. The raise_ group further
		/// down has four and no legendary form.
		/// </summary>
		public static string lower_acc = "_loaded/textIcon/lower_acc.png";
		public static string lower_atk = "_loaded/textIcon/lower_atk.png";
		public static string lower_atk_legendary = "_loaded/textIcon/lower_atk_legendary.png";
		public static string lower_atk_spd = "_loaded/textIcon/lower_atk_spd.png";
		public static string lower_def = "_loaded/textIcon/lower_def.png";
		public static string mark = "_loaded/textIcon/mark.png";
		public static string mortal = "_loaded/textIcon/mortal.png";
		public static string mortal_legendary = "_loaded/textIcon/mortal_legendary.png";
		/// <summary>
		/// Like the buff folder, the text icons list motion bomb only in its legendary form.
		/// </summary>
		public static string motion_bomb_legendary = "_loaded/textIcon/motion_bomb_legendary.png";
		public static string ongoing = "_loaded/textIcon/ongoing.png";
		/// <summary>
		/// Four outfit token text icons, written in lowercase as single words, unlike the Outfit
		/// currency names.
		/// </summary>
		public static string outfittoken = "_loaded/textIcon/outfittoken.png";
		public static string outfittokenpremium = "_loaded/textIcon/outfittokenpremium.png";
		public static string outfittokenrare1 = "_loaded/textIcon/outfittokenrare1.png";
		public static string outfittokensnk = "_loaded/textIcon/outfittokensnk.png";
		public static string playerXP = "_loaded/textIcon/playerXP.png";
		public static string potion = "_loaded/textIcon/potion.png";
		public static string provoke = "_loaded/textIcon/provoke.png";
		public static string rage = "_loaded/textIcon/rage.png";
		/// <summary>
		/// Four raise_ icons: atk, atk_spd, crit and def. There is no raise_ form for acc, though
		/// lower_acc exists above.
		/// </summary>
		public static string raise_atk = "_loaded/textIcon/raise_atk.png";
		public static string raise_atk_spd = "_loaded/textIcon/raise_atk_spd.png";
		public static string raise_crit = "_loaded/textIcon/raise_crit.png";
		public static string raise_def = "_loaded/textIcon/raise_def.png";
		public static string redArrow = "_loaded/textIcon/redArrow.png";
		public static string reflect = "_loaded/textIcon/reflect.png";
		public static string regen = "_loaded/textIcon/regen.png";
		public static string separator = "_loaded/textIcon/separator.png";
		/// <summary>
		/// Three shield text icons: plain, boss and legendary.
		/// </summary>
		public static string shield = "_loaded/textIcon/shield.png";
		public static string shield_boss = "_loaded/textIcon/shield_boss.png";
		public static string shield_legendary = "_loaded/textIcon/shield_legendary.png";
		public static string shred_defense = "_loaded/textIcon/shred_defense.png";
		public static string silence = "_loaded/textIcon/silence.png";
		public static string silence_legendary = "_loaded/textIcon/silence_legendary.png";
		public static string sleep = "_loaded/textIcon/sleep.png";
		public static string slow = "_loaded/textIcon/slow.png";
		/// <summary>
		/// Written SNK then Energy, the reverse of EnergySNK in the energies folder. The two names
		/// point at different files.
		/// </summary>
		public static string SNKEnergy = "_loaded/textIcon/SNKEnergy.png";
		public static string SNKHard = "_loaded/textIcon/SNKHard.png";
		public static string star = "_loaded/textIcon/star.png";
		public static string strength = "_loaded/textIcon/strength.png";
		public static string stun = "_loaded/textIcon/stun.png";
		public static string tactical = "_loaded/textIcon/tactical.png";
		public static string toughness = "_loaded/textIcon/toughness.png";
		public static string trophy = "_loaded/textIcon/trophy.png";
		/// <summary>
		/// Differs only in case from WarToken in the Guildwar folder; both compile and point at
		/// different files.
		/// </summary>
		public static string wartoken = "_loaded/textIcon/wartoken.png";
		public static string wartrophy = "_loaded/textIcon/wartrophy.png";
		public static string weakness = "_loaded/textIcon/weakness.png";
		public static string withering = "_loaded/textIcon/withering.png";
		public static string withering_legendary = "_loaded/textIcon/withering_legendary.png";
		/// <summary>
		/// Differs only in case from WritOfWar in the Guildwar folder; both compile and point at
		/// different files.
		/// </summary>
		public static string writofwar = "_loaded/textIcon/writofwar.png";
	}
}
