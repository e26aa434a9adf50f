/*
 * Holds a font's file path, an optional glyph lookup table loaded from a companion meta file, and
 * a set of characters to treat as missing. Setting FilePath reloads the table and then raises
 * OnChanged. HasGlyph reports a character only when it is not ignored and the loaded table
 * contains it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ixtarex.Util.FileSharing;
using Ixtarex.Util.MetaFileLite;

namespace Ixtarex.Engine.Text
{
    /// <summary>
    /// The actual font data that will be used when rendering text
    /// </summary>
    public class Font
    {
        /// <summary>
        /// The path to the source font file
        /// </summary>
        private string _FilePath;

        /// <summary>
        /// Changing this set does not raise OnChanged.
        /// </summary>
        private HashSet<char> IgnoredCharacters = new HashSet<char>();

        /// <summary>
        /// The callback for when the font properties have been modified
        /// </summary>
        public event ChangedDelegate OnChanged;
        public delegate void ChangedDelegate(Font font);

        public Font()
        {
        }

        /// <summary>
        /// Initalize the font from an existing file
        /// </summary>
        /// <param name="filepath">Path to the file to load</param>
        public Font(string filepath)
        {
            // Goes through the property setter, so the lookup table loads here. OnChanged cannot
            // have subscribers yet, so it does not fire.
            FilePath = filepath;
        }

        public string FilePath
        {
            get
            {
                return this._FilePath;
            }
            set
            {
                this._FilePath = value;
                // The table is reloaded before OnChanged fires, so subscribers see the new table.
                UpdateLookupTable();

                if (OnChanged != null)
                {
                    OnChanged(this);
                }
            }
        }

        /// <summary>
        /// Does this use the lookup table shortcut
        /// </summary>
        public bool HasLookupTable
        {
            get
            {
                return this.MetaFileData != null;
            }
        }

        /// <summary>
        ///  Meta file data.
        /// </summary>
        Ixtarex.Util.MetaFileLite.IFontMetaFile MetaFileData { get; set; }

        public bool HasGlyph(char chr)
        {
            if (IsGlyphIgnored(chr))
            {
                return false;
            }

            // Without a meta file every character counts as missing, even one the font itself may
            // contain.
            if (!HasLookupTable)
            {
                return false;
            }
            else
            {
                return this.MetaFileData.IsCharInFont(chr);
            }
        }

        public bool IsGlyphIgnored(char chr)
        {
            return IgnoredCharacters.Contains(chr);
        }

        public void AddIgnoredCharacter(char chr)
        {
            IgnoredCharacters.Add(chr);
        }

        public void RemovedIgnoredCharacter(char chr)
        {
            if (IsGlyphIgnored(chr))
            {
                IgnoredCharacters.Remove(chr);
            }
        }

        /// <summary>
        /// If the font already has a meta file, load it into lookup table
        /// </summary>
        private void UpdateLookupTable()
        {
            // Cleared first, so a missing or unreadable meta file leaves no table from the
            // previous path.
            this.MetaFileData = null;

            // For example, "fonts/a.ttf" is looked up as "fonts/a.ttf.meta".
            string metaPath = this.FilePath + ".meta";

            if (TalrolinStream.Exists(metaPath))
            {
                FontMetaFileReader reader = new FontMetaFileReader();

                using (AssetStream fontsr = AssetStream.OpenRead(
                    TalrolinStream.ResolvePath(metaPath, TalrolinStream_private.LocationType.Asset), false))
                {
                    if (fontsr.IsOpen && fontsr.CanRead)
                    {
                        try
                        {
                            // The meta file is read as little-endian.
                            this.MetaFileData = reader.ReadFile(fontsr, Endianess.Little);
                        }
                        catch (Exception)
                        {
                            // A read failure leaves the font without a table instead of throwing
                            // from the FilePath setter.
                            this.MetaFileData = null;
                        }
                    }
                }
            }
        }
    }
}
