// The host's scene-building helpers: objects as the editor leaves them in a scene or prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds scenes and prefabs the way the editor leaves them: a tree is made inactive, its inspector
	/// data set, then Finish fills what Unity's serializer would never leave null (strings, lists,
	/// arrays, [Serializable] classes, events, Odin dictionaries), gives every widget reference that
	/// nothing else filled a blank widget, names the animation events of each Animator trigger, and only
	/// then activates it, so every Awake sees its inspector data.
	/// </summary>
	public static class Build
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Animation events: the trigger an Animator takes -> the method its animation calls at the end.
		/// </summary>
		private static readonly KeyValuePair<string, string>[] AnimationEvents =
		{
			new KeyValuePair<string, string>("SHOW", "OpenComplete"),
			new KeyValuePair<string, string>("HIDE", "CloseComplete"),
		};

		/// <summary>
		/// A root object of a scene, inactive until Finish.
		/// </summary>
		public static GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// A prefab asset (not in the scene); Finish it like a scene tree.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			return GameObject.CreatePrefab(name);
		}

		public static GameObject Child(GameObject parent, string name, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// A child object holding a T (and the other components given, first), named after it.
		/// </summary>
		public static T Child<T>(GameObject parent, string name, params Type[] others) where T : Component
		{
			GameObject go = Child(parent, name);
			foreach (Type type in others)
			{
				go.AddComponent(type);
			}
			return go.AddComponent<T>();
		}

		/// <summary>
		/// A text widget showing the text it was given in the scene.
		/// </summary>
		public static TextMeshProUGUI Text(GameObject parent, string name, string text)
		{
			TextMeshProUGUI label = Child<TextMeshProUGUI>(parent, name);
			label.text = text;
			return label;
		}

		/// <summary>
		/// A text widget localized as sourceId.localizeId by the UILocalizationSource above it.
		/// </summary>
		public static TextMeshLocalizer Label(GameObject parent, string name, string localizeId, string text)
		{
			TextMeshProUGUI label = Text(parent, name, text);
			TextMeshLocalizer localizer = label.gameObject.AddComponent<TextMeshLocalizer>();
			localizer.localizeId = localizeId;
			return localizer;
		}

		/// <summary>
		/// A button whose click runs the action (what the scene wires in its onClick list).
		/// </summary>
		public static UIButton Button(GameObject parent, string name, string localizeId, string text, UnityAction onClick)
		{
			UIButton button = Child<UIButton>(parent, name, typeof(Button));
			button.Button.onClick.AddListener(onClick);
			button.buttonLabel = Label(button.gameObject, "Label", localizeId, text).TextMesh;
			return button;
		}

		/// <summary>
		/// Completes a tree built inactive (see the class summary) and activates it; prefabs stay assets.
		/// </summary>
		public static void Finish(GameObject root, bool activate = true)
		{
			var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
			FinishTree(root, seen);
			if (activate)
			{
				root.SetActive(true);
			}
		}

		private static void FinishTree(GameObject go, HashSet<object> seen)
		{
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				if (IsGameType(behaviour.GetType()))
				{
					FillObject(behaviour, behaviour.GetType(), go, seen, 0);
				}
			}
			NameAnimationEvents(go);
			foreach (Transform child in new List<Transform>(ChildrenOf(go)))
			{
				FinishTree(child.gameObject, seen);
			}
		}

		private static IEnumerable<Transform> ChildrenOf(GameObject go)
		{
			foreach (Transform child in go.transform)
			{
				yield return child;
			}
		}

		/// <summary>
		/// A script with the methods an animation calls at its end gets an Animator on its object, and
		/// the object's Animator names them for its triggers.
		/// </summary>
		private static void NameAnimationEvents(GameObject go)
		{
			foreach (KeyValuePair<string, string> animationEvent in AnimationEvents)
			{
				if (!HasMethod(go, animationEvent.Value))
				{
					continue;
				}
				Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
				if (!animator.events.ContainsKey(animationEvent.Key))
				{
					animator.events[animationEvent.Key] = animationEvent.Value;
				}
			}
		}

		private static bool HasMethod(GameObject go, string method)
		{
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				for (Type t = behaviour.GetType(); t != null && IsGameType(t); t = t.BaseType)
				{
					if (t.GetMethod(method, Fields | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Fills the serialized fields of a script or of a [Serializable] object inside it.
		/// </summary>
		private static void FillObject(object target, Type type, GameObject owner, HashSet<object> seen, int depth)
		{
			if (depth > 6 || !seen.Add(target))
			{
				return;
			}
			UnityEngine.Object.FillSerializedFields(target);
			// The content panel first, so the blank widgets can go into it.
			List<FieldInfo> fields = SerializedFields(type);
			fields.Sort((a, b) => (b.FieldType == typeof(CanvasGroup)).CompareTo(a.FieldType == typeof(CanvasGroup)));
			foreach (FieldInfo field in fields)
			{
				object value = field.GetValue(target);
				if (value == null || (value is UnityEngine.Object o && o == null))
				{
					object made = Blank(field, owner);
					if (made != null)
					{
						field.SetValue(target, made);
						value = made;
					}
				}
				if (value != null && !(value is UnityEngine.Object) && IsSerializableClass(value.GetType()))
				{
					FillObject(value, value.GetType(), owner, seen, depth + 1);
				}
				else if (value is IList list && !(value is Array && value.GetType().GetElementType().IsValueType))
				{
					foreach (object item in list)
					{
						if (item != null && !(item is UnityEngine.Object) && IsSerializableClass(item.GetType()))
						{
							FillObject(item, item.GetType(), owner, seen, depth + 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// A blank widget or asset for a reference the scene left empty, or null (the engine fills the
		/// other serialized fields).
		/// </summary>
		private static object Blank(FieldInfo field, GameObject owner)
		{
			Type type = field.FieldType;
			if (typeof(Component).IsAssignableFrom(type))
			{
				return BlankWidget(type, field.Name, owner);
			}
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				return BlankAsset(type);
			}
			return null;
		}

		/// <summary>
		/// A blank widget for a reference the scene left empty: engine and UI parts (and the game's own
		/// plain UI helpers) get a new child object named after the field; an Animator goes on the
		/// object itself. Transforms, physics parts and the game's scripts are left empty.
		/// </summary>
		private static Component BlankWidget(Type type, string name, GameObject owner)
		{
			if (type == typeof(Transform) || typeof(Rigidbody).IsAssignableFrom(type) || typeof(Collider).IsAssignableFrom(type))
			{
				return null;
			}
			if (type == typeof(Animator))
			{
				return owner.GetComponent<Animator>() ?? owner.AddComponent<Animator>();
			}
			bool widget = type.Assembly == typeof(GameObject).Assembly && !(type.Namespace ?? string.Empty).StartsWith("PixelCrushers");
			bool helper = type == typeof(CanvasFader) || type == typeof(UIButton) || type == typeof(TextMeshLocalizer);
			if (!widget && !helper)
			{
				return null;
			}
			if (type == typeof(TMP_Text))
			{
				type = typeof(TextMeshProUGUI);
			}
			else if (type == typeof(Graphic) || type == typeof(MaskableGraphic))
			{
				type = typeof(Image);
			}
			if (type.IsAbstract)
			{
				return null;
			}
			GameObject go = Child(ContentOf(owner), name);
			if (type == typeof(UIButton))
			{
				go.AddComponent<Button>();
			}
			else if (type == typeof(TextMeshLocalizer))
			{
				go.AddComponent<TextMeshProUGUI>();
			}
			Component widgetPart = go.AddComponent(type);
			if (widgetPart is TMP_InputField field)
			{
				field.textComponent = Child<TextMeshProUGUI>(go, "Text");
			}
			else if (widgetPart is TMP_Dropdown dropdown)
			{
				dropdown.captionText = Child<TextMeshProUGUI>(go, "Label");
			}
			return widgetPart;
		}

		/// <summary>
		/// Blank widgets go into the object's content panel (a CanvasGroup child that one of its scripts
		/// shows and hides), else onto the object.
		/// </summary>
		private static GameObject ContentOf(GameObject owner)
		{
			foreach (MonoBehaviour behaviour in owner.GetComponents<MonoBehaviour>())
			{
				foreach (FieldInfo field in SerializedFields(behaviour.GetType()))
				{
					if (field.FieldType == typeof(CanvasGroup) && field.GetValue(behaviour) is CanvasGroup group && group != null
						&& group.transform.parent == owner.transform)
					{
						return group.gameObject;
					}
				}
			}
			return owner;
		}

		/// <summary>
		/// Blank art and data assets: sprites, textures, materials, clips, fonts, mixers.
		/// </summary>
		private static UnityEngine.Object BlankAsset(Type type)
		{
			if (type.Assembly != typeof(GameObject).Assembly || type == typeof(GameObject) || type.IsAbstract)
			{
				return type == typeof(Texture) ? new Texture2D(1, 1) : null;
			}
			if (type == typeof(Texture2D))
			{
				return new Texture2D(1, 1);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return ScriptableObject.CreateInstance(type);
			}
			return type.GetConstructor(Type.EmptyTypes) != null ? (UnityEngine.Object)Activator.CreateInstance(type) : null;
		}

		/// <summary>
		/// Fields Unity serializes: public ones and [SerializeField] ones, not static, const, readonly or
		/// [NonSerialized], up the class chain to the engine's own classes.
		/// </summary>
		private static List<FieldInfo> SerializedFields(Type type)
		{
			var fields = new List<FieldInfo>();
			for (Type t = type; t != null && IsGameType(t); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Fields | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
					{
						fields.Add(field);
					}
				}
			}
			return fields;
		}

		private static bool IsGameType(Type type)
		{
			return type.Assembly == typeof(GameManager).Assembly;
		}

		private static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && IsGameType(type) && !typeof(UnityEngine.Object).IsAssignableFrom(type);
		}
	}
}
