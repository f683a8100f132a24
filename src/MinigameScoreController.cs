/*
 * Counts hits toward a goal of five and shows the count as text such as "3/5". Every update at
 * five or more stops the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameScoreController : MonoBehaviour
{
    public Text currentScoreString;
    public GameObject scoreDisplay;

    public int score;

    public Timer timer;

    public void increaseScore(){
        score += 1;
        updateScoreString();
    }

    public void updateScoreString(){
        string toPlace = score.ToString() + "/5";
        currentScoreString.text = toPlace;
        if(score >= 5){
            timer.stopTimer();
        }
    }

    public int getScore(){
        return score;
    }
}
