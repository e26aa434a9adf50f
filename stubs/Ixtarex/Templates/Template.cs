// Stand-in for the engine's templates (Ixtarex.Templates): a named template of objects (the
// engine's serialized scenes and prefabs, which are not rebuilt here).
namespace Ixtarex.Templates
{
	public class Template
	{
		public Template(string name, object value = null)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; set; }

		/// <summary>
		/// The file the template was read from.
		/// </summary>
		public string SourceName { get; set; }

		/// <summary>
		/// The template this one derives from, if any.
		/// </summary>
		public Template Base { get; set; }

		/// <summary>
		/// Resets an object to the template; the engine's serialized content is not rebuilt here,
		/// so there is nothing to apply.
		/// </summary>
		public void ApplyTo(object target)
		{
		}
	}
}
