// The start: does the engine's part for the game. Reads the scene table (every scenes/*.txt beside the
// program), loads the first scene, Initial, runs 60 frames, then reads commands from standard input, one a line:
//   Component.method [arg ...]               calls that method on the first live component of that type, as a
//                                            button or the engine would, then runs 60 frames. Each argument is
//                                            converted to its parameter's type: a GameObject names a Resources/Prefabs
//                                            prefab, else a scene object; a component (a Collider, say) names the
//                                            scene object holding it; else a number, bool or string
//   Object/Path:Component.method [arg ...]   the same on the component of that object (or of an object below it)
//   type Object/Path text                    puts text into the object's UI Text (a typed name, say)
//   touch X Y                                puts a finger at screen point X,Y (for the drag handlers that follow)
//   frames N                                 runs N frames
//   show                                     prints the scene's name, its visible texts and the selected UI object
// An empty line or the end of input ends it, as the application quitting; a command that fails prints "error: " and why.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	const int FramesPerTap = 60;

	public static void Main() {
		LoadTables();
		EngineHost.LoadScene("Initial");
		EngineHost.RunFrames(FramesPerTap);
		string line;
		while (!string.IsNullOrWhiteSpace(line = Console.ReadLine())) {
			Console.WriteLine("> " + line);
			try {
				Run(line.Trim());
			} catch (Exception e) {
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
		EngineHost.Quit();
	}

	/// <summary>
	/// Reads the scene table: every file in scenes/ beside the program.
	/// </summary>
	public static void LoadTables() {
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "scenes"), "*.txt")) {
			EngineHost.LoadTable(File.ReadAllText(file));
		}
	}

	/// <summary>
	/// Runs one command line.
	/// </summary>
	public static void Run(string line) {
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		string[] args = rest.Length == 0 ? new string[0] : rest.Split(' ');
		switch (words[0]) {
		case "show":
			Console.WriteLine("scene: " + EngineHost.CurrentScene);
			foreach (string text in EngineHost.VisibleTexts()) Console.WriteLine("  " + text);
			if (EngineHost.Selected != null) Console.WriteLine("  selected: " + EngineHost.Selected.name);
			break;
		case "frames":
			EngineHost.RunFrames(int.Parse(rest));
			break;
		case "touch":
			EngineHost.SetTouch(float.Parse(args[0]), float.Parse(args[1]));
			break;
		case "type":
			string[] parts = rest.Split(' ', 2);
			GameObject.Find(parts[0]).GetComponent<Text>().text = parts.Length > 1 ? parts[1] : "";
			break;
		default:
			Tap(words[0], args);
			EngineHost.RunFrames(FramesPerTap);
			break;
		}
	}

	/// <summary>
	/// Calls Component.method (or Object/Path:Component.method) with the arguments converted to its parameters' types.
	/// </summary>
	static void Tap(string target, string[] args) {
		int dot = target.LastIndexOf('.'), colon = target.IndexOf(':');
		string typeName = target.Substring(colon + 1, dot - colon - 1);
		Component component = colon < 0 ? EngineHost.FindComponent(typeName)
			: GameObject.Find(target.Substring(0, colon)).GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.GetType().Name == typeName);
		if (component == null) throw new Exception("no live " + target.Substring(0, dot));
		MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
			.First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
		method.Invoke(component, method.GetParameters().Select((p, i) => Argument(p.ParameterType, args[i])).ToArray());
	}

	static object Argument(Type type, string arg) {
		if (type == typeof(GameObject)) return Resources.Load<GameObject>("Prefabs/" + arg) ?? GameObject.Find(arg);
		if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(arg).GetComponent(type);
		return Convert.ChangeType(arg, type);
	}
}
