using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Fills the level tables from the JSON files in Resources. Each table's manager calls its loader from
/// its static constructor, so the table is full before the first reader, whichever scene opens first.
/// levels is {"mod": {"group": [level, ...]}}; bonus_fifteen_levels and make_fifteen_levels are [level, ...].
/// Level numbers count from 1 in file order. A level has rows, columns, moveLimit, goals (up to five),
/// wall and empty as [x, y] cells, and for levels also color and iced as [x, y, colour] cells.
/// </summary>
public static class LevelsLoader
{
	public static void LoadLevels(Dictionary<int, Dictionary<string, Dictionary<int, Level>>> levels)
	{
		foreach (JsonProperty mod in Read("levels").EnumerateObject())
		{
			Dictionary<string, Dictionary<int, Level>> groups = new Dictionary<string, Dictionary<int, Level>>();
			foreach (JsonProperty group in mod.Value.EnumerateObject())
			{
				Dictionary<int, Level> groupLevels = new Dictionary<int, Level>();
				foreach (JsonElement row in group.Value.EnumerateArray())
				{
					Level level = new Level();
					level.mod = int.Parse(mod.Name);
					level.group = group.Name;
					level.level = groupLevels.Count + 1;
					level.rows = row.GetProperty("rows").GetInt32();
					level.columns = row.GetProperty("columns").GetInt32();
					level.color = row.GetProperty("color").GetInt32();
					level.moveLimit = row.GetProperty("moveLimit").GetInt32();
					// Unused goals stay {0, 0}.
					List<int[]> goals = Cells(row, "goals");
					while (goals.Count < 5)
						goals.Add(new int[2]);
					level.goal1 = goals[0];
					level.goal2 = goals[1];
					level.goal3 = goals[2];
					level.goal4 = goals[3];
					level.goal5 = goals[4];
					level.wall = Cells(row, "wall");
					level.empty = Cells(row, "empty");
					foreach (int[] cell in Cells(row, "iced"))
						level.iced.Add(new int[] { cell[0], cell[1] }, cell[2]);
					groupLevels.Add(level.level, level);
				}
				groups.Add(group.Name, groupLevels);
			}
			levels.Add(int.Parse(mod.Name), groups);
		}
	}

	/// <summary>
	/// BonusFifteenLevel and MakeFifteenLevel have the same fields.
	/// </summary>
	public static void LoadFifteenLevels<T>(string name, Dictionary<int, T> levels) where T : new()
	{
		foreach (JsonElement row in Read(name).EnumerateArray())
		{
			dynamic level = new T();
			int[] goals = Goals(row);
			level.level = levels.Count + 1;
			level.rows = row.GetProperty("rows").GetInt32();
			level.columns = row.GetProperty("columns").GetInt32();
			level.moveLimit = row.GetProperty("moveLimit").GetInt32();
			level.goal1 = goals[0];
			level.goal2 = goals[1];
			level.goal3 = goals[2];
			level.goal4 = goals[3];
			level.goal5 = goals[4];
			level.wall = Cells(row, "wall");
			level.empty = Cells(row, "empty");
			levels.Add(levels.Count + 1, (T)level);
		}
	}

	static JsonElement Read(string name)
	{
		return JsonSerializer.Deserialize<JsonElement>(Resources.Load<TextAsset>(name).text);
	}

	/// <summary>
	/// The named list of number lists, e.g. "wall": [[4, 3], [4, 4]]; empty when the level has none.
	/// </summary>
	static List<int[]> Cells(JsonElement row, string name)
	{
		List<int[]> cells = new List<int[]>();
		if (row.TryGetProperty(name, out JsonElement list))
		{
			foreach (JsonElement cell in list.EnumerateArray())
			{
				List<int> numbers = new List<int>();
				foreach (JsonElement number in cell.EnumerateArray())
					numbers.Add(number.GetInt32());
				cells.Add(numbers.ToArray());
			}
		}
		return cells;
	}

	/// <summary>
	/// The block numbers to reach, padded with 0 (unused goal) to five.
	/// </summary>
	static int[] Goals(JsonElement row)
	{
		int[] goals = new int[5];
		int i = 0;
		foreach (JsonElement goal in row.GetProperty("goals").EnumerateArray())
			goals[i++] = goal.GetInt32();
		return goals;
	}
}
