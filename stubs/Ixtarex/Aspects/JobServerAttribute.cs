// Stand-in for the engine's aspects (Ixtarex.Aspects): marks a method that runs as a job on the server.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.Method)]
	public class JobServerAttribute : Attribute
	{
	}
}
