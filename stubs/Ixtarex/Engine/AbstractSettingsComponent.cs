// Stand-in for the engine's settings base: a component whose properties are exported to settings files.
using System;

namespace Ixtarex.Engine
{
	public abstract class AbstractSettingsComponent : Component
	{
		[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
		public class ExportSettingsAttribute : Attribute
		{
			public ExportSettingsAttribute(ExporterSettingsComponent.FileType fileType, ExporterSettingsComponent.FileId fileId, string key)
			{
				FileType = fileType;
				FileId = fileId;
				Key = key;
			}

			public ExporterSettingsComponent.FileType FileType { get; private set; }

			public ExporterSettingsComponent.FileId FileId { get; private set; }

			public string Key { get; private set; }
		}
	}
}
