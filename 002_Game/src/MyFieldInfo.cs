/*
 * Holds a field index together with path, subscript and attribute strings.
 */
namespace Game
{
    public class MyFieldInfo
    {
        internal int FieldIdx { get; set; }
        internal string Path { get; set; }
        internal string SubScript { get; set; }

        internal string Attribute { get; set; }
   }
}
