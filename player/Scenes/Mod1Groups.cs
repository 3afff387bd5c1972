// Bare layout standing in for the Mod1Groups scene: the group cards (GroupController) of the level
// modes 1, 2 and 3, the progress of the selected mode, and the way back to Mods.
using UnityEngine;

public static partial class Scenes
{
	[Scene]
	static void Mod1Groups()
	{
		var canvas = GroupsScreen<Mod1GroupsScene>();
		GroupCard(canvas, "Mod1_Easy", 1, "E");
		GroupCard(canvas, "Mod1_Medium", 1, "M");
		GroupCard(canvas, "Mod1_Hard", 1, "H");
		GroupCard(canvas, "Mod1_Iced", 1, "I");
		GroupCard(canvas, "Mod2_Easy", 2, "E");
		GroupCard(canvas, "Mod3_Easy", 3, "E");
	}

	// What both groups screens hold: the screen's script, stats, titles, gold and the back button.
	static GameObject GroupsScreen<T>() where T : Component
	{
		var canvas = Common();
		canvas.AddComponent<T>();
		Lay.Text(canvas, "CenterGroup/StatsGroup/levelPercentage");
		Lay.Text(canvas, "CenterGroup/StatsGroup/levelText");
		Lay.Text(canvas, "CenterGroup/Texts/groupsText");
		Lay.Text(canvas, "CenterGroup/Texts/goldCount");
		Lay.At(canvas, "CenterGroup/BackButton", typeof(SceneTransition)).GetComponent<SceneTransition>().scene = "Mods";
		return canvas;
	}

	// A group card: its button opens the level list of that mode and group.
	static void GroupCard(GameObject canvas, string name, int mod, string group)
	{
		var card = Lay.At(canvas, "CenterGroup/Groups/" + name, typeof(GroupController)).GetComponent<GroupController>();
		card.mod = mod;
		card.group = group;
		Lay.Text(card.gameObject, "Text");
		Lay.Text(card.gameObject, "scoreGroup/Text");
	}
}
