// Stand-in for the Unity engine's player loop: the live objects, the lifecycle messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, Invoke, Destroy at the
// end of the frame, scene loading through the host's builders and messages sent by name.
// The host drives it; the game's scripts only see the UnityEngine API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	public static class Engine
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(UnityEngine.Object obj, float due)> pendingDestroy = new List<(UnityEngine.Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string pendingScene;

		/// <summary>Seconds of game time that one frame lasts.</summary>
		public const float FrameTime = 1f / 30f;
		public static int FrameCount { get; private set; }
		/// <summary>The scene names of the build list, by build index.</summary>
		public static string[] BuildList = new string[0];
		/// <summary>Lays out a scene's objects by its name; the host sets it.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>What the scene's builder leaves to do once its objects have woken, as a scene's
		/// set-up that hides what it holds open at load.</summary>
		public static Action SceneSetUp;
		/// <summary>What Resources.Load finds, by path; the host fills it.</summary>
		public static readonly Dictionary<string, UnityEngine.Object> Resources = new Dictionary<string, UnityEngine.Object>();
		/// <summary>Objects made while true are prefabs: templates outside the scene.</summary>
		public static bool MakingAssets;
		public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public static bool QuitRequested;
		/// <summary>Exceptions thrown by scripts and Debug.LogError lines, as Unity's console keeps them.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static System.IO.TextWriter Log;
		public static string ActiveScene { get; private set; } = "";
		public static int ActiveSceneIndex { get; private set; } = -1;

		/// <summary>Forgets every object and starts over with a fresh clock (tests).</summary>
		public static void Reset()
		{
			foreach (var go in all) go.destroyed = true;
			all.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); Errors.Clear();
			pendingScene = null; building = 0; FrameCount = 0; QuitRequested = false;
			Time.Reset();
			UnityEngine.Input.Clear();
		}

		internal static void Register(GameObject go) { if (!go.isAsset) all.Add(go); }
		public static IEnumerable<GameObject> Live()
		{
			for (int i = 0; i < all.Count; i++) if (!all[i].destroyed) yield return all[i];
		}

		/// <summary>Runs a scene's builder and then wakes every object it made, as a scene load does.</summary>
		public static void LoadNow(string name)
		{
			foreach (var go in Live().Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
			var survivors = Live().ToList();
			ActiveScene = name;
			ActiveSceneIndex = Array.IndexOf(BuildList, name);
			building++;
			SceneSetUp = null;
			try { SceneBuilder?.Invoke(name); }
			finally { building--; }
			foreach (var go in Live().Where(g => g.transform.parent == null).ToList()) Wake(go);
			SceneSetUp?.Invoke();
			foreach (var go in survivors)
				foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) Call(c, "OnLevelWasLoaded", ActiveSceneIndex);
		}
		public static void RequestScene(string name)
		{
			if (Array.IndexOf(BuildList, name) < 0) throw new ArgumentException("Scene '" + name + "' is not in the build list");
			pendingScene = name;
		}

		/// <summary>One frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, then
		/// the destroys and the scene load that the frame asked for.</summary>
		public static void Frame()
		{
			FrameCount++;
			Time.Advance(FrameTime);
			foreach (var b in Behaviours().Where(b => !b.started).ToList())
			{
				if (!b.isActiveAndEnabled || b.destroyed || b.started) continue;
				b.started = true;
				if (Call(b, "Start", null) is IEnumerator routine) b.StartCoroutine(routine);
			}
			foreach (var name in new[] { "FixedUpdate", "Update" })
				foreach (var b in Behaviours().Where(b => b.started).ToList())
					if (b.isActiveAndEnabled) Call(b, name, null);
			foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (inv.owner) Call(inv.owner, inv.method, null);
			}
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.waiting()) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var b in Behaviours().Where(b => b.started).ToList())
				if (b.isActiveAndEnabled) Call(b, "LateUpdate", null);
			foreach (var d in pendingDestroy.Where(d => d.due <= Time.time).ToList())
			{
				pendingDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			all.RemoveAll(g => g.destroyed);
			UnityEngine.Input.Clear();
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (var go in Live())
				if (go.activeInHierarchy)
					foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
		}

		// Awake on first activation, then OnEnable for the enabled ones, over the active part of a tree.
		static void Wake(GameObject go)
		{
			if (building > 0 || go.isAsset || !go.activeInHierarchy) return;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
			foreach (Transform child in go.transform) Wake(child.gameObject);
		}
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable", null); }
		}
		static void Sleep(GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Sleep(mb);
			foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Sleep(child.gameObject);
		}
		static void Sleep(MonoBehaviour mb)
		{
			StopCoroutines(c => c.owner == mb);
			if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable", null); }
		}
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (building > 0 || go.isAsset) return;
			if (nowActive) Wake(go); else Sleep(go);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || building > 0 || b.gameObject.isAsset || !b.gameObject.activeInHierarchy || !mb.awoken) return;
			if (b.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable", null); }
			else if (!b.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable", null); }
		}
		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb) || building > 0 || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
			Wake(mb);
		}

		internal static void ScheduleDestroy(UnityEngine.Object obj, float t) { pendingDestroy.Add((obj, Time.time + t)); }
		internal static void DestroyNow(UnityEngine.Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.isAsset) Sleep(go);
				DestroyTree(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Sleep(mb);
					if (mb.awoken) Call(mb, "OnDestroy", null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform) DestroyTree(child.gameObject);
			foreach (var c in go.components)
			{
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		internal static UnityEngine.Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			// As in Unity, a destroyed behaviour cannot start a coroutine: the error is logged.
			if (owner.destroyed) { Report(new NullReferenceException("The object of type '" + owner.GetType().Name + "' has been destroyed but you are still trying to access it.")); return null; }
			var c = new UnityEngine.Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(Func<UnityEngine.Coroutine, bool> which)
		{
			foreach (var c in coroutines) if (which(c)) c.done = true;
		}
		static void Step(UnityEngine.Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; break; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				if (y is UnityEngine.Coroutine other && !other.done) other.waiters.Add(c);
				c.waiting = Until(y);
				return;
			}
			// As in Unity, a coroutine that waited for this one goes on in the same frame.
			foreach (var waiter in c.waiters)
				if (!waiter.done && waiter.owner && waiter.owner.gameObject.activeInHierarchy) Step(waiter);
		}
		static Func<bool> Until(object y)
		{
			int frame = FrameCount;
			switch (y)
			{
				case WaitForSeconds w: { float end = Time.time + w.seconds; return () => Time.time >= end - 1e-4f; }
				case WaitUntil w: return () => FrameCount > frame && w.predicate();
				case UnityEngine.Coroutine other: return () => other.done;
				default: return () => FrameCount > frame;
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time) { invokes.Add((owner, method, Time.time + time)); }

		/// <summary>Calls a script's method by name, public or not, as the engine sends its
		/// messages; an exception is logged, as Unity does, and the frame goes on.</summary>
		public static object Call(object target, string name, object arg)
		{
			var type = target.GetType();
			if (!methods.TryGetValue((type, name), out var m))
			{
				for (var t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		public static void Report(Exception e)
		{
			Errors.Add(e.ToString());
			Console.Error.WriteLine(e);
		}

		/// <summary>Sends a message to every script of an object, as the engine does for
		/// OnMouseEnter, OnApplicationFocus and the like.</summary>
		public static void Send(GameObject go, string message, object arg = null)
		{
			foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
				if (c.isActiveAndEnabled || message.StartsWith("OnApplication")) Call(c, message, arg);
		}
		public static void SendAll(string message, object arg = null)
		{
			foreach (var go in Live().ToList()) if (go.activeInHierarchy) Send(go, message, arg);
		}

		/// <summary>Instantiate: copies a tree of objects with their components' fields;
		/// references inside the copy point into the copy.</summary>
		internal static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent, bool worldStays, Action<Transform> place)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
			building++;
			GameObject copy;
			try
			{
				copy = CopyTree(source, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, worldStays);
				place?.Invoke(copy.transform);
			}
			finally { building--; }
			Wake(copy);
			return original is GameObject ? copy : map[original];
		}
		static GameObject CopyTree(GameObject source, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
			map[source] = copy;
			map[source.transform] = copy.transform;
			var t = copy.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (var c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source.transform)
			{
				var cc = CopyTree(child.gameObject, map);
				cc.transform.SetParent(t, false);
			}
			return copy;
		}
		/// <summary>As Unity's serializer does, a script's inspector strings, lists and arrays
		/// start empty, never null.</summary>
		internal static void InitSerialized(Component c)
		{
			if (c.GetType().Assembly == typeof(Engine).Assembly) return;
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetValue(c) != null || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
		}

		static void CopyFields(object from, object to, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(UnityEngine.Object) && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly && !engineType) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}
		static object CloneValue(object v, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
		{
			switch (v)
			{
				case null: return null;
				case UnityEngine.Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				case Array a:
					{
						var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
						return copy;
					}
				case IList list when v.GetType().IsGenericType:
					{
						var copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (var item in list) copy.Add(CloneValue(item, map));
						return copy;
					}
			}
			var type = v.GetType();
			if (type.IsValueType || (type.Attributes & TypeAttributes.Serializable) == 0 || v is Delegate) return v;
			var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			for (var t = type; t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(clone, CloneValue(f.GetValue(v), map));
			return clone;
		}
	}
}
