using UnityEngine;

public class Scene2_Storypoints : MonoBehaviour
{
    public GameObject luna;

    // Start is called before the first frame update
    void Start()
    {
        // luna must carry a PlayerFighter, or GetComponent returns null and this throws.
        luna.GetComponent<PlayerFighter>().StopPoison();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GoToEndOfDemo() {
        SceneController.MySceneController.FadeToNextScene("EndOfDemo", 3.0f);
    }
}
