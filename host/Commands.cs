using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// A player's touches and what a screen shows, as typed commands: click, type, tap, hold, drag,
	/// wait, show and quit. Each command runs the frames that follow it until the game has handled its replies.
	/// </summary>
	public class Commands
	{
		/// <summary>Game seconds of one frame.</summary>
		private const float Frame = 0.1f;

		/// <summary>Game seconds a held finger rests on its object.</summary>
		private const float HoldSeconds = 2f;

		/// <summary>Game seconds a command's frames may run at most before the next command.</summary>
		private const float MaxSettle = 30f;

		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private readonly TextWriter output;

		/// <summary>Set once the game has quit (Application.Quit).</summary>
		private bool quit;

		public Commands(TextWriter output)
		{
			this.output = output;
			Application.quitting += () => quit = true;
		}

		/// <summary>Runs one command line; false once the program should end: quit typed, or the game quit.</summary>
		public bool Run(string line)
		{
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return true;
			}
			string[] parts = line.Split(new[] { ' ' }, 2);
			string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "click":
					Click(argument);
					break;
				case "type":
					Type(argument);
					break;
				case "tap":
					Tap(argument);
					break;
				case "hold":
					Hold(argument);
					break;
				case "drag":
					Drag(argument);
					break;
				case "wait":
					Wait(float.Parse(argument, CultureInfo.InvariantCulture));
					break;
				case "show":
					Show();
					break;
				case "quit":
					return false;
				default:
					output.WriteLine("unknown command: " + parts[0] + " (click, type, tap, hold, drag, wait, show, quit)");
					break;
			}
			output.Flush();
			return !quit;
		}

		/// <summary>
		/// Runs the frames of the start: until the farm is loaded and the loading screen has gone.
		/// </summary>
		public void Start()
		{
			for (float time = 0f; time < 60f && !(GameManager.GameInitialized && !GameManager.GetGUIElement<GUILoading>().gameObject.activeSelf); time += Frame)
			{
				Engine.Step(Frame);
			}
			Settle();
		}

		/// <summary>
		/// Runs frames until the network queue has been idle for a few frames, so every reply of
		/// the last touch has been handled.
		/// </summary>
		public void Settle()
		{
			int idleFrames = 0;
			// The queue stays idle for a second and a half, for the fades and short delays that the
			// last reply starts.
			for (float time = 0f; time < MaxSettle && idleFrames < 15; time += Frame)
			{
				Engine.Step(Frame);
				bool busy = NetworkManager.Instance != null && (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress);
				idleFrames = busy ? 0 : idleFrames + 1;
			}
		}

		/// <summary>"Window.OnClickX", "Window#2.OnClickX" (the third open instance) or "Window.OnClickX#2" (its third button calling the handler).</summary>
		private void Click(string argument)
		{
			int dot = argument.LastIndexOf('.');
			MonoBehaviour target = dot > 0 ? FindOpen(argument.Substring(0, dot)) : null;
			if (target == null)
			{
				return;
			}
			string handler = Numbered(argument.Substring(dot + 1), out int buttonIndex);
			// A toggle whose onChange calls the handler, or the toggle held in the field named, flips.
			UIToggle toggle = target.GetComponentsInChildren<UIToggle>(true)
				.FirstOrDefault(obj => obj.onChange.Exists(call => call.target == target && call.methodName == handler)) ?? Field(target, handler) as UIToggle;
			if (toggle == null && target.GetType().GetMethods(AnyInstance).All(method => method.Name != handler))
			{
				output.WriteLine(target.GetType().Name + " has no handler " + handler);
				return;
			}
			// A widget whose own OnClick is the handler takes the touch itself; any other handler
			// sits behind a button.
			GameObject pressed = toggle != null ? toggle.gameObject : target.gameObject;
			if (toggle == null && handler != "OnClick")
			{
				UIButton button = Buttons.For(target, handler, buttonIndex);
				if (!button.isEnabled)
				{
					output.WriteLine("button " + button.name + " is disabled");
					return;
				}
				pressed = button.gameObject;
			}
			// NGUI's touch: pressed, released, clicked.
			pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Settle();
		}

		/// <summary>"Window.field text": the text goes into the UIInput held in that field.</summary>
		private void Type(string argument)
		{
			string[] parts = argument.Split(new[] { ' ' }, 2);
			int dot = parts[0].LastIndexOf('.');
			MonoBehaviour target = dot > 0 ? FindOpen(parts[0].Substring(0, dot)) : null;
			if (target == null)
			{
				return;
			}
			string fieldName = parts[0].Substring(dot + 1);
			if (!(Field(target, fieldName) is UIInput input))
			{
				output.WriteLine(target.GetType().Name + " has no input field " + fieldName);
				return;
			}
			input.value = parts.Length > 1 ? parts[1] : string.Empty;
			input.Submit();
			Settle();
		}

		/// <summary>The value of the window's field of that name, or null.</summary>
		private static object Field(MonoBehaviour target, string name)
		{
			FieldInfo field = null;
			for (Type type = target.GetType(); type != null && field == null; type = type.BaseType)
			{
				field = type.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
			}
			return field?.GetValue(target);
		}

		/// <summary>"Name" or "Name#2": a tap on the world object of that name.</summary>
		private void Tap(string argument)
		{
			GameObject target = WorldObject(argument);
			if (target != null)
			{
				Engine.Tap(target);
				Touch();
			}
		}

		/// <summary>"Name": a finger held still on the world object for a few seconds, then lifted.</summary>
		private void Hold(string argument)
		{
			GameObject target = WorldObject(argument);
			if (target != null)
			{
				Engine.Hold(target, (int)(HoldSeconds / Frame));
				Touch();
			}
		}

		/// <summary>"Name X Z": a finger pressed on the world object, moved to the floor point (X, Z), lifted there.</summary>
		private void Drag(string argument)
		{
			string[] parts = argument.Split(' ');
			GameObject target = parts.Length == 3 ? WorldObject(parts[0]) : null;
			if (parts.Length != 3)
			{
				output.WriteLine("drag needs a name and a floor point: drag Name X Z");
			}
			if (target != null)
			{
				Engine.Drag(target, new Vector3(float.Parse(parts[1], CultureInfo.InvariantCulture), 0f, float.Parse(parts[2], CultureInfo.InvariantCulture)));
				Touch();
			}
		}

		/// <summary>Runs the frames of the touch, then those of its replies.</summary>
		private void Touch()
		{
			while (Engine.Touching)
			{
				Engine.Step(Frame);
			}
			Settle();
		}

		private GameObject WorldObject(string argument)
		{
			string name = Numbered(argument, out int index);
			List<GameObject> found = UnityEngine.Object.FindObjectsOfType<Transform>()
				.Select(transform => transform.gameObject)
				.Where(gameObject => gameObject.name == name)
				.ToList();
			if (index >= found.Count)
			{
				output.WriteLine("nothing named " + argument + " on the screen");
				return null;
			}
			return found[index];
		}

		private void Wait(float seconds)
		{
			for (float left = seconds; left > 0f; left -= Frame)
			{
				Engine.Step(Math.Min(left, Frame));
			}
			Settle();
		}

		/// <summary>Each open window with its labels, sprites, toggles, buttons and bars, then the world's objects.</summary>
		private void Show()
		{
			output.WriteLine("== windows");
			foreach (GUIBase window in UnityEngine.Object.FindObjectsOfType<GUIBase>())
			{
				if (window.transform.parent != null && window.transform.parent.GetComponentInParent<GUIBase>() != null)
				{
					continue;
				}
				output.WriteLine("[" + window.GetType().Name + "]");
				foreach (Component widget in window.GetComponentsInChildren<Component>())
				{
					if (widget is UILabel label && !string.IsNullOrEmpty(label.text))
					{
						output.WriteLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
					}
					else if (widget is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName))
					{
						output.WriteLine("  " + sprite.name + " (sprite): " + sprite.spriteName);
					}
					else if (widget is UIToggle toggle)
					{
						output.WriteLine("  " + toggle.name + " (toggle): " + (toggle.value ? "on" : "off"));
					}
					else if (widget is UIButton button)
					{
						output.WriteLine("  " + button.name + " (button): " + (button.isEnabled ? "enabled" : "disabled"));
					}
					else if (widget is UISimpleBar bar)
					{
						output.WriteLine("  " + bar.name + " (bar): " + bar.CurrentValue + "/" + bar.MaxValue);
					}
				}
			}

			foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
			{
				output.WriteLine("[Popup] " + popup.Label.text.Replace("\n", " / "));
				foreach (Popup.ButtonScripts button in popup.Buttons.Where(obj => obj.ButtonScript != null))
				{
					output.WriteLine("  " + button.LabelScript.text + " (button): " + string.Join(", ", button.ButtonScript.onClick.Select(call => call.target.GetType().Name + "." + call.methodName)));
				}
			}

			output.WriteLine("== world");
			foreach (Building building in UnityEngine.Object.FindObjectsOfType<Building>())
			{
				BuildingManager.BuildingData data = building.Data;
				string line = building.name + "  " + building.GetType().Name;
				if (data != null)
				{
					line += "  id=" + data.ID + " type=" + data.Type + " \"" + data.Name + "\" at (" + data.Coords.x + "," + data.Coords.y + ")"
						+ (data.Rotation != 0 ? " turned " + data.Rotation : string.Empty);
					ProductionManager.Animal animals = building is BuildingStable ? ProductionManager.Animals?.Find(obj => obj.BuildingID == data.ID) : null;
					if (animals != null)
					{
						int fat = building.GetComponentsInChildren<Animal>().Count(obj => obj.IsFat);
						line += "  animals=" + animals.Amount + (fat > 0 ? " (" + fat + " fat)" : string.Empty);
					}
					DecorationManager.Decoration decoration = DecorationManager.Decorations?.Find(obj => obj.BuildingID == data.ID);
					if (decoration != null)
					{
						line += "  [" + (decoration.Duration > 0 ? Math.Ceiling(decoration.Duration) + "s" : "ready")
							+ (decoration is DecorationManager.TreeDecoration tree ? ", harvests left " + tree.CyclesRemaining : string.Empty)
							+ (decoration is DecorationManager.RefillableDecoration refillable ? ", used " + refillable.Cycles + "/" + refillable.CyclesMax : string.Empty) + "]";
					}
					foreach (ProductionManager.Production production in ProductionManager.Productions?.Where(obj => obj.BuildingID == data.ID) ?? Enumerable.Empty<ProductionManager.Production>())
					{
						string item = ProductionManager.Items?.Find(obj => obj.ItemID == production.ItemID)?.Name ?? production.ItemID.ToString();
						line += "  [" + item + (production.Duration > 0 ? " " + Math.Ceiling(production.Duration) + "s" : " ready") + "]";
					}
				}
				if (building is BuildingGift gift && !string.IsNullOrEmpty(gift.Gift?.GiverName))
				{
					line += "  from " + gift.Gift.GiverName;
				}
				if (building.finishedDisplay != null)
				{
					line += "  (badge)";
				}
				output.WriteLine(line);
			}
			foreach (Extension extension in UnityEngine.Object.FindObjectsOfType<Extension>())
			{
				ExtensionManager.ExtensionData data = extension.Data;
				output.WriteLine(extension.name + "  Extension" + (data == null ? string.Empty : "  id=" + data.ID + (data.Owned ? " owned" : data.Purchasable && data.HasOwnedNeighbour ? " for sale" : " closed")));
			}
			// The helpers: idle on the farm, or at work in a building.
			foreach (ServantDisplay servant in UnityEngine.Object.FindObjectsOfType<ServantDisplay>())
			{
				output.WriteLine(servant.name + "  helper" + (servant.Data.IsIdle ? " idle" : " at id=" + servant.Data.BuildingID));
			}
			// The badges shown over the world's objects (a harvest, money waiting, a mole up), with their text.
			foreach (UIObjectInfoDisplay badge in UnityEngine.Object.FindObjectsOfType<UIObjectInfoDisplay>())
			{
				if (badge.Target != null)
				{
					string text = string.Join(" ", badge.GetComponentsInChildren<UILabel>().Select(label => label.text).Where(label => !string.IsNullOrEmpty(label)));
					output.WriteLine(badge.name + "  over " + badge.Target.name + (text.Length > 0 ? "  " + text : string.Empty));
				}
			}
		}

		/// <summary>"Name#2" names the third of that name; a plain "Name" the first.</summary>
		private static string Numbered(string reference, out int index)
		{
			int hash = reference.LastIndexOf('#');
			index = hash > 0 ? int.Parse(reference.Substring(hash + 1), CultureInfo.InvariantCulture) : 0;
			return hash > 0 ? reference.Substring(0, hash) : reference;
		}

		/// <summary>The open instance of a class named "Window" or "Window#n".</summary>
		private MonoBehaviour FindOpen(string reference)
		{
			string typeName = Numbered(reference, out int index);
			List<MonoBehaviour> open = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
				.Where(behaviour => behaviour.GetType().Name == typeName)
				.ToList();
			if (open.Count == 0)
			{
				// An object the game names itself (the HUD's Calendar_1): its first behaviour.
				open = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
					.Where(behaviour => behaviour.gameObject.name == typeName && behaviour.GetComponents<MonoBehaviour>()[0] == behaviour)
					.ToList();
			}
			if (index >= open.Count)
			{
				output.WriteLine("no open " + reference);
				return null;
			}
			return open[index];
		}
	}
}
