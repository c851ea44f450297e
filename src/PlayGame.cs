/*
 * Title-screen input: the first key press shows a credits message, and the next press loads the
 * scene named test.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayGame : MonoBehaviour
{
    public Text textRef;
    private int counter = 0, timer = 0;

    void Update()
    {
        if (Input.anyKeyDown && timer <= 0)
        {
            counter++;

            if (counter == 1)
            {
                textRef.text = "Thanks to Contributor One and Contributor Two for their contributions.\n\nMade for the 2017 Dream Diary Jam event.\n\nBe sure to follow the project at games.example/dream-arena or blog.example.\n\n\nPress any key to play."; 
            }
            else
            {
                Application.LoadLevel("test");
            }

            // Counted down in FixedUpdate, this cooldown ignores any press made within five fixed
            // steps of the previous one.
            timer = 5;
        }
    }

    void FixedUpdate()
    {
        if (timer > 0)
        {
            timer--;
        }
    }
}
