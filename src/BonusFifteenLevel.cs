using System.Collections.Generic;
using UnityEngine;

public class BonusFifteenLevel
{
	public int level = 0;

	public int goal1 = 0;
	public int goal2 = 0;
	public int goal3 = 0;
	public int goal4 = 0;
	public int goal5 = 0;

	public int moveLimit = 0;

	public int rows = 6;
	public int columns = 6;

	/// <summary>
	/// Sized 9 by 9 for 1-based indexing up to 8 rows or columns; the default board is 6 by 6.
	/// </summary>
	public int[,] wallBlocks = new int[1 + 8, 1 + 8];
	public int[,] mapBlocks = new int[1 + 8, 1 + 8];

	public List<int[]> wall = new List<int[]>();
	public List<int[]> empty = new List<int[]>();
	/// <summary>
	/// int[] keys compare by reference, so lookups only find the exact array instance that was
	/// added.
	/// </summary>
	public Dictionary<int[], int> iced = new Dictionary<int[], int>();

	/// <summary>
	/// A copy for one attempt, so a move boost raises its moveLimit and not the level table's.
	/// </summary>
	public BonusFifteenLevel Copy()
	{
		return (BonusFifteenLevel)MemberwiseClone();
	}
}
