using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Engine;

namespace Game
{
    internal static class CharacterLowEndUtil
    {
        public static bool UseLowEndCharactersInActionPhase { get; set; } = true;

        /// <summary>
        /// Returns the path of a low-end template, registering one built from the full template
        /// when no file exists for it. Example: "Knight.tx" becomes "Knight_lowend.tx".
        /// </summary>
        public static string CreateLowEndTemplate(string visualTemplatePath)
        {
            if(!UseLowEndCharactersInActionPhase)
            {
                return visualTemplatePath;
            }

            // Every ".tx" occurrence in the path is replaced, not only the extension.
            string lowEndTemplateName = visualTemplatePath.Replace(".tx", "_lowend.tx");

            TObject objLow = TObject.FromFile(lowEndTemplateName);

            if (objLow.GetLoadError() == TemplateExtensions.LoadError.TemplateNotFound)
            {
                // no low end template then copy the default template and find the lod body part
                TObject objLowCopy = TObject.FromFile(visualTemplatePath).Copy();

                // we expect the baseclass to be like:
                // HumanoidAdult_ChristmasHoodieParka.bdae HumanoidAdult_ChristmasHoodieParka.bdae
                // we compose to
                // HumanoidAdult_ChristmasHoodieParka_LOD.bdae

                objLowCopy.DeclaredBase = TObject.FromFile(objLowCopy.DeclaredBase.SourceName.Replace(".bdae", "_LOD.bdae"));

                // Registering under the low-end name means later loads of that path find this copy
                // instead of reporting TemplateNotFound again.
                TemplateManager.Default.SetTemplate(lowEndTemplateName, objLowCopy);
            }

            return lowEndTemplateName;
        }
    }
}
