namespace Ixtarex.Sequences
{
	/// <summary>
	/// Joins an output connection (Source) to an input connection (Target). Sequence.AddLink
	/// registers it on both ends.
	/// </summary>
	public class Link
	{
		public Link(Connection source, Connection target)
		{
			Source = source;
			Target = target;
		}

		public Connection Source { get; private set; }
		public Connection Target { get; private set; }
		public string Text { get; set; }
		public int Priority { get; set; }
		public SerialHints SerialHints { get; set; }
	}
}
