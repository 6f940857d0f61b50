using UnityEngine;

/// <summary>
/// Moves the player forward every frame and slides it one lane width sideways when a move flag is
/// set.
/// </summary>
public class SimplePlayerController : MonoBehaviour {

	public bool canMove;        //This bool is used to controll whether the player can be controlled or not.  This can be useful for creating a game that has the player move on his own with the joystick or keys being used to indicate a direction to the player.  This bool makes it so that the player can be turned off while this is happening, preventing glitching.
	/// <summary>
	/// Applied per frame with no deltaTime, so the actual speed depends on frame rate.
	/// </summary>
	public float forwardSpeed;  //This variable determines the speed that our player will always be moving at.
	private float movementSpeed;        //This variable determines the speed that our player will move to the left or right.

	private bool playerIsMovingRight;   //The bool used to represent whether the player is moving right or not.
	private bool playerIsMovingLeft;    //The bool used to represent whether the player is moving left or not.

	private Vector3 movementDistance;   //This Vector3 determines how far the character moves to the right or left when the player gives the appropriate input.  The value here is very important because it also affects the lane structure of the game.  Note that the vector being used has a magnitude of 2, meaning that our lanes go 2 units to the right and 2 units to the left.  This is important to remember when building our map later on or else our player will be getting stuck against obstacles he's not actually touching visually.
	
	private float tempPlayerXPos;       //This variable holds the X position of the player when we move our player.  This is so that way we can determine at what X position we want our player to stop moving at once we've already begun moving him from one position to the next.

	// Use this for initialization
	void Start () {
		playerIsMovingRight = false;
		playerIsMovingLeft = false;
		
		movementDistance = Vector3.right * 2;
        movementSpeed = 5f;
    }
	
	// Update is called once per frame
	void Update () {
        if (canMove)
            moveForward();
	}

	/// <summary>
	/// Sideways movement runs in FixedUpdate while forward motion runs in Update, so the two
	/// advance at different rates.
	/// </summary>
	void FixedUpdate(){
		if (canMove){
			playerMovement();
		}
	}

	void moveForward(){
		this.transform.Translate(0, 0, forwardSpeed);
	}

	void playerMovement(){

		if (playerIsMovingLeft == true){
			if (this.tempPlayerXPos > (this.tempPlayerXPos - movementDistance.x)){
				// Each step moves 2 * 5 = 10 units per second along x until the target lane is
				// reached.
				this.transform.localPosition -= movementDistance * Time.deltaTime * movementSpeed;
				// Stops once x passes tempPlayerXPos minus the lane width, so tempPlayerXPos has
				// to be set to the starting x before the move flag is raised.
				if (this.transform.localPosition.x <= (tempPlayerXPos - movementDistance.x)){
					this.playerIsMovingLeft = false;
				}
			}
		}
		else if (playerIsMovingRight == true){
			if (this.tempPlayerXPos < (this.tempPlayerXPos + movementDistance.x)){
				this.transform.localPosition += movementDistance * Time.deltaTime * movementSpeed;
				if ( this.transform.localPosition.x >= (tempPlayerXPos + movementDistance.x)){
					this.playerIsMovingRight = false;
				}
			}
		}
	}
}
