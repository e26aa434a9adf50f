/*
 * Public field bag of user preferences. SettingBridge.GetSetting fills it from
 * GamePreferencesComponent and Save writes it back, so menus edit the fields directly.
 */
namespace UserInterface.Bridges.Setting.VO
{
	public class SettingVO : VariableObject
	{
		public float MusicVolume;
		public float SFXVolume;
		public float VoiceVolume;

		public LanguageType LanguageType;
		public bool IsPlayerCombatTextOn;
		public bool IsAllyCombatTextOn;
		public bool IsEnemyCombatTextOn;
		public bool IsPlayerBuffIconOn;
		public bool IsAllyBuffIconOn;
		public bool IsEnemyBuffIconOn;

		public bool IsPowerSavingOn;
		public bool IsNotificationsOn;

        public bool AutoSkipTransitions;
        public bool IsAdvancedMobaHudOn;
    }
}
