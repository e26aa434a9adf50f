// Stand-in for the engine's templates: the name of a template node ("/Child" for a child, "Name" for a property).
namespace Ixtarex.Templates
{
	public struct TName
	{
		public TName(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public static TName ChildName(string name) => new TName("/" + name);

		public static TName PropertyName(string name) => new TName(name);

		public static implicit operator TName(string name) => new TName(name);

		public static bool operator ==(TName a, TName b) => a.Name == b.Name;

		public static bool operator !=(TName a, TName b) => a.Name != b.Name;

		public override bool Equals(object obj) => obj is TName other && other.Name == Name;

		public override int GetHashCode() => Name?.GetHashCode() ?? 0;

		public override string ToString() => Name;
	}
}
