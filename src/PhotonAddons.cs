/*
 * Flattens an object's public fields into an object array and rebuilds a struct from such an
 * array, pairing values by GetFields order, so both sides must use the same type.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class PhotonAddons
{
	public static object[] SerializeStruct(object obj)
	{
		Type t = obj.GetType();
		FieldInfo[] fields = t.GetFields();

		object[] objs = new object[fields.Length];
		for (int i = 0; i < fields.Length; i++)
		{
			objs[i] = fields[i].GetValue(obj);
		}

		return objs;
	}

	public static T DeserializeStruct<T>(object[] objs)
	{
		Type t = typeof(T);
		FieldInfo[] fields = t.GetFields();
		var obj = Activator.CreateInstance(t);

		for (int i = 0; i < fields.Length; i++)
		{
			fields[i].SetValue(obj, objs[i]);
		}
		return (T)obj;
	}
}
