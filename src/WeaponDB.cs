/*
 * Static lookup tables for game data, each loaded from a Resources path on first access and then
 * cached, while Load reloads a table at once. Most tables go through CSVLoader, and AccessoryDB,
 * FloorDB and ShopDB parse JSON through JsonLoader. Language-dependent tables read
 * InGameLanguage.lang. LangDB reloads on the language change event, and DialogueDB and
 * ItemDescriptionDB reload on access when the language differs from the cached one. SkillTextDB
 * keeps the language of its first load until Load is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class WeaponDB
{
	/// <summary>
	/// Stays null until first access or Load. After that the getter returns the same cached
	/// instance on every call.
	/// </summary>
	static Dictionary<string, WeaponData> _dictionary;
	public static Dictionary<string, WeaponData> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}

			_dictionary = CSVLoader.LoadDictionary<WeaponData>("Data/WeaponSheet");

			return _dictionary;
		}
	}


	public static void Load()
	{
		_dictionary = CSVLoader.LoadDictionary<WeaponData>("Data/WeaponSheet");
	}
}

public class AttackDB
{
	static Dictionary<string, Attack> _dictionary;
	public static Dictionary<string, Attack> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}

			_dictionary = CSVLoader.LoadDictionary<Attack>("Data/AttackData");

			return _dictionary;
		}
	}


	public static void Load()
	{
		_dictionary = CSVLoader.LoadDictionary<Attack>("Data/AttackData");
	}
}
public class MonsterDB
{
	static Dictionary<string, StatStruct> _dictionary;
	public static Dictionary<string, StatStruct> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}

			_dictionary = CSVLoader.LoadDictionary<StatStruct>("Data/SpecSheet");

			return _dictionary;
		}
	}

	/// <summary>
	/// Logs a stat block as JSON so it can be inspected in the Unity console.
	/// </summary>
	public static void Print(StatStruct stat)
	{
		Debug.Log(JsonMapper.ToJson(stat));
	}

	public static void Load()
	{ 
		_dictionary = CSVLoader.LoadDictionary<StatStruct>("Data/SpecSheet");
	}
}

public class SkillTextDB
{
	static Dictionary<string, SkillText> _dictionary;
	public static Dictionary<string, SkillText> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}

			// The language is read only here and in Load, so the table stays in the language it
			// was first loaded with.
			_dictionary = CSVLoader.LoadDictionary<SkillText>("Data/Lang/SkillText_" + InGameLanguage.lang);

			return _dictionary;
		}
	}


	public static void Load()
	{
		_dictionary = CSVLoader.LoadDictionary<SkillText>("Data/Lang/SkillText_" + InGameLanguage.lang);
	}
}
public class ConsumableDB
{
	static Dictionary<string, ConsumableData> _dictionary;
	public static Dictionary<string, ConsumableData> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}

			_dictionary = CSVLoader.LoadDictionary<ConsumableData>("Data/Consumable");

			return _dictionary;
		}
	}
	public static void Load()
	{
		_dictionary = CSVLoader.LoadDictionary<ConsumableData>("Data/Consumable");
	}
}

/// <summary>
/// Derives from JsonLoader only to reach its protected static LoadData. The JSON object maps
/// straight onto a string-keyed dictionary.
/// </summary>
public class AccessoryDB : JsonLoader
{
	static Dictionary<string, AccessoryData> _dictionary;
	public static Dictionary<string, AccessoryData> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}
			_dictionary = LoadData<Dictionary<string, AccessoryData>>("Data/Accessory");
			return _dictionary;
		}
	}

	public static void Load()
	{
		_dictionary = LoadData<Dictionary<string, AccessoryData>>("Data/Accessory");
	}
}

public class FloorDB : JsonLoader
{
	static List<FloorData> _list;
	public static List<FloorData> list
	{
		get
		{
			if (_list != null)
			{
				return _list;
			}

			_list = LoadData<List<FloorData>>("Data/Floor");

			return _list;
		}
	}
	public static void Load()
	{
		_list = LoadData<List<FloorData>>("Data/Floor");
	}
}

public class ShopDB : JsonLoader
{
	static Dictionary<string, List<ShopData>> _dictionary;
	/// <summary>
	/// Each key maps to a list of ShopData entries, all parsed from one JSON object.
	/// </summary>
	public static Dictionary<string, List<ShopData>> dictionary
	{
		get
		{
			if (_dictionary != null)
			{
				return _dictionary;
			}

			_dictionary = LoadData<Dictionary<string, List<ShopData>>>("Data/Shop");
			
			return _dictionary;
		}
	}
	public static void Load()
	{
		_dictionary = LoadData<Dictionary<string, List<ShopData>>>("Data/Shop");
	}
}

public class LangDB
{
	static Dictionary<string, string> _dictionary;
	public static Dictionary<string, string> dictionary
	{
		get
		{
			// Subscribes to the language event only on this first load, because the dictionary is
			// non-null afterwards, so the listener is added just once.
			if (_dictionary == null)
			{
				// First in line, so labels that already listen read the new table.
				InGameLanguage.LangChangeEvent = (System.Action<string>)LangChangeListener + InGameLanguage.LangChangeEvent;
				_dictionary = CSVLoader.LoadDictionary<string>("Data/Lang/word_" + InGameLanguage.lang);
			}

			return _dictionary;
		}
	}

	/// <summary>
	/// Replaces the whole table rather than editing it, so code still holding the old dictionary
	/// keeps the old words.
	/// </summary>
	private static void LangChangeListener(string newLang)
	{
		_dictionary = CSVLoader.LoadDictionary<string>("Data/Lang/word_" + newLang);
	}

}

public class EnemySpawnDB
{
	static List<SpawnData> _list;
	public static List<SpawnData> list
	{
		get
		{
			if(_list == null)
			{
				_list = CSVLoader.LoadList<SpawnData>("Data/EnemySpawn");
			}
			return _list;
		}
	}


	public static void Load()
	{
		_list = CSVLoader.LoadList<SpawnData>("Data/EnemySpawn");
	}
}

public class DialogueDB
{
	static string lang;
	static List<Dialogue> _list;
	public static List<Dialogue> list
	{
		get
		{
			// Comparing against the cached language makes a language switch take effect on the
			// next read without any event subscription.
			if(lang != InGameLanguage.lang || _list == null)
			{
				Load();
			}
			return _list;
		}
	}


	public static void Load()
	{
		// Records the language before loading so that the getter's comparison matches what was
		// actually loaded.
		lang = InGameLanguage.lang;
		_list = CSVLoader.LoadList<Dialogue>("Data/Lang/dialogue_" + lang);
	}
}

public class ItemDescriptionDB
{
	static string lang;
	static Dictionary<string, ItemDesciption> _dictionary;
	public static Dictionary<string, ItemDesciption> dictionary
	{
		get
		{
			if (lang != InGameLanguage.lang || _dictionary == null)
			{
				Load();
			}
			return _dictionary;
		}
	}


	public static void Load()
	{
		lang = InGameLanguage.lang;
		_dictionary = CSVLoader.LoadDictionary<ItemDesciption>("Data/Lang/itemDic_" + lang);
	}
}
