using System.Collections.Generic;

public class MakeFifteenLevel{
	public int level;
    public int goal1;
    public int goal2;
    public int goal3;
    public int goal4;
    public int goal5;
    public int moveLimit;
    public int rows=6;
	public int columns=6;
    /// <summary>
    /// The fixed 9x9 arrays leave room beyond the default 6x6 board, which matters if rows or
    /// columns grow.
    /// </summary>
    public int [,] wallBlocks=new int[9,9];
    public int [,] mapBlocks=new int[9,9];

    public List<int[]> wall=new List<int[]>();
    public List<int[]> empty=new List<int[]>();
	/// <summary>
	/// An int[] key is compared by reference, so a lookup with a newly built coordinate array never
	/// finds an existing entry.
	/// </summary>
	public Dictionary<int[],int> iced=new Dictionary<int[],int>();

	/// <summary>
	/// A copy for one attempt, so a move boost raises its moveLimit and not the level table's.
	/// </summary>
	public MakeFifteenLevel Copy(){
		return (MakeFifteenLevel)MemberwiseClone();
	}
}
