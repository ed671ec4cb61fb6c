// Stand-in for the Unity engine: serialized fields, the object/scene description loader (JSON, with plain materials) and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> s_Cache = new Dictionary<Type, List<FieldInfo>>();

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static bool IsBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
		}

		// fields Unity would serialize; engine stand-in types keep all their instance state
		internal static List<FieldInfo> Of(Type type)
		{
			List<FieldInfo> list;
			if (s_Cache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsBase(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			s_Cache[type] = list;
			return list;
		}

		internal static FieldInfo Find(Type type, string name)
		{
			foreach (FieldInfo f in Of(type)) if (f.Name == name) return f;
			return null;
		}

		internal static bool IsSerializableClass(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(t);
		}

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}

	internal static class ObjectDescription
	{
		sealed class Context
		{
			public readonly List<GameObject> Roots = new List<GameObject>();
			public readonly List<Action> Refs = new List<Action>();
			public readonly List<ISerializationCallbackReceiver> Receivers = new List<ISerializationCallbackReceiver>();
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static GameObject LoadObject(string json)
		{
			Context ctx = new Context();
			GameObject go;
			using (GameObject.SuspendActivation())
			{
				using (JsonDocument doc = Parse(json)) go = Build(doc.RootElement, null, ctx);
				Finish(ctx);
			}
			GameObject.ActivateHierarchy(go);
			return go;
		}

		internal static GameObject LoadAsset(string json, string name)
		{
			Context ctx = new Context();
			GameObject go;
			using (GameObject.SuspendActivation())
			{
				using (JsonDocument doc = Parse(json))
				{
					go = Build(doc.RootElement, null, ctx);
					if (!doc.RootElement.TryGetProperty("name", out _)) go.name = name;
				}
				go.m_IsAsset = true;
				go.m_Scene = null;
				Finish(ctx);
			}
			return go;
		}

		internal static void LoadScene(string json, SceneData scene)
		{
			if (string.IsNullOrWhiteSpace(json)) return;
			Context ctx = new Context();
			using (GameObject.SuspendActivation())
			{
				using (JsonDocument doc = Parse(json))
				{
					JsonElement objects;
					if (doc.RootElement.TryGetProperty("objects", out objects))
						foreach (JsonElement e in objects.EnumerateArray()) Build(e, null, ctx).m_Scene = scene;
				}
				Finish(ctx);
			}
			foreach (GameObject root in ctx.Roots) GameObject.ActivateHierarchy(root);
		}

		static JsonDocument Parse(string json)
		{
			return JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
		}

		static void Finish(Context ctx)
		{
			foreach (Action a in ctx.Refs) a();
			foreach (ISerializationCallbackReceiver r in ctx.Receivers) r.OnAfterDeserialize();
		}

		static GameObject Build(JsonElement e, Transform parent, Context ctx)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			if (parent == null) ctx.Roots.Add(go);
			else go.transform.SetParent(parent, false);
			if (e.TryGetProperty("active", out v)) go.SetActive(v.GetBoolean());
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null, ctx);
			if (e.TryGetProperty("rotation", out v)) go.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), null, ctx);
			if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null, ctx);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray()) AddComponent(go, c, ctx);
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, go.transform, ctx);
			return go;
		}

		static void AddComponent(GameObject go, JsonElement e, Context ctx)
		{
			string typeName = e.GetProperty("type").GetString();
			Type type = FindType(typeName);
			if (type == null) { Debug.LogError("Description: no component type " + typeName + " (on " + go.name + ")"); return; }
			Component comp = type == typeof(Transform) ? go.transform : go.AddComponentNoActivate(type);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (p.Name == "type") continue;
				if (p.Name == "enabled" && comp is Behaviour) { ((Behaviour)comp).SetEnabledNoActivate(p.Value.GetBoolean()); continue; }
				SetMember(comp, p.Name, p.Value, ctx);
			}
			if (comp is ISerializationCallbackReceiver) ctx.Receivers.Add((ISerializationCallbackReceiver)comp);
		}

		static void SetMember(object target, string name, JsonElement value, Context ctx)
		{
			Type type = target.GetType();
			FieldInfo f = SerializedFields.Find(type, name);
			if (f != null)
			{
				f.SetValue(target, Convert(value, f.FieldType, x => f.SetValue(target, x), ctx));
				return;
			}
			PropertyInfo p = SerializedFields.IsEngineType(type) ? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
			if (p != null && p.CanWrite)
			{
				p.SetValue(target, Convert(value, p.PropertyType, x => p.SetValue(target, x), ctx));
				return;
			}
			Debug.LogWarning("Description: " + type.Name + " has no serialized field " + name);
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			foreach (string asm in new[] { "Dralavia", "tk2dRuntime", "LanviVia" })
			{
				try { Assembly.Load(asm); } catch (Exception) { }
			}
			Type simple = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types; }
				foreach (Type c in types)
				{
					if (c == null || !typeof(Component).IsAssignableFrom(c)) continue;
					if (c.FullName == name) { t = c; break; }
					if (simple == null && c.Name == name) simple = c;
				}
				if (t != null) break;
			}
			t = t ?? simple;
			if (t != null) s_Types[name] = t;
			return t;
		}

		static float F(JsonElement a, int i) { return i < a.GetArrayLength() ? a[i].GetSingle() : 0f; }

		static object Convert(JsonElement v, Type t, Action<object> setLater, Context ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (t == typeof(char)) return v.GetString()[0];
				object n = v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble();
				return System.Convert.ChangeType(n, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (t == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
			if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
			if (t == typeof(Vector4)) return new Vector4(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
			if (t == typeof(Quaternion))
				return v.GetArrayLength() >= 4 ? new Quaternion(F(v, 0), F(v, 1), F(v, 2), F(v, 3)) : Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
			if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() >= 4 ? F(v, 3) : 1f);
			if (t == typeof(Color32))
				return new Color32((byte)F(v, 0), (byte)F(v, 1), (byte)F(v, 2), v.GetArrayLength() >= 4 ? (byte)F(v, 3) : (byte)255);
			if (t == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
			if (t == typeof(Material) && v.ValueKind == JsonValueKind.Object)
			{
				// a plain material, as a scene holds a material asset: {"name":…, "color":[r,g,b,a], …}
				Material m = new Material((Shader)null);
				foreach (JsonProperty p in v.EnumerateObject()) SetMember(m, p.Name, p.Value, ctx);
				return m;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				string path = v.GetString();
				if (path == null || !path.StartsWith("@")) throw new FormatException("Description: a reference must be \"@Path\", got " + path);
				if (setLater != null) ctx.Refs.Add(() => setLater(Resolve(path.Substring(1), t, ctx)));
				return null;
			}
			if (t.IsArray || SerializedFields.IsList(t))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				int n = v.GetArrayLength();
				IList list = t.IsArray ? (IList)Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < n; i++)
				{
					int idx = i;
					object item = Convert(v[i], et, x => list[idx] = x, ctx);
					if (t.IsArray) list[i] = item; else list.Add(item);
				}
				return list;
			}
			object obj = SerializedFields.New(t);
			foreach (JsonProperty p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, ctx);
			if (obj is ISerializationCallbackReceiver) ctx.Receivers.Add((ISerializationCallbackReceiver)obj);
			return obj;
		}

		static Object Resolve(string path, Type t, Context ctx)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject go = null;
			foreach (GameObject root in ctx.Roots)
			{
				if (root.name != parts[0]) continue;
				Transform found = parts.Length == 1 ? root.transform : root.transform.FindChild(parts[1]);
				if (found != null) { go = found.gameObject; break; }
			}
			if (go == null) go = GameObject.Find(path);
			if (go == null) { Debug.LogWarning("Description: no object at @" + path); return null; }
			if (t == typeof(GameObject) || t == typeof(Object)) return go;
			Object c = go.GetComponent(t);
			if (c == null) Debug.LogWarning("Description: @" + path + " has no " + t.Name);
			return c;
		}
	}

	internal static class ObjectCloner
	{
		internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneObjects(src, null, map, pairs);
			List<ISerializationCallbackReceiver> receivers = new List<ISerializationCallbackReceiver>();
			foreach (var pair in pairs)
			{
				if (pair.Key is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)pair.Key).OnBeforeSerialize();
				CopyFields(pair.Key, pair.Value, map, receivers, 0);
				if (pair.Value is ISerializationCallbackReceiver) receivers.Add((ISerializationCallbackReceiver)pair.Value);
			}
			foreach (ISerializationCallbackReceiver r in receivers) r.OnAfterDeserialize();
			return clone;
		}

		static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(src.activeSelf);
			go.tag = src.tag;
			go.layer = src.layer;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = go.AddComponentNoActivate(c.GetType());
				if (c is Behaviour) ((Behaviour)nc).SetEnabledNoActivate(((Behaviour)c).enabled);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.transform.Children()) CloneObjects(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static readonly object Skip = new object();

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, List<ISerializationCallbackReceiver> receivers, int depth)
		{
			bool engine = SerializedFields.IsEngineType(src.GetType());
			foreach (FieldInfo f in SerializedFields.Of(src.GetType()))
			{
				object v = Copy(f.GetValue(src), f.FieldType, engine, map, receivers, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static object Copy(object v, Type t, bool engine, Dictionary<Object, Object> map, List<ISerializationCallbackReceiver> receivers, int depth)
		{
			// A null field stays null in the copy, unlike Unity's serializer, which gives a null
			// field of a serializable class a new default instance.
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType && !SerializedFields.IsSerializableClass(vt)) return v;
			if (vt.IsArray)
			{
				Array a = (Array)v;
				Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = Copy(a.GetValue(i), vt.GetElementType(), engine, map, receivers, depth);
					na.SetValue(e == Skip ? null : e, i);
				}
				return na;
			}
			if (SerializedFields.IsList(vt))
			{
				IList l = (IList)v, nl = (IList)Activator.CreateInstance(vt);
				Type et = vt.GetGenericArguments()[0];
				foreach (object item in l) { object e = Copy(item, et, engine, map, receivers, depth); nl.Add(e == Skip ? null : e); }
				return nl;
			}
			if (SerializedFields.IsSerializableClass(vt) && depth < 10)
			{
				if (v is ISerializationCallbackReceiver) ((ISerializationCallbackReceiver)v).OnBeforeSerialize();
				object n = SerializedFields.New(vt);
				CopyFields(v, n, map, receivers, depth + 1);
				if (n is ISerializationCallbackReceiver) receivers.Add((ISerializationCallbackReceiver)n);
				return n;
			}
			return engine ? v : Skip;
		}
	}
}
