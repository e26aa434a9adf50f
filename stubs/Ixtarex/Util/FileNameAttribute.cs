// Stand-in for the engine's editor attributes: marks a property that holds a file name, with its editor
// caption and filter.
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Property)]
	public class FileNameAttribute : Attribute
	{
		public FileNameAttribute(string caption, string filter)
		{
			Caption = caption;
			Filter = filter;
		}

		public string Caption { get; private set; }

		public string Filter { get; private set; }
	}
}
