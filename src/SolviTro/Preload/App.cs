/*
 * Handles scene start-up and two keyboard-driven effects for a bus object. App loads the scene at
 * build index 1 on start. DevPreload loads "_preload" when no "__app" object is found, and DDOL
 * keeps its object across scene loads. CarFlash blinks the bus renderer for a set time after Q is
 * pressed. CarMistakeAnim tilts the bus on Space and straightens it on Q, ignoring keys while a
 * tilt runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolviTro.Preload
{
    public class App : MonoBehaviour
    {
        private void Start()
        {
			SceneManager.LoadScene (1);
        }
    }

    public class DDOL : MonoBehaviour {
        public void Awake() {
            DontDestroyOnLoad(gameObject);
        }
    }

    public class DevPreload : MonoBehaviour {

		// Use this for initialization
		void Awake () {
			// finds the Core Object if we aren't loading from started game
			var go = GameObject.Find("__app");
			// GameObject.Find matches by name and returns only active objects, so an inactive
			// "__app" also triggers the reload.
			if(go == null) {
				SceneManager.LoadScene("_preload");
			}
		}
	}
}

public class CarFlash : MonoBehaviour
{

	public GameObject bus;
	public float intervals;
	public float lenght;
	private MeshRenderer meshRendComp;
	private bool blink;
	private bool flashing;
	// Use this for initialization
	void Start () {

			initFlash ();

	}

	private void initFlash() {
		if (bus.gameObject) {
			meshRendComp = bus.GetComponent<MeshRenderer> ();
		}

		blink = true;
	}


	void Update()
	{
		// Q starts a timed flash; a press while one is running is ignored.
		if (Input.GetKeyDown (KeyCode.Q) && !flashing) {
                StartCoroutine (Timer ());
            
        }
	}
		

	/// <summary>
	/// meshState starts true, so the first toggle hides the renderer. The loop checks blink only
	/// after each wait, so the renderer can stay toggled for up to one interval after blink clears.
	/// </summary>
	private IEnumerator Flashing(float timeLenght, float intervalTime) {

		bool meshState = true;
		if (!meshRendComp) {
            Debug.Log ("Null");
		} else {
			while (blink) {
				meshState = !meshState;
				meshRendComp.enabled = meshState;
				yield return new WaitForSeconds (intervalTime);
			}

			if (!blink) {
				meshState = true;
				meshRendComp.enabled = meshState;
			}
		}
		// Clearing this after the renderer is restored is what lets Update accept Q again.
		flashing = false;
	}

	private IEnumerator Timer() {

		blink = true;
		flashing = true;
		StartCoroutine (Flashing (lenght, intervals));

		yield return new WaitForSeconds (lenght);

		blink = false;

	}
}

public class CarMistakeAnim : MonoBehaviour {

	public GameObject bus;
	private Vector3 defaultRot;
	private Vector3 rightRot;
	private Vector3 leftRot;
	public float rotDuration = 1f;
	private bool isRotating;
	// Use this for initialization
	void Start () {
		
		defaultRot = bus.transform.rotation.eulerAngles;
		isRotating = false;
		rightRot = new Vector3 (0, 4, 0);
		leftRot = new Vector3 (0, -4, 0);

	}

	void Update () {

		if (Input.GetKeyDown (KeyCode.Space) && !isRotating) {
			StartCoroutine (Rotate (defaultRot, leftRot));
		}
		if (Input.GetKeyDown (KeyCode.Q) && !isRotating) {
			StartCoroutine (Rotate (leftRot, defaultRot));
		}
	}

	/// <summary>
	/// Quaternion.Lerp clamps t to 1, so an overshoot ends exactly at toRot; with rotDuration 1 and
	/// 0.4 s frames, t runs 0.4, 0.8, then 1.2.
	/// </summary>
	protected IEnumerator Rotate(Vector3 fromRot, Vector3 toRot) {

		float elapsedTime = 0f;
		float percentageComplete = 0f;

		isRotating = true;

		while (percentageComplete < 1) {
			elapsedTime += Time.deltaTime;
			percentageComplete = elapsedTime/rotDuration;

			bus.transform.rotation = Quaternion.Lerp(Quaternion.Euler(fromRot), Quaternion.Euler(toRot), percentageComplete);

			yield return null; 
		}

		isRotating = false;
	}
}
