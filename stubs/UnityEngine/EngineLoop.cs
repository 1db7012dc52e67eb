// Host side of the engine stand-in: the frame loop, message dispatch, object registry, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static bool s_InFrame;
		static int s_FrameCount;
		static bool s_NeedSweep;
		static long s_Phase, s_EofPhase;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Routines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> s_Invokers = new List<MonoBehaviour>();
		static readonly List<AsyncOperation> s_Ops = new List<AsyncOperation>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<Camera, RenderTexture> s_CamTex = new Dictionary<Camera, RenderTexture>();

		public static int FrameCount { get { return s_FrameCount; } }
		// Called each frame before Update (physics overlap checks of the stand-in colliders).
		public static Action PhysicsStep;

		// ---- frame ----
		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				s_FrameCount++;
				Time.NextFrame(s_FrameCount);
				Input.NextFrame();
				foreach (AsyncOperation op in s_Ops.ToArray())
				{
					if (op.m_Done || op.m_Frame >= s_FrameCount) continue;
					if (!op.allowSceneActivation) { op.m_Progress = 0.9f; continue; }
					try { op.Complete(); } catch (Exception e) { Report(e); }
				}
				if (s_NeedSweep) Sweep();
				if (PhysicsStep != null)
				{
					try { PhysicsStep(); } catch (Exception e) { Report(e); }
				}
				List<MonoBehaviour> mbs = LiveBehaviours();
				foreach (MonoBehaviour mb in mbs)
				{
					if (mb.m_Started || !mb.m_OnEnabled || mb.m_Destroyed) continue;
					mb.m_Started = true;
					MethodInfo m = Msgs(mb).Start;
					if (m == null) continue;
					object r = Call(mb, m, null);
					if (r is IEnumerator && mb.m_OnEnabled) StartRoutine(mb, (IEnumerator)r);
				}
				foreach (MonoBehaviour mb in mbs)
				{
					if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed && Msgs(mb).Update != null) Call(mb, Msgs(mb).Update, null);
				}
				RunInvokes();
				s_Phase++;
				RunRoutines(false);
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed && Msgs(mb).LateUpdate != null) Call(mb, Msgs(mb).LateUpdate, null);
				}
				FlushDestroy();
				RenderCameras();
				RunGUI();
				s_EofPhase++;
				RunRoutines(true);
				FlushDestroy();
				Compact();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		// ---- registry ----
		internal static void Register(GameObject go)
		{
			if (go.m_InScene || go.m_IsAsset || go.m_Destroyed) return;
			go.m_InScene = true;
			s_Objects.Add(go);
			foreach (Transform t in go.transform.m_Children) Register(t.gameObject);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (go.m_InScene && !go.m_Destroyed) yield return go;
		}

		internal static void MakeAsset(GameObject go)
		{
			if (go.activeInHierarchy && go.m_InScene) Deactivated(go);
			SetAsset(go);
		}
		static void SetAsset(GameObject go)
		{
			go.m_IsAsset = true;
			go.m_InScene = false;
			foreach (Transform t in go.transform.m_Children) SetAsset(t.gameObject);
		}

		// Live scene components of type T, inactive objects included.
		public static IEnumerable<T> AllComponents<T>() where T : class
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && c is T) yield return c as T;
				}
			}
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_InScene || go.m_Destroyed) continue;
				foreach (Component c in go.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_OnEnabled) l.Add(mb);
				}
			}
			return l;
		}

		static void Compact()
		{
			s_Objects.RemoveAll(g => !g.m_InScene || g.m_Destroyed);
			s_Routines.RemoveAll(c => c.m_Done);
			s_Ops.RemoveAll(o => o.m_Done);
		}

		// ---- activation ----
		// Outside a frame (the host building the scene) Awake waits for the next frame's start, so
		// the host can wire fields first; behaviours already awake get OnEnable at once.
		internal static void Activated(GameObject go)
		{
			if (!go.m_InScene) return;
			ActivateTree(go);
		}

		static void Sweep()
		{
			s_NeedSweep = false;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_InScene && !go.m_Destroyed && (object)go.transform.m_Parent == null && go.m_ActiveSelf) ActivateTree(go);
			}
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.m_ActiveSelf || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				Enable(c);
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
			{
				if (!go.activeInHierarchy) return;
				ActivateTree(t.gameObject);
			}
		}

		static void Enable(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (!mb.m_Awoken && !s_InFrame)
				{
					s_NeedSweep = true;
					return;
				}
				if (!mb.m_Awoken)
				{
					mb.m_Awoken = true;
					if (Msgs(mb).Awake != null) Call(mb, Msgs(mb).Awake, null);
				}
				if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.m_OnEnabled = true;
					if (Msgs(mb).OnEnable != null) Call(mb, Msgs(mb).OnEnable, null);
				}
				return;
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_Enabled && !b.m_EngineOn)
			{
				b.m_EngineOn = true;
				try { b.OnEngineState(true); } catch (Exception e) { Report(e); }
			}
		}

		static void Disable(Component c, bool stopRoutines)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.m_OnEnabled)
				{
					mb.m_OnEnabled = false;
					if (Msgs(mb).OnDisable != null) Call(mb, Msgs(mb).OnDisable, null);
				}
				if (stopRoutines) StopAll(mb);
				return;
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_EngineOn)
			{
				b.m_EngineOn = false;
				try { b.OnEngineState(false); } catch (Exception e) { Report(e); }
			}
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Disable(c, true);
			foreach (Transform t in go.transform.m_Children.ToArray())
			{
				if (t.gameObject.m_ActiveSelf) Deactivated(t.gameObject);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			Enable(c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.gameObject;
			if ((object)go == null || !go.m_InScene || b.m_Destroyed || !go.activeInHierarchy) return;
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb != null && !mb.m_Awoken) { s_NeedSweep = true; return; }
			if (b.m_Enabled) Enable(b); else Disable(b, false);
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object o, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, double>(o, Time.s_Time + t));
		}

		static void FlushDestroy()
		{
			if (s_DestroyQueue.Count == 0) return;
			var due = new List<Object>();
			for (int i = 0; i < s_DestroyQueue.Count; i++)
			{
				if (s_DestroyQueue[i].Value <= Time.s_Time + 1e-6) { due.Add(s_DestroyQueue[i].Key); s_DestroyQueue.RemoveAt(i); i--; }
			}
			foreach (Object o in due) DestroyNow(o, false);
		}

		internal static void DestroyNow(Object o, bool allowAssets)
		{
			if (!Object.Alive(o)) return;
			GameObject go = o as GameObject;
			if ((object)go == null && o is Component) go = ((Component)o).gameObject;
			if (!allowAssets && (object)go != null && go.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			go = o as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = o as Component;
			if ((object)c != null)
			{
				bool live = (object)c.gameObject != null && c.gameObject.m_InScene;
				if (live) Disable(c, true);
				MonoBehaviour mb = c as MonoBehaviour;
				if (live && (object)mb != null && mb.m_Awoken && Msgs(mb).OnDestroy != null) Call(mb, Msgs(mb).OnDestroy, null);
				c.m_Destroyed = true;
				if ((object)c.gameObject != null) c.gameObject.m_Components.Remove(c);
				return;
			}
			o.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.m_Children.ToArray()) Collect(t.gameObject, into);
		}

		static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>();
			Collect(go, all);
			if (go.m_InScene)
			{
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray()) Disable(c, true);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						StopAll(mb);
						if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed && Msgs(mb).OnDestroy != null) Call(mb, Msgs(mb).OnDestroy, null);
					}
				}
			}
			Transform p = go.transform.m_Parent;
			if ((object)p != null) p.m_Children.Remove(go.transform);
			go.transform.m_Parent = null;
			foreach (GameObject g in all)
			{
				g.m_Destroyed = true;
				g.m_InScene = false;
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
			}
		}

		// ---- messages ----
		internal sealed class MsgTable
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnGUI, OnPreCull, OnPreRender, OnPostRender, OnRenderImage;
		}
		static readonly Dictionary<Type, MsgTable> s_Msgs = new Dictionary<Type, MsgTable>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		static MsgTable Msgs(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			MsgTable m;
			if (s_Msgs.TryGetValue(t, out m)) return m;
			m = new MsgTable();
			m.Awake = Find0(t, "Awake"); m.OnEnable = Find0(t, "OnEnable"); m.Start = Find0(t, "Start");
			m.Update = Find0(t, "Update"); m.LateUpdate = Find0(t, "LateUpdate"); m.OnDisable = Find0(t, "OnDisable");
			m.OnDestroy = Find0(t, "OnDestroy"); m.OnGUI = Find0(t, "OnGUI"); m.OnPreCull = Find0(t, "OnPreCull");
			m.OnPreRender = Find0(t, "OnPreRender"); m.OnPostRender = Find0(t, "OnPostRender");
			foreach (MethodInfo mi in Methods(t, "OnRenderImage")) if (mi.GetParameters().Length == 2) { m.OnRenderImage = mi; break; }
			s_Msgs[t] = m;
			return m;
		}

		static MethodInfo Find0(Type t, string name)
		{
			foreach (MethodInfo mi in Methods(t, name)) if (mi.GetParameters().Length == 0) return mi;
			return null;
		}

		// Instance methods of that name, most derived class first, private ones too.
		static MethodInfo[] Methods(Type t, string name)
		{
			var key = new KeyValuePair<Type, string>(t, name);
			MethodInfo[] r;
			if (s_Methods.TryGetValue(key, out r)) return r;
			var l = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(object); b = b.BaseType)
			{
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (mi.Name == name && !mi.IsGenericMethodDefinition) l.Add(mi);
				}
			}
			r = l.ToArray();
			s_Methods[key] = r;
			return r;
		}

		internal static MethodInfo FindMethod(Type t, string name, object value)
		{
			MethodInfo none = null;
			foreach (MethodInfo mi in Methods(t, name))
			{
				ParameterInfo[] ps = mi.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return mi;
				if (ps.Length == 0 && none == null) none = mi;
			}
			return none;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (Exception e) { Report(e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			Debug.LogException(e);
		}

		// Unity's SendMessage on one object (disabled behaviours receive it too); true if any received it.
		internal static bool SendToObject(GameObject go, string method, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), method, value);
				if (m == null) continue;
				got = true;
				Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			return got;
		}

		// Dispatch for stand-in components (trigger/collision messages): SendMessage, no receiver needed.
		public static void Send(Component c, string method, object arg)
		{
			if (Object.Alive(c)) SendToObject(c.gameObject, method, arg);
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
		{
			var co = new Coroutine { m_Owner = owner, m_Routine = e, m_Root = e };
			owner.m_Coroutines.Add(co);
			s_Routines.Add(co);
			Step(co);
			return co;
		}

		static void StopAll(MonoBehaviour mb)
		{
			if ((object)mb == null) return;
			foreach (Coroutine c in mb.m_Coroutines.ToArray()) c.m_Done = true;
			mb.m_Coroutines.Clear();
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception ex) { Report(ex); more = false; }
				if (co.m_Done) return;
				if (!more) { Finish(co); return; }
				if (Wait(co, co.m_Routine.Current)) return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.Stop();
			Coroutine w = co.m_Waiter;
			co.m_Waiter = null;
			if (w != null && !w.m_Done && w.m_Kind == 4 && w.m_WaitObj == co)
			{
				w.m_Kind = 0;
				Step(w);
			}
		}

		// Sets what co waits for; false when it goes on at once.
		static bool Wait(Coroutine co, object y)
		{
			co.m_WaitObj = y;
			co.m_Phase = s_Phase;
			if (y == null) { co.m_Kind = 1; return true; }
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null) { co.m_Kind = 2; co.m_Until = Time.s_Time + ws.m_Seconds; return true; }
			if (y is WaitForEndOfFrame) { co.m_Kind = 3; co.m_Phase = s_EofPhase; return true; }
			Coroutine other = y as Coroutine;
			if (other != null)
			{
				if (other.m_Done) return false;
				other.m_Waiter = co;
				co.m_Kind = 4;
				return true;
			}
			CustomYieldInstruction cy = y as CustomYieldInstruction;
			if (cy != null)
			{
				if (!cy.keepWaiting) return false;
				co.m_Kind = 6;
				return true;
			}
			IEnumerator sub = y as IEnumerator;
			if (sub != null)
			{
				var child = new Coroutine { m_Owner = co.m_Owner, m_Routine = sub, m_Root = sub };
				co.m_Owner.m_Coroutines.Add(child);
				s_Routines.Add(child);
				Step(child);
				if (child.m_Done) return false;
				child.m_Waiter = co;
				co.m_WaitObj = child;
				co.m_Kind = 4;
				return true;
			}
			co.m_Kind = y is AsyncOperation ? 5 : 1;
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Routines.ToArray())
			{
				if (co.m_Done) continue;
				bool ready;
				if (endOfFrame) ready = co.m_Kind == 3 && co.m_Phase < s_EofPhase;
				else if (co.m_Phase >= s_Phase) ready = false;
				else switch (co.m_Kind)
				{
					case 1: ready = true; break;
					case 2: ready = Time.s_Time + 1e-6 >= co.m_Until; break;
					case 5: ready = ((AsyncOperation)co.m_WaitObj).isDone; break;
					case 6:
						try { ready = !((CustomYieldInstruction)co.m_WaitObj).keepWaiting; }
						catch (Exception e) { Report(e); ready = false; co.Stop(); }
						break;
					default: ready = false; break;
				}
				if (!ready) continue;
				co.m_Kind = 0;
				Step(co);
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in s_Invokers.ToArray())
			{
				if (mb.m_Destroyed || mb.m_Invokes.Count == 0) { s_Invokers.Remove(mb); continue; }
				for (int i = 0; i < mb.m_Invokes.Count; i++)
				{
					var kv = mb.m_Invokes[i];
					if (Time.s_Time + 1e-6 < kv.Value) continue;
					float rate = mb.m_InvokeRates[i];
					if (rate > 0f) mb.m_Invokes[i] = new KeyValuePair<string, double>(kv.Key, kv.Value + rate);
					else { mb.m_Invokes.RemoveAt(i); mb.m_InvokeRates.RemoveAt(i); i--; }
					if (!mb.gameObject.activeInHierarchy) continue;
					MethodInfo m = Find0(mb.GetType(), kv.Key);
					if (m != null) Call(mb, m, null);
					else Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + kv.Key + " couldn't be called.");
					if (mb.m_Destroyed) break;
				}
			}
		}

		// ---- async operations ----
		internal static void QueueOp(AsyncOperation op, Action load)
		{
			op.m_Frame = s_FrameCount;
			op.m_Load = load;
			s_Ops.Add(op);
		}

		// ---- cameras ----
		static void RenderCameras()
		{
			var cams = new List<Camera>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_InScene || go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Camera cam = c as Camera;
					if ((object)cam != null && !cam.m_Destroyed && cam.enabled) cams.Add(cam);
				}
			}
			var sorted = new List<KeyValuePair<int, Camera>>();
			for (int i = 0; i < cams.Count; i++) sorted.Add(new KeyValuePair<int, Camera>(i, cams[i]));
			sorted.Sort((a, b) => { int r = a.Value.depth.CompareTo(b.Value.depth); return r != 0 ? r : a.Key.CompareTo(b.Key); });
			foreach (var kv in sorted)
			{
				if (Object.Alive(kv.Value) && kv.Value.enabled && kv.Value.gameObject.activeInHierarchy) RenderCamera(kv.Value);
			}
		}

		// One camera's render callbacks on its object's behaviours (also for a Camera.Render call).
		public static void RenderCamera(Camera cam)
		{
			var mbs = new List<MonoBehaviour>();
			foreach (Component c in cam.gameObject.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_OnEnabled) mbs.Add(mb);
			}
			foreach (MonoBehaviour mb in mbs) if (mb.m_OnEnabled && Msgs(mb).OnPreCull != null) Call(mb, Msgs(mb).OnPreCull, null);
			foreach (MonoBehaviour mb in mbs) if (mb.m_OnEnabled && Msgs(mb).OnPreRender != null) Call(mb, Msgs(mb).OnPreRender, null);
			foreach (MonoBehaviour mb in mbs) if (mb.m_OnEnabled && Msgs(mb).OnPostRender != null) Call(mb, Msgs(mb).OnPostRender, null);
			var fx = mbs.FindAll(mb => mb.m_OnEnabled && Msgs(mb).OnRenderImage != null);
			if (fx.Count == 0) return;
			// No image is drawn, so src stays blank; in Unity it holds the camera's render.
			RenderTexture target = cam.targetTexture;
			int w = (object)target != null ? target.width : Screen.width;
			int h = (object)target != null ? target.height : Screen.height;
			RenderTexture src;
			if (!s_CamTex.TryGetValue(cam, out src) || src.width != w || src.height != h)
			{
				src = new RenderTexture(w, h, 24);
				s_CamTex[cam] = src;
			}
			RenderTexture tmp = null;
			for (int i = 0; i < fx.Count; i++)
			{
				RenderTexture dst = target;
				if (i < fx.Count - 1)
				{
					if (tmp == null) tmp = new RenderTexture(w, h, 24);
					dst = tmp;
				}
				Call(fx[i], Msgs(fx[i]).OnRenderImage, new object[] { src, dst });
				tmp = src;
				src = dst;
			}
		}

		// ---- OnGUI ----
		static void RunGUI()
		{
			var mbs = LiveBehaviours().FindAll(mb => Msgs(mb).OnGUI != null);
			if (mbs.Count == 0) return;
			var events = Input.GuiEvents();
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events)
			{
				foreach (EventType t in new[] { EventType.Layout, e.type })
				{
					Event cur = t == EventType.Layout ? new Event { type = EventType.Layout } : e;
					foreach (MonoBehaviour mb in mbs)
					{
						if (!mb.m_OnEnabled || mb.m_Destroyed) continue;
						Event.current = cur;
						Call(mb, Msgs(mb).OnGUI, null);
					}
				}
			}
			Event.current = null;
		}
	}
}
