// The start: does the Unity player's part and no more (DESIGN.md, "Layout"). It makes the scene's
// "Game" object with GameStart, runs the frame loop in real time, and reads lines from standard
// input: tap PATH, type PATH TEXT, wait SECONDS, screen, quit. A PATH starts at an open window's
// root (e.g. Login_uiwindow/login_btn) or at the current scene's (FreeMap_scene/...); screen prints
// the current scene (the town...) and the open windows. Neither shows nor taps an object that is
// scaled to nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
	const float FRAME = 1f / 30f;

	static int Main()
	{
		GameObject game = new GameObject("Game");
		GameStart start = game.AddComponent<GameStart>();
		start.m_base_font = new Font[0];

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, wait_until = 0;
		while (!Engine.QuitRequested)
		{
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step((float)Math.Min(now - last, 0.25));
			last = now;
			if (now >= wait_until)
			{
				string line;
				if (lines.TryTake(out line))
				{
					wait_until = Run(line.Trim(), now);
				}
				else if (lines.IsCompleted)
				{
					break;
				}
			}
			Thread.Sleep(Math.Max(0, (int)((last + FRAME - clock.Elapsed.TotalSeconds) * 1000)));
		}
		return 0;
	}

	/// <summary>Runs one command; returns the time before which no further command runs.</summary>
	static double Run(string line, double now)
	{
		string[] words = line.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return now;
		}
		switch (words[0])
		{
			case "tap":
				GameObject target = Find(words[1]);
				if (target == null) break;
				if (Flat(target.transform))
				{
					Console.Error.WriteLine("scaled to nothing: " + words[1]);
					break;
				}
				// GetComponents, unlike GetComponent, adds nothing to a placeholder. A click handler
				// that the object's prefab file gives it (a map tile's) takes the tap itself.
				if (Engine.IsPlaceholder(target) && !Engine.PrefabReceives(target, "OnClick"))
				{
					if (target.GetComponents<OnClickHandle>().Length == 0) target.AddComponent<OnClickHandle>();
					Engine.KeepComponents(target);
				}
				// A press of the pointer where the object is and, a frame later, its release, for Unity's
				// Input as for NGUI.
				UICamera cam = UICamera.FindCameraForLayer(target.layer);
				if (cam != null && cam.cachedCamera != null) Input.mousePosition = cam.cachedCamera.WorldToScreenPoint(target.transform.position);
				Input.SetMouseButton(0, true);
				UICamera.Notify(target, "OnPress", true);
				Engine.Step(FRAME);
				Input.SetMouseButton(0, false);
				UICamera.Notify(target, "OnPress", false);
				UICamera.Notify(target, "OnClick", null);
				break;
			case "type":
				GameObject field = Find(words[1]);
				if (field == null) break;
				UIInput input = field.GetComponent<UIInput>();
				input.value = words.Length > 2 ? words[2] : string.Empty;
				input.Submit();
				break;
			case "wait":
				return now + double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
			case "screen":
				foreach (Transform root in Roots())
				{
					Print(root, 0);
				}
				Console.Out.Flush();
				break;
			case "quit":
				Engine.Quit();
				break;
			default:
				Console.Error.WriteLine("unknown command: " + line);
				break;
		}
		return now;
	}

	/// <summary>The current scene (the town, the world map...), then the open windows.</summary>
	static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		Transform scene = Manager.GetUIRoot().Find("scene_root/" + SceneManager.GetCurScene() + SceneManager.SCENE_END);
		if (scene != null && SceneManager.GetCurScene().Length > 0) roots.Add(scene);
		roots.AddRange(WindowManager.GetActiveWindow());
		return roots;
	}

	static GameObject Find(string path)
	{
		int slash = path.IndexOf('/');
		string root = slash < 0 ? path : path.Substring(0, slash);
		foreach (Transform window in Roots())
		{
			if (window.name == root)
			{
				Transform found = slash < 0 ? window : FindShown(window, path.Substring(slash + 1));
				if (found != null) return found.gameObject;
			}
		}
		Console.Error.WriteLine("no object at " + path);
		return null;
	}

	/// <summary>
	/// The object at path under trans, as screen shows it: of several children of one name (a
	/// list's recycled rows) the active one; on a placeholder a child that is not there is made.
	/// </summary>
	static Transform FindShown(Transform trans, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform next = null;
			for (int i = 0; i < trans.childCount; i++)
			{
				Transform child = trans.GetChild(i);
				if (child.name == name && (next == null || !next.gameObject.activeSelf && child.gameObject.activeSelf))
				{
					next = child;
				}
			}
			trans = next != null ? next : trans.Find(name);
			if (trans == null)
			{
				return null;
			}
		}
		return trans;
	}

	/// <summary>
	/// Whether the object, with its parents' scale, is scaled to nothing on an axis (a view hides a
	/// tab so): the player neither draws nor hits it.
	/// </summary>
	static bool Flat(Transform trans)
	{
		Vector3 scale = trans.lossyScale;
		return scale.x == 0 || scale.y == 0 || scale.z == 0;
	}

	/// <summary>Prints an active object, its label text and sprite name, and its children, indented by depth.</summary>
	static void Print(Transform trans, int depth)
	{
		if (!trans.gameObject.activeSelf || Flat(trans)) return;
		string text = trans.name;
		// GetComponents, unlike GetComponent, adds nothing to a placeholder.
		foreach (UILabel label in trans.GetComponents<UILabel>()) text += " \"" + label.text + "\"";
		foreach (UISprite sprite in trans.GetComponents<UISprite>()) text += " [" + sprite.spriteName + "]";
		Console.WriteLine(new string(' ', depth * 2) + text);
		for (int i = 0; i < trans.childCount; i++)
		{
			Print(trans.GetChild(i), depth + 1);
		}
	}
}
