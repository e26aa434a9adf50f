// Stand-in for the engine runtime's text layout: a language's rule applied to a text before it
// is laid out.
namespace Ixtarex.Engine
{
	public interface IGramticalRule
	{
		string ApplyRule(string str);
	}
}
