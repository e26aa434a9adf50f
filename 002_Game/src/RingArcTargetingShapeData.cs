/*
 * Holds the serializable settings of a ring arc, its span angle and outer and inner radii, which
 * Newtonsoft.Json reads and writes by property name.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Game
{
	public partial class RingArcTargetingShapeData
	{
		/// <summary>
		/// Angle uses the engine's runtime converter rather than the default serializer.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(PropertyName = "Angle", Required = Newtonsoft.Json.Required.Default), JsonConverter(typeof(Ixtarex.Engine.Serialization.RuntimeJsonConverter))]
		public Ixtarex.Engine.Angle Angle;

		[Newtonsoft.Json.JsonProperty(PropertyName = "Radius", Required = Newtonsoft.Json.Required.Default)]
		public float Radius;

		[Newtonsoft.Json.JsonProperty(PropertyName = "InnerRadius", Required = Newtonsoft.Json.Required.Default)]
		public float InnerRadius;

	}
}
