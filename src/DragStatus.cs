/// <summary>
/// Values of ScrollSnapRect.dragStatus: 0 when the list is still, 1 when a drag has begun, 2 while
/// it is dragged.
/// </summary>
public static class DragStatus {
	public const int Stable = 0;
	public const int dragging = 2;
}
