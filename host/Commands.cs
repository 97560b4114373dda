// The host's commands: what a player does at the keyboard, mouse and screen, one line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Runs the host's commands against the running game:
	/// <c>frames N</c>, <c>key KEY[+KEY...] [N]</c>, <c>mouse X Y</c>, <c>button B [N]</c>, <c>axis NAME VALUE [N]</c>,
	/// <c>send OBJECT METHOD [ARG]</c>, <c>set OBJECT VALUE</c>, <c>click BUTTON</c>, <c>screen</c>, <c>quit</c>.
	/// </summary>
	public class Commands
	{
		private readonly TextWriter _output;

		/// <summary>
		/// The project's Input Manager: the left stick also drives "Horizontal" and "Vertical", the axes the
		/// gamepad flies the ship with.
		/// </summary>
		private static readonly Dictionary<string, string> s_sameControl = new Dictionary<string, string>
		{
			{ "Left Stick X Axis", "Horizontal" },
			{ "Left Stick Y Axis", "Vertical" },
		};

		public Commands(TextWriter output)
		{
			_output = output;
		}

		/// <summary>
		/// True once <c>quit</c> was given or the game called Application.Quit.
		/// </summary>
		public bool Done { get; private set; }

		/// <summary>
		/// Runs one command line; blank lines and lines starting with '#' do nothing.
		/// </summary>
		public void Run(string line)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return;
			}
			try
			{
				switch (words[0])
				{
					case "frames":
						Frames(Count(words, 1, 1));
						break;
					case "key":
						// Keys held together are joined by '+', e.g. LeftAlt+Mouse1.
						Hold(Array.ConvertAll(words[1].Split('+'), k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)), Count(words, 2, 1));
						break;
					case "mouse":
						Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
						break;
					case "button":
						Hold(KeyCode.Mouse0 + Count(words, 1, 0), Count(words, 2, 1));
						break;
					case "axis":
						// The axis's name may hold spaces: it runs up to the first number, the value.
						int value = Array.FindIndex(words, 2, word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
						HoldAxis(string.Join(" ", words, 1, value - 1), Number(words[value]), Count(words, value + 1, 1));
						break;
					case "send":
						Send(words[1], words[2], words.Length > 3 ? Rest(line, 3) : null);
						break;
					case "set":
						Set(words[1], words.Length > 2 ? Rest(line, 2) : string.Empty);
						break;
					case "screen":
						Screen();
						break;
					case "click":
						Click(Rest(line, 1));
						break;
					case "quit":
						Done = true;
						break;
					default:
						_output.WriteLine("Unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
			{
				_output.WriteLine("Bad command '" + line.Trim() + "': " + e.Message);
			}
			catch (Exception e)
			{
				// A handler that fails is logged, as the engine logs a failing UI event, and the game goes on.
				Debug.LogException(e);
			}
			Done |= EngineLoop.QuitRequested;
		}

		/// <summary>
		/// Runs n frames, fewer if the game quits.
		/// </summary>
		public void Frames(int n)
		{
			for (int i = 0; i < n && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.Frame();
			}
		}

		/// <summary>
		/// Holds a key (or mouse button) down for n frames, then lets it go.
		/// </summary>
		public void Hold(KeyCode key, int frames)
		{
			Hold(new[] { key }, frames);
		}

		/// <summary>
		/// Holds the keys down together for n frames, then lets them go.
		/// </summary>
		public void Hold(KeyCode[] keys, int frames)
		{
			Array.ForEach(keys, key => Input.SetKey(key, true));
			Frames(frames);
			Array.ForEach(keys, key => Input.SetKey(key, false));
		}

		/// <summary>
		/// Holds a named axis (and the axes read from the same control) at the value for n frames, then lets it go.
		/// </summary>
		public void HoldAxis(string axis, float value, int frames)
		{
			string[] axes = s_sameControl.TryGetValue(axis, out string same) ? new[] { axis, same } : new[] { axis };
			Array.ForEach(axes, name => Input.SetAxis(name, value));
			Frames(frames);
			Array.ForEach(axes, name => Input.SetAxis(name, 0f));
		}

		/// <summary>
		/// What a control wired to OBJECT.METHOD does: the method is sent to the object, with the
		/// argument converted to its parameter (a component parameter is looked up on the object of
		/// that name).
		/// </summary>
		public void Send(string objectName, string method, string text)
		{
			GameObject target = Find(objectName);
			if (target == null)
			{
				return;
			}
			object argument = text;
			Type parameter = ParameterOf(target, method);
			if (argument != null && parameter != null && typeof(Component).IsAssignableFrom(parameter))
			{
				GameObject holder = Find((string)argument);
				argument = holder == null ? null : holder.GetComponent(parameter);
			}
			target.SendMessage(method, argument);
		}

		/// <summary>
		/// Clicks a button as a player does: the first active Button, in hierarchy order, on an object of
		/// that name, else the first whose label (a text widget on it or under it) reads that text. A button
		/// that is not interactable (itself or through a CanvasGroup above it) is not clicked.
		/// </summary>
		public void Click(string text)
		{
			var buttons = new System.Collections.Generic.List<Button>();
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
			{
				buttons.AddRange(root.GetComponentsInChildren<Button>());
			}
			Button button = buttons.Find(b => b.name == text)
				?? buttons.Find(b => Array.Exists(b.GetComponentsInChildren<TMP_Text>(), label => label.text == text));
			if (button == null)
			{
				_output.WriteLine("No active button " + text);
			}
			else if (!button.IsInteractable())
			{
				_output.WriteLine("Button " + text + " is not interactable");
			}
			else
			{
				button.onClick.Invoke();
			}
		}

		/// <summary>
		/// Types into or sets the widget on the object, raising its events as a player's input does.
		/// </summary>
		public void Set(string objectName, string value)
		{
			GameObject target = Find(objectName);
			if (target == null)
			{
				return;
			}
			TMP_InputField input = target.GetComponent<TMP_InputField>();
			Slider slider = target.GetComponent<Slider>();
			TMP_Dropdown dropdown = target.GetComponent<TMP_Dropdown>();
			Toggle toggle = target.GetComponent<Toggle>();
			if (input != null)
			{
				input.text = value;
				input.onEndEdit.Invoke(value);
			}
			else if (slider != null)
			{
				slider.value = Number(value);
			}
			else if (dropdown != null)
			{
				int index = dropdown.options.FindIndex(option => option.text == value);
				dropdown.value = index >= 0 ? index : int.Parse(value, CultureInfo.InvariantCulture);
			}
			else if (toggle != null)
			{
				toggle.isOn = bool.Parse(value);
			}
			else
			{
				_output.WriteLine("No input field, slider, dropdown or toggle on " + objectName);
			}
		}

		/// <summary>
		/// Prints the text of every active text widget, in hierarchy order, as "parent/object: text" (not
		/// those faded out by a CanvasGroup at alpha 0).
		/// </summary>
		public void Screen()
		{
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
			{
				Print(root.transform);
			}
		}

		/// <summary>
		/// The screen's text as Screen prints it.
		/// </summary>
		public static string ScreenText()
		{
			var text = new StringWriter();
			new Commands(text).Screen();
			return text.ToString();
		}

		private void Print(Transform t)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (!t.gameObject.activeInHierarchy || (group != null && group.enabled && group.alpha <= 0f))
			{
				return;
			}
			foreach (Component c in t.GetComponents<Component>())
			{
				string text = c is TMP_Text tmp && tmp.enabled ? tmp.text : c is Text ui && ui.enabled ? ui.text : null;
				if (!string.IsNullOrEmpty(text))
				{
					string name = t.parent == null ? t.name : t.parent.name + "/" + t.name;
					_output.WriteLine(name + ": " + text.Replace("\n", " / "));
				}
			}
			foreach (Transform child in t)
			{
				Print(child);
			}
		}

		private GameObject Find(string name)
		{
			GameObject found = GameObject.Find(name);
			if (found == null)
			{
				_output.WriteLine("No active object " + name);
			}
			return found;
		}

		private static Type ParameterOf(GameObject target, string method)
		{
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
			{
				foreach (MethodInfo m in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == method && m.GetParameters().Length == 1)
					{
						return m.GetParameters()[0].ParameterType;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The line after its first n words.
		/// </summary>
		private static string Rest(string line, int n)
		{
			return line.Trim().Split((char[])null, n + 1, StringSplitOptions.RemoveEmptyEntries)[n].Trim();
		}

		private static int Count(string[] words, int index, int fallback)
		{
			return words.Length > index ? int.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
		}

		private static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
