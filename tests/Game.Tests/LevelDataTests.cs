/*
 * Checks the level tables: mods 1 and 4 have groups E, M, H and I, while mods 2, 3 and 5 have only
 * E. Each table holds at least two levels, or one for mod 5, and every level's mod, group and
 * number match its keys. Sizes are 6 to 8, colours 2 to 4, and wall, empty and iced cells, given
 * as column then row, lie on the board.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The level tables LevelsLoader fills from src/Resources: every key the screens and boards read is there.
public class LevelDataTests
{
	[Fact]
	public void EveryTableHoldsTheModsGroupsAndLevelsTheCodeReads()
	{
		var groups = new Dictionary<int, string[]>
		{
			{ 1, new[] { "E", "M", "H", "I" } }, { 2, new[] { "E" } }, { 3, new[] { "E" } },
			{ 4, new[] { "E", "M", "H", "I" } }, { 5, new[] { "E" } },
		};
		Assert.Equal(groups.Keys.OrderBy(k => k), LevelsManager.levels.Keys.OrderBy(k => k));
		foreach (var mod in groups)
			foreach (string group in mod.Value)
			{
				var table = LevelsManager.levels[mod.Key][group];
				Assert.True(table.Count >= (mod.Key == 5 ? 1 : 2));
				foreach (var pair in table)
				{
					Level level = pair.Value;
					Assert.Equal((mod.Key, group, pair.Key), (level.mod, level.group, level.level));
					Assert.InRange(level.rows, 6, 8);
					Assert.InRange(level.columns, 6, 8);
					Assert.InRange(level.color, 2, 4);
					Assert.All(level.wall.Concat(level.empty).Concat(level.iced.Keys), cell =>
					{
						Assert.InRange(cell[0], 1, level.columns);
						Assert.InRange(cell[1], 1, level.rows);
					});
				}
			}
		Assert.Equal(12, LevelsManager.getModLevelCount(1));
		// The bonus and make-fifteen tables number their levels 1 to n in order.
		Assert.Equal(Enumerable.Range(1, BonusFifteenLevelsManager.levels.Count), BonusFifteenLevelsManager.levels.Values.Select(l => l.level));
		Assert.Equal(Enumerable.Range(1, MakeFifteenLevelsManager.levels.Count), MakeFifteenLevelsManager.levels.Values.Select(l => l.level));
		Assert.All(MakeFifteenLevelsManager.levels.Values, l => Assert.True(l.goal1 > 0 && l.moveLimit > 0));
	}
}
