/*
 * Serializable settings record holding an id, a key name, and both a string and an integer value.
 */
using UnityEngine;
using SQLite4Unity3d;

[System.Serializable]
public class SettingAPI {
	public int id;
	public string key_name;
	public string string_value;
	public int int_value;
}
