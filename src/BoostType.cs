/// <summary>
/// The boost armed by a BoostButton; None when no boost waits for a tap on the board.
/// </summary>
public enum BoostType {
	None,
	Thunderstorm,
	Magnet,
	Move
}
