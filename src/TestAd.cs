/*
 * CloseAd branches on the static type field, 1 by default, with a case for 1, a case for 2 and a
 * default.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TestAd : MonoBehaviour {

    public static int type = 1;

	void Start () {
	}
    public void CloseAd()
    {
        switch (type)
        {
            case 1:
                break;
            case 2:
                break;
            default:
                break;
        }
    }
}
