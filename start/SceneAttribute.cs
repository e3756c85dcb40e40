using System;

/// Marks a static method that builds a scene in code: [Scene("MainMenuNGUI")] static void Build().
[AttributeUsage(AttributeTargets.Method)]
public sealed class SceneAttribute : Attribute
{
	public readonly string Name;
	public SceneAttribute(string name) { Name = name; }
}

/// Marks a static method handling a typed command; it gets the rest of the line: [Command("click")] static void Click(string rest).
[AttributeUsage(AttributeTargets.Method)]
public sealed class CommandAttribute : Attribute
{
	public readonly string Name;
	public CommandAttribute(string name) { Name = name; }
}

/// Marks a static method adding lines to `show`: [Show] static IEnumerable<string> Lines().
[AttributeUsage(AttributeTargets.Method)]
public sealed class ShowAttribute : Attribute { }
