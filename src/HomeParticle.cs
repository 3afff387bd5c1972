/*
 * Drifts a UI image from a random spot along the top edge down to y -2750 over 30 to 40 seconds,
 * recolouring and spinning it, then restarts from the top forever.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HomeParticle : MonoBehaviour
{

    int xLimit = 1350;
    int yLimit = -2750;

    Color32[] colors = new Color32[4];

    void Start()
    {
        // Each colour is 93% theme A1 with a little of one B colour, so particles stay close to
        // the background tint.
        colors[0] = Color.Lerp(ThemeManager.theme.B1, ThemeManager.theme.A1, .93f);
        colors[1] = Color.Lerp(ThemeManager.theme.B2, ThemeManager.theme.A1, .93f);
        colors[2] = Color.Lerp(ThemeManager.theme.B3, ThemeManager.theme.A1, .93f);
        colors[3] = Color.Lerp(ThemeManager.theme.B4, ThemeManager.theme.A1, .93f);
        startAnimation();
    }

    void startAnimation() {
        randomXCoor();
        int x = UnityEngine.Random.Range(0, xLimit);
        float ti = UnityEngine.Random.Range(30f, 40f);

        // OnComplete calls startAnimation again, which moves the object back to y 0 and starts a
        // new fall, making an endless loop.
        transform.DOLocalMove(new Vector3(x, yLimit, 0), ti).OnComplete(() => 
          {
              startAnimation();
          }
        );

        Color32 color = colors[UnityEngine.Random.Range(0, colors.Length)];
        transform.GetComponent<Image>().DOColor(color,0.1f);
        gameObject.transform.DORotate(new Vector3(0, 0, 360), Random.Range(15.0f, 30.0f), RotateMode.FastBeyond360);
    }

    void randomXCoor() {
        int x = UnityEngine.Random.Range(0, xLimit);
        setCoor(x, 0);
    }

    void randomCoor() {
        int x = UnityEngine.Random.Range(0, xLimit);
        int y = UnityEngine.Random.Range(yLimit, 0);
        setCoor(x, y);
    }

    void setCoor(int x, int y) {
        transform.localPosition = new Vector3(x,y, 0);
    }
}
