/*
 * Slides an object straight back along z at the level speed times its own multiplier, and
 * deactivates it once it passes z -40.
 */
using UnityEngine;
using SolviTro.Environment;

namespace SolviTro.Environment {
	public class Parallax : MonoBehaviour
	{
		public Vector3 moveVector;
        public float localSpeed = 20;

        private float lmSpeed {
            get {
                return LevelManager.Instance.speed;
            }
        }

        void Awake () {
		}
		
		// Update is called once per frame
		void Update () {
            // Independent of frame rate: speed 2 with multiplier 20 moves 40 units per second.
            moveVector = lmSpeed * localSpeed * Vector3.back * Time.deltaTime;
            transform.position += moveVector;
            if ( transform.position.z < -40 ) {
				gameObject.SetActive (false);
			}
			
		}
	}
}
