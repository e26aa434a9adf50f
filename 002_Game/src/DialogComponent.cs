/*
 * Loads the Design/Narrative.xlsx workbook and turns dialog tables into lists of Dialog rows
 * linked to their character definitions. OnCreate subscribes to the loader's TablesChanged before
 * starting the asynchronous load. Each change rebuilds the character dictionary, keyed by
 * CharacterName. LoadDialog reads a named table as Dialog rows and fills each row's CharacterObj
 * from that dictionary. The loader is created with the component and disposed in OnDestroy.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;
using Game.Util;

namespace Game
{
    [Component("Meta/Dialog", false)]
    [KeepInHeadlessMode(false)]
    public class DialogComponent : Component
    {
        #region Enums
        public enum DialogAlign
        {
            /// <summary>
            /// Zero value, so a Dialog whose PortraitAlign is never assigned reads as None.
            /// </summary>
            None = 0,
            Left,
            Right,
        }

        public enum DialogTrigger {
            None = 0,
            StartMission,
            EndMission
        }
        #endregion

        #region Sub-Classes
        public class DialogMission {
            public string DialogueID { get; set; }
            public List<Dialog> DialogList { get; set; }
            public DialogTrigger TriggerType { get; set; }
            public bool IsBoss { get; set; }
        }

        public class Dialog
        {
            public string             Character     { get; set; }
            /// <summary>
            /// Filled by LoadCharacter from CharacterDefinitions with Character as the key, and
            /// left unset when no entry matches.
            /// </summary>
            public Character          CharacterObj  { get; set; }
            public DialogAlign        PortraitAlign { get; set; }
            public string             DescStringID  { get; set; }
        }

        public class Character
        {
            public string ImagePath { get; set; }

            public bool HasChinaVersion               { get; set; }

            //This is added for CRM, otherwise center section of dialog will have a big text "StringID:xxxx not found !"
            //or the Hero image could not shown when "hasChinaVersion=True" & language differs from full language
            public string NameStringID { get; set; }

            public string AssetType { get; set; }
            public int    PositionX { get; set; }
            public int    PositionY { get; set; }
            public float  RotationY { get; set; }
            public float  Scale     { get; set; }
        }
        #endregion

        /// <summary>
        /// Null until DialogDatabaseChanged runs, then replaced as a whole, not merged, on each
        /// table change.
        /// </summary>
        Dictionary<string, Character> characterDefinitions;
        public Dictionary<string, Character> CharacterDefinitions
        {
            get
            {
                // Asks the loader to finish loading before the field is handed out, since only the
                // TablesChanged handler assigns it.
                dialogDatabaseLoader.EnsureLoaded();
                return characterDefinitions;
            }
        }
        protected override void OnCreate()
        {
            base.OnCreate();

            // Subscribed before LoadAsync starts, so no change raised by that load is missed.
            dialogDatabaseLoader.TablesChanged += DialogDatabaseChanged;
            dialogDatabaseLoader.LoadAsync("Design/Narrative.xlsx", World, true, World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            dialogDatabaseLoader.Dispose();
        }

        void DialogDatabaseChanged(Database database)
        {
            Database.AddNamespaceFromType<DialogComponent>();

            characterDefinitions = database.LoadTableAsDict<string, Character>("CharacterData", "CharacterName");
        }

        public void LoadCharacter(List<Dialog> dialogList)
        {
            foreach (var dialogObj in dialogList){
                Character obj;
                // Each Dialog needs a non-null Character, because Dictionary.TryGetValue throws on
                // a null key; unknown names leave CharacterObj untouched.
                if (CharacterDefinitions.TryGetValue(dialogObj.Character, out obj))
                {
                    dialogObj.CharacterObj = obj;
                }
            }
        }

        public List<Dialog> LoadDialog(string dialogID)
        {
            // dialogID names a table in the loaded workbook; its rows become Dialog objects, and
            // characters are then linked into those same objects.
            var dialogList = dialogDatabaseLoader.Database.LoadTableAsList<Dialog>(dialogID);
            LoadCharacter(dialogList);
            return dialogList;
        }

        DatabaseLoader dialogDatabaseLoader = new DatabaseLoader();
    }
}
