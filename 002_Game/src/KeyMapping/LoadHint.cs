/*
 * Loads and saves the keyboard and gamepad bindings held by KeyMapHelper as a flat JSON object of
 * string pairs in HintSettings.json. A single lazily created instance reads the file in its
 * constructor. The stored bindings are therefore applied on the first GetInstance call, and
 * isExistsHintSettingJson records whether the file was there. SaveHintSetting writes every current
 * binding back, keyboard names plain and gamepad names with a "GP_" prefix.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using static Ixtarex.Engine.Keyboard;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Game.KeyMapping
{
    public class LoadHint
    {
        private static LoadHint s_instance = null;
        private string HintSettingJson { get; set; } = "HintSettings.json";

        public bool isExistsHintSettingJson;

        private LoadHint()
        {
            isExistsHintSettingJson = LoadHintProfile();
        }

        private string GetFileConfigPath()
        {
            if (PlatformId.iOS == GameApplication.Instance.PlatformId)
            {
                // On iOS the file lives under the engine's save path; elsewhere the bare name is
                // used, which .NET resolves against the current working directory.
                return TalrolinStream.SavePath + "/" + HintSettingJson;
            }
            else
            {
                return HintSettingJson;
            }
        }

        private bool LoadHintProfile()
        {
            // A missing file is the only case that returns false; the table defaults stay in
            // place.
            if (!File.Exists(GetFileConfigPath()))
            {
                // This file doesn't exist!
                return false;
            }

            try
            {
                using (StreamReader f = File.OpenText(GetFileConfigPath()))
                {
                    Dictionary<string, string> dict = (Dictionary<string, string>)new JsonSerializer()
                                                            .Deserialize(f, typeof(Dictionary<string, string>));
                    // Looks up each keyboard function by its enum name; a missing or empty value
                    // leaves that binding unchanged.
                    for (int i = 0; i < (int)KBFUNC.COUNT; i++)
                    {
                        KBFUNC kb = (KBFUNC)i;
                        string name = System.Enum.GetName(kb.GetType(), kb);

                        string KBFUNCValue = "";
                        dict.TryGetValue(name, out KBFUNCValue);
                        Key defaultK = default(Key);
                        if (!string.IsNullOrEmpty(KBFUNCValue) && !name.StartsWith("GP_"))
                        {
                            // Enum.Parse throws on an unknown name, and the catch below then
                            // deletes the file. Bindings already applied before the bad entry stay
                            // set.
                            defaultK = (Key)Enum.Parse(typeof(Key), KBFUNCValue);
                            kb.SetKey(defaultK);
                        }
                    }

                    for (int i = 0; i < (int)GPFUNC.COUNT; i++)
                    {
                        GPFUNC gp = (GPFUNC)i;
                        string name = "GP_" + System.Enum.GetName(gp.GetType(), gp);

                        string GPFUNCValue = "";
                        dict.TryGetValue(name, out GPFUNCValue);
                        InputSource defaultSrc = InputSource.A;
                        // Here the name is always built with the prefix, so only the value test
                        // decides.
                        if (!string.IsNullOrEmpty(GPFUNCValue) && name.StartsWith("GP_"))
                        {
                            defaultSrc = (InputSource)Enum.Parse(typeof(InputSource), GPFUNCValue);
                            gp.SetSource(defaultSrc);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any read or parse failure removes the file so it is not read again, yet the
                // method still returns true.
                File.Delete(GetFileConfigPath());
            }

            return true;
        }

        public static LoadHint GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new LoadHint();
            }
            return s_instance;
        }

        public bool SaveHintSetting()
        {
            Dictionary<string, string> dictHintSetting = new Dictionary<string, string>();
            for (int i = 0; i < (int)KBFUNC.COUNT; i++)
            {
                KBFUNC kb = (KBFUNC)i;
                KeyValuePair<string, string> profileData = kb.ToPair();
                // Dictionary.Add would throw on a repeated key; names are unique because enum
                // names are unique and gamepad names carry the prefix.
                dictHintSetting.Add(profileData.Key, profileData.Value);
            }

            for (int i = 0; i < (int)GPFUNC.COUNT; i++)
            {
                GPFUNC gp = (GPFUNC)i;
                KeyValuePair<string, string> profileData = gp.ToPair();
                dictHintSetting.Add(profileData.Key, profileData.Value);
            }
            // File.CreateText overwrites any existing file; the method returns true or throws.
            using (StreamWriter file = File.CreateText(GetFileConfigPath()))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Formatting = Formatting.Indented;
                serializer.Serialize(file, dictHintSetting);
            }
            return true;
        }
    }
}
