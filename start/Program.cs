// The start: plays Unity's part. It builds the scene, then runs one frame for each typed command:
//   look | click NAME | key NAME | wait SECONDS | background | foreground
// What the game logs goes to the console. End of input or Application.Quit ends it after OnApplicationQuit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Engine.Reset();
		Scene.Build();
		Engine.Step();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = Commands.Run(line);
			if (output.Length > 0) Console.Write(output);
		}
		Commands.Quit();
	}
}

public static class Commands
{
	/// <summary>Runs one typed command and one frame (a click is that frame's input; wait runs its own
	/// frames); returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		string output = "";
		switch (words[0])
		{
			case "look": output = Look(); break;
			case "click": Engine.Step(() => output = Click(arg)); return output;
			case "key":
				if (!Enum.TryParse(arg, true, out KeyCode key)) return "no key " + arg + "\n";
				Engine.PressKey(key);
				break;
			case "wait":
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait SECONDS\n";
				Engine.Run(seconds);
				return "";
			case "background": Engine.Broadcast("OnApplicationPause", true); Engine.Broadcast("OnApplicationFocus", false); break;
			case "foreground": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); break;
			default: return "commands: look, click NAME, key NAME, wait SECONDS, background, foreground\n";
		}
		Engine.Step();
		return output;
	}

	/// <summary>What Unity does when the application ends: OnApplicationQuit, then PlayerPrefs are written.</summary>
	public static void Quit()
	{
		Engine.Broadcast("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	static string Click(string name)
	{
		GameObject target = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
			.FirstOrDefault(g => g.name == name && (g.GetComponent<Button>() != null || g.GetComponent<IPointerDownHandler>() != null));
		if (target == null) return "nothing named " + name + " is shown\n";
		try
		{
			Button button = target.GetComponent<Button>();
			if (button != null)
			{
				if (!button.interactable) return name + " can't be pressed\n";
				button.onClick.Invoke();
			}
			foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
				handler.OnPointerDown(new PointerEventData(null));
		}
		catch (Exception ex) { Engine.Report(ex.InnerException ?? ex); }
		return "";
	}

	/// <summary>What is on screen: the canvas's shown panels and screens, the fighters, other shown sprites.</summary>
	public static string Look()
	{
		var text = new StringBuilder();
		Transform canvas = UnityEngine.Object.FindObjectOfType<CanvasManager>()?.transform;
		if (canvas != null)
			foreach (Transform panel in canvas)
				if (panel.gameObject.activeInHierarchy)
				{
					var shown = new StringBuilder();
					if (!Own(panel, shown)) Describe(panel, shown);
					if (shown.Length > 0)
						text.Append(panel.GetComponent<UIScreen>() != null ? "screen " : "panel ").Append(panel.name).Append(':').Append(shown).Append('\n');
				}
		foreach (UnitBaseClass unit in UnityEngine.Object.FindObjectsOfType<UnitBaseClass>())
			text.Append("fighter ").Append(unit.name.Replace("(Clone)", "")).Append(' ').Append(unit.tag)
				.Append(" x=").Append(unit.transform.position.x.ToString("F2", CultureInfo.InvariantCulture))
				.Append(unit.IsDead ? " dead" : "").Append(unit.IsStaggered ? " staggered" : "").Append(unit.IsAttacking ? " attacking" : "")
				.Append(unit.UsedAbility ? " skill" : "").Append(unit.IsRunning ? " running" : "").Append('\n');
		var sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
			.Where(s => s.sprite != null && s.GetComponent<UnitBaseClass>() == null)
			.GroupBy(s => s.name.Replace("(Clone)", ""))
			.Select(g => g.Key + " x=" + string.Join(",", g.Select(s => s.transform.position.x.ToString("F1", CultureInfo.InvariantCulture))));
		if (sprites.Any()) text.Append("sprites: ").Append(string.Join("; ", sprites)).Append('\n');
		return text.ToString();
	}

	static void Describe(Transform node, StringBuilder text)
	{
		foreach (Transform child in node)
			if (child.gameObject.activeInHierarchy && !Own(child, text)) Describe(child, text);
	}

	/// <summary>Prints what the object itself shows; true for a button, whose label goes with it.</summary>
	static bool Own(Transform node, StringBuilder text)
	{
		Button button = node.GetComponent<Button>();
		Text label = node.GetComponent<Text>();
		Animator animator = node.GetComponent<Animator>();
		Image image = node.GetComponent<Image>();
		if (button != null)
		{
			string caption = node.GetComponentInChildren<Text>()?.text;
			text.Append(" [").Append(node.name).Append(caption != null && caption != node.name ? ": " + caption : "")
				.Append(button.interactable ? "" : " (off)").Append(']');
			return true;
		}
		if (label != null) text.Append(" \"").Append(label.text.Replace("\n", " / ").Trim()).Append('"');
		else if (node.GetComponent<IPointerDownHandler>() != null) text.Append(" <").Append(node.name).Append('>');
		else if (animator != null && image != null && animator.Playing.Any()) text.Append(" {").Append(image.sprite?.name).Append('}');
		return false;
	}
}
