/*
 * Holds one relative image path under the folder tempFPP. The field name matches the file name
 * exactly, spelling included.
 */
namespace UserInterface.Assets{
    public class tempFPP{
        public static string tutorial_snapshopt_dragon_sanctuary = "tempFPP/tutorial_snapshopt_dragon_sanctuary.png";
    }
}
