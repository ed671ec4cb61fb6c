// Stand-in for the Unity engine: ScriptableObject and TextAsset.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		/// <summary>
		/// Calls no Awake or OnEnable on the new instance here, unlike Unity's CreateInstance,
		/// which does.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public string text { get { return new System.IO.StreamReader(new System.IO.MemoryStream(m_Bytes), true).ReadToEnd(); } }
		public byte[] bytes { get { return m_Bytes; } }
	}
}
