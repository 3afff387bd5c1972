/*
 * Serializable task records, plus a wrapper that holds an array of them as its single field.
 */
using UnityEngine;

[System.Serializable]
public class GameTask {
	public int id;
	public string name;
	public string desc;
	public int value;
	public string package_name;
	public string icon;
	public int type;
	public int point;
	public int order_type;
	public int status;
	public int install_id;
}

[System.Serializable]
public class GameTaskAPI
{
    public GameTask[] gameTasks;
}
