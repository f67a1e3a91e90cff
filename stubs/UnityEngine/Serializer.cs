// Stand-in for Unity's serializer as Instantiate and the Animator's behaviour copies use it: public and
// [SerializeField] fields are copied, [Serializable] classes and arrays deeply, references mapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (Serialized(f))
						f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Copyable(f.FieldType)) return false;
			// The engine's own components keep all their state; a script keeps what the inspector shows.
			return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		/// <summary>
		/// Any struct is copied by value here, with its inner references neither deep-copied nor
		/// mapped, unlike Unity, which serializes only structs marked Serializable and copies them
		/// field by field.
		/// </summary>
		static bool Copyable(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
			(t.IsArray && Copyable(t.GetElementType())) ||
			(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0])) ||
			(t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
					return array;
				case IList list:
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(Copy(item, map));
					return copy;
			}
			if (value.GetType().IsValueType) return value;
			object instance = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, instance, map);
			return instance;
		}
	}
}
