/*
 * Scans a folder tree in the editor for files whose extension contains "tx", loads each one into
 * the world and reports those whose materials hold an empty string property. Search clears all
 * three lists and queues the start folder. OnEditorUpdate then does one step per editor tick. It
 * first drains queued folders into the file queue, then loads and checks one file per tick. When
 * the last file is done, every collected path is written to the console in a single message.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.IO;
using System.Linq;

namespace Game.Components.Util
{
    public class EmptyTexturesFinderComponent : Component, IFastAccess
    {
        [Category("001.Loader")]
        public string MainPath { get; set; } = "T:/trunk/Data/";

        [Category("001.Loader")]
        [Folder]
        public string StartFolder { get; set; }

        [Category("001.Loader")]
        public bool IncludeSubfolders { get; set; }

        /// <summary>
        /// Folders still to enumerate; Search seeds it and LoadFolder appends subfolders to the
        /// end, so the walk is breadth-first.
        /// </summary>
        private List<DirectoryInfo> toLoad = new List<DirectoryInfo>();
        /// <summary>
        /// Matching files waiting to be loaded and checked one per tick.
        /// </summary>
        private List<FileInfo> toPrint = new List<FileInfo>();
        /// <summary>
        /// Full paths of files found with an empty texture, each held once.
        /// </summary>
        private List<String> results = new List<string>();


        [Verb("Search")]
        public void Search()
        {
            toLoad.Clear();
            toPrint.Clear();
            results.Clear();

            DirectoryInfo directory = new DirectoryInfo(MainPath + StartFolder);
            // If the combined path does not exist, nothing is queued and later editor updates do
            // nothing.
            if (directory != null && directory.Exists)
                toLoad.Add(directory);
        }

        public override void OnEditorUpdate()
        {
            // Folders come before files, so every file is queued before the first one is loaded.
            if (toLoad.Count > 0)
            {
                LoadFolder(toLoad[0]);
                toLoad.RemoveAt(0);
            }
            else if (toPrint.Count > 0)
            {               
                PrintFile(toPrint[0]);
                toPrint.RemoveAt(0);

                // The report is printed only after the file that empties the queue, so a search
                // with no matching files prints nothing.
                if (toPrint.Count == 0)
                {
                    string message = string.Empty;
                    foreach(string result in results)
                    {
                        message += "Empty texture in \"" + result + "\"\n";
                    }
                    Console.WriteLine(message);
                }
            }
        }

        private void LoadFolder(DirectoryInfo directory)
        {
            // The test is a case-insensitive substring check, so extensions such as ".tx" and
            // ".txt" both match.
            foreach (FileInfo fileInfo in directory.EnumerateFiles().Where(x => (x.Extension.ToLower()).Contains("tx")).ToArray() )
            {               
                toPrint.Add(fileInfo);
            }

            if (IncludeSubfolders)
            {
                toLoad.AddRange(directory.EnumerateDirectories().ToArray());
            }
        }

        private void PrintFile(FileInfo file)
        {
            GameObject newGameObject;
            // The file is instantiated under World.Root just for the check and destroyed at the
            // end of this method.
            newGameObject = World.Root.AddGameObjectFromFile(file.FullName);
            foreach(MaterialComponent materialC in newGameObject.AllActiveComponents.OfType<MaterialComponent>().ToArray())
            {
                foreach (string texture in materialC.GetPropertyNames().ToArray())
                {
                    // A file is flagged when any string-typed property of any active material is
                    // null or empty; the Contains check keeps its path from being added twice.
                    if((materialC.GetPropertyType(texture) == typeof(string)) &&  
                            string.IsNullOrEmpty( (string)materialC.GetPropertyValue(texture) ) &&
                            (results.Contains(file.FullName) == false))
                    {
                        results.Add(file.FullName);
                    }
                }
            }
            newGameObject.Destroy();
        }
    }
}
