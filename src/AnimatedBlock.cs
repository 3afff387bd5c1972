using UnityEngine;
using DG.Tweening;

/// <summary>
/// The press animation of a block tapped in a group too small to merge: a short squeeze.
/// </summary>
public class AnimatedBlock : MonoBehaviour {

	public void Press() {
		transform.DOPunchScale(new Vector3(-0.15f, -0.15f, 0f), 0.3f, 5, 1f);
	}
}
