using System.Collections.Generic;

/// <summary>
/// One level of the level modes (mods 1 to 4, and 5 for the daily level), as LevelsLoader reads it from
/// Resources/levels. Coordinates are {x, y} board cells counted from 1, x up to columns and y up to rows.
/// </summary>
public class Level
{
	public int mod;
	public string group; //E,M,H,I
	public int level; //1..Count in its group

	public int rows = 6;
	public int columns = 6;
	public int color = 4; //2, 3 or 4 colours
	public int moveLimit; //moves; seconds in mod 3

	/// <summary>
	/// {block type, count}; type 0 is an unused goal, type 5 takes a merge of any colour.
	/// </summary>
	public int[] goal1 = new int[2];
	public int[] goal2 = new int[2];
	public int[] goal3 = new int[2];
	public int[] goal4 = new int[2];
	public int[] goal5 = new int[2];

	public List<int[]> wall = new List<int[]>();
	public List<int[]> empty = new List<int[]>();
	/// <summary>
	/// {x, y} to the base colour (1 to 3) of the iced block there.
	/// </summary>
	public Dictionary<int[], int> iced = new Dictionary<int[], int>();

	/// <summary>
	/// A copy for one attempt, which the move boost and the spins may change; the lists stay shared, and a
	/// spin replaces wall and empty rather than changing them.
	/// </summary>
	public Level Copy()
	{
		return (Level)MemberwiseClone();
	}
}
