/*
 * Shows the next score goal as a panel that slides down, swaps its icon and slides back. Nothing
 * happens until StartGoal sets the active flag. After that, updateGoal picks the smallest listed
 * goal above the current score, and Clear resets to the lowest goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GoalManager : MonoBehaviour
{
    public GameObject particles;
    int[] goals = new int[] { 50000, 20000, 10000, 5000, 2000, 1000};
    int nextGoal = 0;
    public Sprite[] sprites;
    public Image icon;
    bool isActive;

    public void StartGoal() {
        isActive = true;
        // Calls beatMe by name after 5 s and then every 30 s, so renaming beatMe breaks this
        // without a compile error.
        InvokeRepeating("beatMe", 5, 30);
    }

    public void Clear(){
        if(!isActive) {
            return;
        }
        StartCoroutine(setNextGoal(goals[goals.Length-1]));
    }

    public IEnumerator startParticles() {
        particles.SetActive(true);
        yield return new WaitForSeconds(2);
        particles.SetActive(false);
    }
    public void beatMe(){
        StartCoroutine(beatMeCoroutine());
    }

    public IEnumerator beatMeCoroutine() {
        yield return new WaitForSeconds(2);
    }
    public void updateGoal(int score) {
        if(!isActive) {
            return;
        }
        for(int a=1;a<goals.Length;a++) {
            if(score>goals[a]) {
                if(goals[a-1]!=nextGoal) { 
                    // A score of 3000 first exceeds goals[4]=2000, so the goal becomes 5000 with
                    // sprite index 6-4=2. Scores of 1000 or less match nothing and leave the goal
                    // unchanged.
                    StartCoroutine(setNextGoal(goals[a-1], goals.Length-a));
                }
                break;
            }
        }
    }

    public IEnumerator setNextGoal(int nextGoal, int level = 0) {
        icon.sprite = sprites[level];
        transform.DOLocalMoveY(730, 0.6f);
        yield return new WaitForSeconds(0.6f);
        this.nextGoal = nextGoal;
        transform.DOLocalMoveY(880, 0.6f);
    }
}
