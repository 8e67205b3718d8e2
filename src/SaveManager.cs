/*
 * Holds saved values in a static dictionary. SetData and GetData work only in memory, Save writes
 * the whole dictionary to one JSON file with a type tag on each value, and Load replaces memory
 * with what the file holds. Values set before Load are lost, and nothing reaches disk until Save
 * is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SaveManagerScript
{
	/// <summary>
	/// Keeps the saved values in memory and in one file under Application.persistentDataPath. Values
	/// keep their types: bool, int, string, and tables of ints (object[,]).
	/// </summary>
	public static class SaveManager
	{
		const string FileName = "save.json";
		static Dictionary<string, object> data = new Dictionary<string, object>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		public static object GetData(string key, object defaultValue)
		{
			object value;
			if (!data.TryGetValue(key, out value))
				return defaultValue;
			// Tables are cloned both when read and when stored, so a caller changing its array
			// does not change the saved table.
			object[,] table = value as object[,];
			return table != null ? table.Clone() : value;
		}

		public static void SetData(string key, object value)
		{
			object[,] table = value as object[,];
			data[key] = table != null ? table.Clone() : value;
		}

		public static void Load()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
				{
					// Each entry is a two-element array of [type tag, value]. An entry whose tag
					// matches no case is skipped.
					JsonElement value = entry.Value[1];
					switch (entry.Value[0].GetString())
					{
					case "bool":
						data[entry.Name] = value.GetBoolean();
						break;
					case "int":
						data[entry.Name] = value.GetInt32();
						break;
					case "string":
						data[entry.Name] = value.GetString();
						break;
					case "table":
						// The width of the table is taken from the first row's length.
						object[,] table = new object[value.GetArrayLength(), value[0].GetArrayLength()];
						for (int i = 0; i < table.GetLength(0); i++)
							for (int j = 0; j < table.GetLength(1); j++)
								table[i, j] = value[i][j].GetInt32();
						data[entry.Name] = table;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Each value is written as [type, value], so it reads back with its type.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object[]> file = new Dictionary<string, object[]>();
			foreach (KeyValuePair<string, object> entry in data)
			{
				// Tables are checked first, then bool and int; any other value is tagged string.
				object[,] table = entry.Value as object[,];
				if (table != null)
				{
					int[][] rows = new int[table.GetLength(0)][];
					for (int i = 0; i < rows.Length; i++)
					{
						rows[i] = new int[table.GetLength(1)];
						for (int j = 0; j < rows[i].Length; j++)
							rows[i][j] = (int)table[i, j];
					}
					file[entry.Key] = new object[] { "table", rows };
				}
				else if (entry.Value is bool)
					file[entry.Key] = new object[] { "bool", entry.Value };
				else if (entry.Value is int)
					file[entry.Key] = new object[] { "int", entry.Value };
				else
					file[entry.Key] = new object[] { "string", entry.Value };
			}
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
		}

		public static void ResetAll()
		{
			// Clears memory and deletes the file; nothing is written again until Save is called.
			data = new Dictionary<string, object>();
			if (File.Exists(FilePath))
				File.Delete(FilePath);
		}
	}
}
