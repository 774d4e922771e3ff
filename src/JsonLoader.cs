using LitJson;
using UnityEngine;

/// <summary>
/// This loader loads Json file as T type.
/// </summary>
public class JsonLoader
{
	protected static T LoadData<T>(string path)
	{
		TextAsset text = Resources.Load(path) as TextAsset;
		return JsonMapper.ToObject<T>(text.text);
	}
}
