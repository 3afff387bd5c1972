// Bare layout standing in for the DailyGame scene: the GameLevel layout, playing the daily level.
public static partial class Scenes
{
	[Scene]
	static void DailyGame() => LevelGame("Mods");
}
