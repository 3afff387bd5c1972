/// <summary>
/// The game being played; each manager sets Settings.gameMode in InitGame.
/// </summary>
public enum GameModes {
	Endless,
	Clasic,
	Level,
	BonusFifteen,
	BonusFifteenLevel,
	MakeFifteen,
	MakeFifteenLevel
}
