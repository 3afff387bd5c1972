/*
 * Cycles an Image's override sprite through sprites every 0.05 seconds, about 20 frames per
 * second, wrapping to the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimator : MonoBehaviour
{
    public Sprite[] sprites;
    /// <summary>
    /// Cached once in Start, so sprites must hold at least one entry by then.
    /// </summary>
    int count;
    int index;
    // Use this for initialization
    void Start()
    {
        count = sprites.Length;
        InvokeRepeating("UpdateInterval", 0.05f, 0.05f);
    }
    void UpdateInterval()
    {
        // The index is incremented before use, so the first frame shows sprites[1] when there is
        // more than one.
        index += 1;
        if (index >= count)
        {
            index = 0;
        }
        gameObject.GetComponent<Image>().overrideSprite = sprites[index];
    }
}
