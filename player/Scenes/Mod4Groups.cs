// Bare layout standing in for the Mod4Groups scene: the group cards of level mode 4 (two-block links).
public static partial class Scenes
{
	[Scene]
	static void Mod4Groups()
	{
		var canvas = GroupsScreen<Mod4GroupsScene>();
		GroupCard(canvas, "Mod4_Easy", 4, "E");
		GroupCard(canvas, "Mod4_Medium", 4, "M");
		GroupCard(canvas, "Mod4_Hard", 4, "H");
		GroupCard(canvas, "Mod4_Iced", 4, "I");
	}
}
