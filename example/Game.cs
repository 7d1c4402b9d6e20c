// The start: does the host's part (the game server stand-in, the placed scene, the frame loop) and
// reads typed commands on standard input. Tests drive the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class Game
	{
		/// <summary>
		/// Game types named in Roots and in click commands are looked up by name in this assembly,
		/// the one holding GameState.
		/// </summary>
		static readonly Assembly GameCode = typeof(GameState).Assembly;
		/// <summary>
		/// Stays -1 until the first Launch starts the server, so the host setup runs once per
		/// process however often tests call Launch.
		/// </summary>
		static int serverPort = -1;
		// the placed scene's roots: what is on screen hangs from them
		static readonly List<GameObject> sceneRoots = new List<GameObject>();

		// Scene roots, in the order Unity's scene would have them: the config collections first (their
		// Awake fills the static tables), then the managers and scenes.
		static readonly string[] Roots =
		{
			"AchievementCollection", "CustomerCollection", "DayCollection", "FurnitureCollection", "GachaCollection",
			"IAPCollection", "LocaleCollection", "NpcCollection", "OutfitCollection", "PowerupCollection",
			"TileCollection", "TutorialCollection", "ZenyCollection",
			"AudioManager", "IAPManager", "ControlManager", "VideoAdManager", "TutorialManager", "MenuManager",
			"SplashScene", "CreationScene", "DaysScene", "Match3Scene", "GameState",
		};

		public static void Main(string[] args)
		{
			// Only a first argument of exactly "gndemo" picks the demo scene; no arguments or any
			// other launch the full game.
			if (args.Length > 0 && args[0] == "gndemo") LaunchPortalDemo(); else Launch();
			Console.WriteLine("ready: wait SECONDS | tap X Y | tap NAME | drag X1 Y1 X2 Y2 | click Type[#N].Method [arg] | type NAME VALUE | key escape | show [NAME] | quit");
			string line;
			// Runs until standard input ends (ReadLine returns null) or a trimmed "quit" line
			// arrives, and either way the server is stopped.
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				string output = Command(line);
				// Command's text already ends in line breaks from AppendLine, so it is written as
				// is, and an empty reply prints nothing.
				if (output.Length > 0) Console.Write(output);
			}
			GameServer.Stop();
		}

		/// Starts the game server stand-in (once), places the scene and runs its first frame.
		public static void Launch()
		{
			if (serverPort < 0)
			{
				// An unset or non-numeric GAME_SERVER_PORT leaves port at 0, and that 0 is what
				// Start receives.
				int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int port);
				serverPort = GameServer.Start(port);
				WWW.HostMap["gameserver.example"] = "127.0.0.1:" + serverPort;
				WWW.HostMap["graph.syderex.example"] = "127.0.0.1:" + serverPort;
				WWW.HostMap["graph.facebook.com"] = "127.0.0.1:" + serverPort;
				Animator.enableEvent = "onShowMenuAnimationComplete";
				Animator.clipEvents["MenuHide"] = "onCloseMenuAnimationComplete";
				Animator.clipEvents["GachaResultMenuShow"] = "onShowMenuAnimationComplete";
			}
			Engine.Reset();
			PlaceScene();
			Engine.Step();
		}

		/// The portal's demo scene: an object carrying GnDemo and nothing else (the start's argument "gndemo").
		public static void LaunchPortalDemo()
		{
			Engine.Reset();
			sceneRoots.Clear();
			sceneRoots.Add(new GameObject("GnDemo"));
			sceneRoots[0].AddComponent<GnDemo>();
			Engine.Step();
		}

		static void PlaceScene()
		{
			// Tagged MainCamera so Camera.main, which ScreenPointOf and Show use for screen
			// points, finds it.
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographic = true;

			List<GameObject> placed = new List<GameObject>();
			foreach (string name in Roots)
			{
				Type type = GameCode.GetType(name);
				// A name with no type in the game assembly is skipped, so placed can hold fewer
				// roots than Roots lists.
				if (type == null) continue;
				GameObject root = new GameObject(name);
				root.isPlaceholder = true;
				// Roots stay inactive while components are added, filled and wired, and become
				// active only in the last loop, in Roots order.
				root.SetActive(false);
				root.AddComponent(type);
				placed.Add(root);
			}
			// Prepare comes before Fill because it sets the array lengths for it, and Place comes
			// after because it rewires filled fields.
			SceneObjects.Prepare(placed);
			foreach (GameObject root in placed) Engine.Fill(root);
			SceneObjects.Place(placed);
			foreach (GameObject root in placed) root.SetActive(true);
			// Replaced only once the new roots exist; Click counts game components only under
			// these roots.
			sceneRoots.Clear();
			sceneRoots.AddRange(placed);
		}

		public static string Command(string line)
		{
			// Empty entries are dropped, so "tap  10   20" gives three words; a blank line returns
			// an empty reply.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			StringBuilder output = new StringBuilder();
			Action<string> console = Engine.Log;
			// Engine log lines during the command go into the reply; the finally restores the
			// previous logger even when the command throws.
			Engine.Log = s => output.AppendLine(s);
			try
			{
				switch (words[0])
				{
					case "wait": Engine.Run(Num(words, 1)); break;
					case "tap":
						// Three or more words read X and Y; otherwise the second word names an
						// active object. A tap is a drag that starts and ends at one point.
						Vector3 point = words.Length > 2 ? new Vector3(Num(words, 1), Num(words, 2), 0) : ScreenPointOf(words[1]);
						Drag(point, point);
						break;
					case "drag": Drag(new Vector3(Num(words, 1), Num(words, 2), 0), new Vector3(Num(words, 3), Num(words, 4), 0)); break;
					case "click": Click(words[1], words.Length > 2 ? words[2] : null); break;
					case "key":
						// Names other than "escape" parse case-insensitively as KeyCode names, so
						// "key return" presses KeyCode.Return.
						Engine.PressKey(words[1] == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
						Engine.Step();
						break;
					case "type":
						// Tried as a slider, then a toggle, then an InputField: a slider takes the
						// number in the third word only, a toggle needs true or false, and text
						// joins every later word with single spaces.
						GameObject field = GameObject.Find(words[1]) ?? throw new ArgumentException("no active object named " + words[1]);
						string value = string.Join(" ", words.Skip(2));
						Slider slider = field.GetComponents<Slider>().FirstOrDefault();
						Toggle checkbox = field.GetComponents<Toggle>().FirstOrDefault();
						if (slider != null) slider.value = Num(words, 2);
						else if (checkbox != null) checkbox.isOn = bool.Parse(value);
						else field.GetComponent<InputField>().text = value;
						Engine.Step();
						break;
					case "show": Show(words.Length > 1 ? words[1] : null, output); break;
					default: output.AppendLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				// Any failure, such as a missing word or an unparsable number, becomes one error
				// line instead of ending the loop; exceptions from a clicked handler arrive
				// wrapped by reflection and are unwrapped.
				output.AppendLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
			}
			finally
			{
				Engine.Log = console;
			}
			return output.ToString();
		}

		static float Num(string[] words, int index)
		{
			// Invariant culture makes "1.5" parse the same under any system locale.
			return float.Parse(words[index], CultureInfo.InvariantCulture);
		}

		static Vector3 ScreenPointOf(string name)
		{
			GameObject target = GameObject.Find(name);
			if (target == null) throw new ArgumentException("no active object named " + name);
			return Camera.main.WorldToScreenPoint(target.transform.position);
		}

		// A press at from, moved to to over a few frames, then released.
		static void Drag(Vector3 from, Vector3 to)
		{
			// Six steps give seven pressed frames at 0, 1/6 through 1 of the way, then an eighth
			// frame releases at to; a tap holds still for all seven.
			const int steps = 6;
			for (int i = 0; i <= steps; i++)
			{
				Engine.SetMouse(Vector3.Lerp(from, to, i / (float)steps), true);
				Engine.Step();
			}
			Engine.SetMouse(to, false);
			Engine.Step();
		}

		// What a scene-wired button does: call the handler on the active object of that type that is on
		// screen, the first or (Type#N) the Nth in the order show lists them. The portal's own screen is
		// its stand-in's.
		static void Click(string target, string arg)
		{
			// The last dot splits type from method, so "GachaMenu#2.OnClose" gives type GachaMenu,
			// number 2 and method OnClose; a target with no dot makes Substring throw.
			int dot = target.LastIndexOf('.');
			string[] typeAndNumber = target.Substring(0, dot).Split('#');
			Type type = GameCode.GetType(typeAndNumber[0]) ?? typeof(Calbevia).Assembly.GetType(typeAndNumber[0]) ?? throw new ArgumentException("no type " + target);
			int number = typeAndNumber.Length > 1 ? int.Parse(typeAndNumber[1]) : 1;
			// Game components count only under the current scene roots; components from the other
			// assembly are not filtered. Number is 1-based, and too few matches give null and the
			// error.
			Component component = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
				.Where(c => type.Assembly != GameCode || sceneRoots.Contains(c.transform.root.gameObject))
				.ElementAtOrDefault(number - 1) ?? throw new ArgumentException("no active " + type.Name + (number > 1 ? " #" + number : ""));
			// Methods of any visibility match by name and by taking one parameter when an argument
			// is given, none otherwise; the first match is used.
			MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1))
				.FirstOrDefault() ?? throw new ArgumentException("no handler " + target);
			object[] args = arg == null ? new object[0] : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
			method.Invoke(component, args);
			// One frame runs after the handler so its effects show before the next command.
			Engine.Step();
		}

		static object Convert(string value, Type type)
		{
			// Enums parse case-insensitively, strings pass through, Component parameters take the
			// named active object's component, and the rest use ChangeType, so "3" becomes 3 for
			// an int.
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (type == typeof(string)) return value;
			if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(value)?.GetComponent(type) ?? throw new ArgumentException("no active " + value);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// The active objects with their texts and sprite names.
		static void Show(string under, StringBuilder output)
		{
			// Listed in Engine.AllObjects order; an under name narrows the list to that object's
			// subtree.
			IEnumerable<GameObject> objects = Engine.AllObjects.Where(o => o.activeInHierarchy);
			if (under != null)
			{
				GameObject root = GameObject.Find(under);
				if (root == null) { output.AppendLine("no active object named " + under); return; }
				objects = objects.Where(o => o.transform.IsChildOf(root.transform));
			}
			foreach (GameObject o in objects)
			{
				List<string> parts = new List<string>();
				foreach (Text text in o.GetComponents<Text>()) if (!string.IsNullOrEmpty(text.text)) parts.Add("\"" + text.text.Replace("\n", " ") + "\"");
				foreach (Image image in o.GetComponents<Image>()) if (image.sprite != null) parts.Add("[" + image.sprite.name + "]");
				foreach (SpriteRenderer sprite in o.GetComponents<SpriteRenderer>()) if (sprite.sprite != null) parts.Add("[" + sprite.sprite.name + "]");
				// Objects with no non-empty text and no sprite are left out.
				if (parts.Count == 0) continue;
				// where to tap a world object (a board cell, a stage on the map)
				if (o.GetComponents<SpriteRenderer>().Length > 0 && o.GetComponents<BoxCollider>().Length > 0)
				{
					Vector3 at = Camera.main.WorldToScreenPoint(o.transform.position);
					// Rounded to whole numbers in the form "tap X Y" takes, so a listed position
					// can be tapped directly.
					parts.Add(string.Format(CultureInfo.InvariantCulture, "at {0:0} {1:0}", at.x, at.y));
				}
				output.AppendLine(PathOf(o.transform) + ": " + string.Join(" ", parts));
			}
		}

		static string PathOf(Transform t)
		{
			// Joined from the root down, as in "Match3Scene/resourcePanel"; siblings with one name
			// give the same path.
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
