/*
 * Inverted form of TemplateIgnoreAttribute: consider true passes false to the base, and false
 * passes true.
 */
using Ixtarex.Templates;

namespace Game
{
    public class TemplateConsiderAttribute : TemplateIgnoreAttribute
    {
        public TemplateConsiderAttribute(bool consider = true)
            : base(!consider)
        {
        }
    }
}
