using System;

/// <summary>Marks a static scene builder; the Host registers it under each name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class SceneBuilderAttribute : Attribute
{
	public readonly string[] Names;
	public SceneBuilderAttribute(params string[] names) { Names = names; }
}
