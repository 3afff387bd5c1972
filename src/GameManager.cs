/*
 * Keeps one GameManager that survives scene loads and holds shared prefabs and sprites. Start adds
 * one to a stored game counter.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public GameObject BonusAnimation;
    public GameObject bombHelpPrefab;
    public Sprite[] sprites;
    public GameObject loloHelpPrefab;
    public GameObject block_blank;
    public Coroutine adColonyCoroutine;

    void Awake()
    {
        // The first instance becomes the static instance, and any later copy destroys its own
        // object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void Start()
    {
        InitGame();
    }

    public void InitGame()
    {
        PlayerPrefs.SetInt("Game.gameCount", PlayerPrefs.GetInt("Game.gameCount") + 1);
    }
}
