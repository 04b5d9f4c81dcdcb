// The start: does the engine's part for the game. Builds the scene table, loads the first scene,
// runs frames and reads taps from standard input, one a line:
//   Component.method [arg ...]   calls that public handler on the live component, as a button would
//                                (a GameObject argument names a Resources/Prefabs prefab, else a scene object;
//                                a Collider or other component argument names the scene object holding it)
//   Object/Path:Component.method [arg ...]   the same on the component of that object
//   type Object/Path text        puts text into a UI Text (a typed name, say)
//   touch X Y                    puts a finger at screen point X,Y (for the drag handlers that follow)
//   frames N                     runs N more frames
//   show                         prints the scene's name, its visible texts and the selected UI object
// An empty line or the end of input ends it.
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
	}

	/// <summary>
	/// Reads the scene table: every file in scenes/ beside the program.
	/// </summary>
	public static void LoadTables() {
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "scenes"), "*.txt")) {
			EngineHost.LoadTable(File.ReadAllText(file));
		}
	}

	public static void Run(string line) {
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		if (words[0] == "show") {
			Console.WriteLine("scene: " + EngineHost.CurrentScene);
			foreach (string text in EngineHost.VisibleTexts()) Console.WriteLine("  " + text);
			if (EngineHost.Selected != null) Console.WriteLine("  selected: " + EngineHost.Selected.name);
			return;
		}
		if (words[0] == "frames") {
			EngineHost.RunFrames(int.Parse(rest));
			return;
		}
		if (words[0] == "touch") {
			string[] xy = rest.Split(' ');
			EngineHost.SetTouch(float.Parse(xy[0]), float.Parse(xy[1]));
			return;
		}
		if (words[0] == "type") {
			string[] parts = rest.Split(' ', 2);
			GameObject.Find(parts[0]).GetComponent<Text>().text = parts.Length > 1 ? parts[1] : "";
			return;
		}
		Tap(words[0], rest.Length == 0 ? new string[0] : rest.Split(' '));
		EngineHost.RunFrames(FramesPerTap);
	}

	/// <summary>
	/// Calls Component.method on the live component of that type, converting each argument to
	/// the parameter's type.
	/// </summary>
	static void Tap(string target, string[] args) {
		int dot = target.LastIndexOf('.'), colon = target.IndexOf(':');
		string typeName = target.Substring(colon + 1, dot - colon - 1);
		Component component = colon < 0 ? EngineHost.FindComponent(typeName)
			: GameObject.Find(target.Substring(0, colon)).GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.GetType().Name == typeName);
		if (component == null) throw new Exception("no live " + target.Substring(0, dot));
		MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
			.First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++) {
			Type type = parameters[i].ParameterType;
			values[i] = i >= args.Length ? parameters[i].DefaultValue
				: type.IsEnum ? Enum.Parse(type, args[i])
				: type == typeof(GameObject) ? Resources.Load<GameObject>("Prefabs/" + args[i]) ?? GameObject.Find(args[i])
				: typeof(Component).IsAssignableFrom(type) ? GameObject.Find(args[i]).GetComponent(type)
				: Convert.ChangeType(args[i], type);
		}
		object result = method.Invoke(component, values);
		if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
	}
}
