/*
 * Sets up a two-player match and handles grabs on every physics step. Awake spawns two copies of
 * one character prefab, makes the second AI-controlled, flipped and desaturated, and links each
 * copy to its damage label and to the other as opponent. FixedUpdate first applies queued
 * animations. It then turns a new grab into parenting and grab animations. Finally it breaks the
 * grab once the held side's grab duration runs out or the grabber leaves its grabbing, pummel and
 * throw animations.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGame : MonoBehaviour
{
    private GameObject player1, player2;
    public Canvas canvasReference;

	void Awake ()
    {
        Application.targetFrameRate = 60;

        player1 = Instantiate(InteractableObjectList.madotsukiObject) as GameObject;
        player2 = Instantiate(InteractableObjectList.madotsukiObject) as GameObject;
        player2.GetComponent<Characters.Madotsuki>().aiControl = true;

        player1.transform.position = new Vector3(-2f, 0, 0);
        player2.transform.position = new Vector3(2f, 0, 0);

        // Flipped once, so the second player starts facing the other way from the first.
        player2.GetComponent<InteractableObject>().Flip();

        player2.GetComponent<Characters.Madotsuki>().sprite.GetComponent<SpriteRenderer>().material = InteractableObjectList.desatMaterial;

        // FindChild returns null for a missing child, so both label names must exist under the
        // canvas.
        player1.GetComponent<Characters.Madotsuki>().textReference = canvasReference.transform.FindChild("Player1Damage").GetComponent<Text>();
        player2.GetComponent<Characters.Madotsuki>().textReference = canvasReference.transform.FindChild("Player2Damage").GetComponent<Text>();

        player1.GetComponent<Characters.Madotsuki>().opponent = player2.GetComponent<Characters.Madotsuki>();
        player2.GetComponent<Characters.Madotsuki>().opponent = player1.GetComponent<Characters.Madotsuki>();
	}
	
	void FixedUpdate()
    {
        Characters.Madotsuki player1Script = player1.GetComponent<Characters.Madotsuki>();
        Characters.Madotsuki player2Script = player2.GetComponent<Characters.Madotsuki>();

        // An empty tag means no animation is queued. Attack and the clash code set these tags.
        if (player1Script.queuedAnimationTag != string.Empty)
        {
            player1Script.ChangeAnimation();
        }

        if (player2Script.queuedAnimationTag != string.Empty)
        {
            player2Script.ChangeAnimation();
        }

        // A grab counts as new only while the target is not yet parented to the grabber, so the
        // parenting below runs once per grab.
        bool player1Grabs = player1Script.grabTarget == player2 && player2.transform.parent != player1.transform;
        bool player2Grabs = player2Script.grabTarget == player1 && player1.transform.parent != player2.transform;

        // If both players grabbed each other in the same step, both grabs are cancelled.
        if (player1Grabs && player2Grabs)
        {
            player1Script.grabTarget = null;
            player2Script.grabTarget = null;
        }
        else if (player1Grabs)
        {
            // Parenting without keeping world position, then zeroing the local position, places
            // the held player at the grabber's origin.
            player2.transform.SetParent(player1.transform, false);
            player2.transform.localPosition = Vector3.zero;

            player1Script.SetAnimation("Grabbing");
            player2Script.SetAnimation("Grabbed");

            // If both face the same way, the held player is flipped so they face each other.
            if (player1Script.facing == player2Script.facing)
            {
                player2Script.Flip();
            }
        }
        else if (player2Grabs)
        {
            player1.transform.SetParent(player2.transform, false);
            player1.transform.localPosition = Vector3.zero;

            player2Script.SetAnimation("Grabbing");
            player1Script.SetAnimation("Grabbed");

            if (player1Script.facing == player2Script.facing)
            {
                player1Script.Flip();
            }
        }

        // The grab breaks when the held player's grabDuration reaches zero, or when the grabber is
        // in none of the grabbing, pummel or throw animations.
        if ((player1Script.grabTarget == player2 && (player2Script.grabDuration <= 0 || (!player1Script.AnimHasTag("grabbing") && !player1Script.AnimHasTag("pummel") && !player1Script.AnimHasTag("throw")))) ||
            (player2Script.grabTarget == player1 && (player1Script.grabDuration <= 0 || (!player2Script.AnimHasTag("grabbing") && !player2Script.AnimHasTag("pummel") && !player2Script.AnimHasTag("throw")))))
        {
            player1Script.grabTarget = null;
            player2Script.grabTarget = null;

            player1.transform.parent = null;
            player2.transform.parent = null;

            player1Script.SetAnimation("Grab Break");
            player2Script.SetAnimation("Grab Break");

            // Each player is pushed 4 along x against its own facing. With facing 1, the x
            // velocity drops by 4.
            player1.GetComponent<Rigidbody2D>().velocity = new Vector2(player1.GetComponent<Rigidbody2D>().velocity.x - 4 * player1Script.facing, player1.GetComponent<Rigidbody2D>().velocity.y);
            player2.GetComponent<Rigidbody2D>().velocity = new Vector2(player2.GetComponent<Rigidbody2D>().velocity.x - 4 * player2Script.facing, player2.GetComponent<Rigidbody2D>().velocity.y);
        }
    }
}
