// Stand-in for the engine's templates: an object made from a template, which it keeps.
namespace Ixtarex.Templates
{
	public interface ITemplatable
	{
		TObject Template { get; set; }
	}
}
