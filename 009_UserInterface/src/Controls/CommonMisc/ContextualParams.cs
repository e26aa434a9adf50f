/*
 * Carries the player id passed to a contextual popup button's action.
 */
namespace UserInterface.Controls.CommonMisc
{
    public class ContextualParams
    {
        public ContextualParams()
        {
        }
        public string PlayerId { get; set; }
    }
}
