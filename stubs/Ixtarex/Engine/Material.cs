// Stand-in for the renderer: a material keeps the settings set on it (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixtarex.Engine
{
	public class Material : IDisposable
	{
		static readonly Dictionary<string, MaterialParameter> globalParameters = new Dictionary<string, MaterialParameter>();
		static long nextHandle;

		readonly Dictionary<string, MaterialParameter> parameters = new Dictionary<string, MaterialParameter>();

		public Material()
		{
			Handle = new IntPtr(Interlocked.Increment(ref nextHandle));
		}

		public StencilState Stencil { get; set; }

		public string Name { get; set; }

		// The file the material was read from.
		public string FileName => Name ?? "";

		public BlendState BlendMode { get; set; } = new BlendState();

		public string Macros { get; private set; }

		public IntPtr Handle { get; private set; }

		public string CurrentTechnique { get; set; }

		public bool IsDisposed { get; private set; }

		// Raised when the material's source data changed (never, here: no file is watched).
		public event Action DataChanged;

		public static Material FromFile(string path, string macros)
		{
			return new Material { Name = path, Macros = macros };
		}

		public bool HasParameter(string name) => parameters.ContainsKey(name);

		// The names of the material's parameters (those asked for or set).
		public IEnumerable<string> GetParameters() => new List<string>(parameters.Keys);

		public MaterialParameter GetParameter(string name)
		{
			if (!parameters.TryGetValue(name, out MaterialParameter parameter))
				parameters[name] = parameter = new MaterialParameter(name, null);
			return parameter;
		}

		public static MaterialParameter GetGlobalParameter(string name)
		{
			lock (globalParameters)
			{
				if (!globalParameters.TryGetValue(name, out MaterialParameter parameter))
					globalParameters[name] = parameter = new MaterialParameter(name, null);
				return parameter;
			}
		}

		public static MaterialParameter AddGlobalParameter(string name, Type type)
		{
			lock (globalParameters)
			{
				if (!globalParameters.TryGetValue(name, out MaterialParameter parameter) || parameter.Type == null)
					globalParameters[name] = parameter = new MaterialParameter(name, type) { Value = parameter?.Value };
				return parameter;
			}
		}

		public void Dispose()
		{
			IsDisposed = true;
		}
	}
}
