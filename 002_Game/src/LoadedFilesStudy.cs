/*
 * Finds files under a data folder that no object in the world refers to. Study gathers files whose
 * extension contains "bdae" or "tx", turns them into sorted paths relative to MainPath, and
 * collects the animation filenames, template source names and root template sources used by every
 * object under the world root. Every referenced name is removed from the file list, so what stays
 * is the set of files with no match.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Game
{
    class LoadedFilesStudy : Component
    {
        [System.ComponentModel.Category("001.Loader")]
        public string MainPath { get; set; } = "T:/trunk/Data/";

        [System.ComponentModel.Category("001.Loader"), Ixtarex.Util.Folder]
        public string StartFolder { get; set; }

        [System.ComponentModel.Category("001.Loader")]
        public bool IncludeSubfolders { get; set; } = false;

        [Ixtarex.Util.Verb("Study")]
        public void Study()
        {
            List<String> files = new List<string>();
            // StartFolder is appended directly to MainPath, so it must not start with a separator.
            DirectoryInfo dirInfo = new DirectoryInfo(MainPath + StartFolder);
            LoadFolder(dirInfo, ref files);

            // Cuts MainPath's length from each full path, then turns backslashes into slashes:
            // with "T:/trunk/Data/" (14 characters), "T:\trunk\Data\Art\x.bdae" becomes
            // "Art/x.bdae".
            for (int i = 0; i < files.Count; i++)
                if (files[i] != null)
                    files[i] = files[i].Remove(0, MainPath.Length).Replace('\\', '/');
            files.Sort();

            var allObjs = World.Root.AllChildren.ToList();
            var texturesFound = new List<string>();
            var templatesFound = new List<string>();

            foreach (var go in allObjs)
            {
                var texturesPerGo = go.AllComponents.OfType<AnimationBinderComponent>().Select(x => x.Filenames).ToList();
                foreach(var textures in texturesPerGo)
                {
                    foreach(var texture in textures)
                    {
                        if (!texturesFound.Contains(texture))
                            texturesFound.Add(texture);
                    }
                }

                if(go.Template != null)
                {
                    if (!texturesFound.Contains(go.Template.SourceName))
                        texturesFound.Add(go.Template.SourceName);

                    // Walks Base links up to the topmost template; if the object's template has no
                    // Base, nothing is added here.
                    var parentTemplate = go.Template.Base;
                    while(parentTemplate != null)
                    {
                        if (parentTemplate.Base == null)
                            break;

                        parentTemplate = parentTemplate.Base;
                    }

                    if(parentTemplate != null)
                    {
                        if (!templatesFound.Contains(parentTemplate.SourceName))
                            templatesFound.Add(parentTemplate.SourceName);
                    }

                }
            }

            // Referenced names ending in "bdae" are also treated as templates, so the files they
            // name are removed below.
            foreach(var tFound in texturesFound)
            {
                if (tFound != null)
                {
                    if (tFound.ToLower().EndsWith("bdae"))
                        templatesFound.Add(tFound);
                }    
            }

            templatesFound.Sort();
            // List.Remove drops only the first equal entry, and the comparison is case-sensitive.
            foreach (var filesFound in templatesFound)
                if (files.Contains(filesFound))
                    files.Remove(filesFound);


            // Builds the remaining paths into one string, one path per line.
            string tF = string.Empty;
            foreach (string s in files)
                tF = tF + s + "\n";

        }

        private void LoadFolder(DirectoryInfo directory, ref List<string> files)
        {
            files.AddRange(directory.EnumerateFiles().Where(x =>
                x.Extension.ToLower().Contains("bdae") || 
                x.Extension.ToLower().Contains("tx")).Select(x => x.FullName)
            );

            // Subfolders are searched only when IncludeSubfolders is set.
            if (IncludeSubfolders)
                foreach (var subFolder in directory.EnumerateDirectories())
                    LoadFolder(subFolder, ref files);
        }
    }
}
