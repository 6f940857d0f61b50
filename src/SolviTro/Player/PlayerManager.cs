using System.Collections;
using UnityEngine;
using SolviTro.Tools;

namespace SolviTro.Player {

	/// <summary>
	/// Static helper for grid-bound mistakes and a wobble or flash on a pooled object; init must
	/// run before any of it, because it reads objBound and BoundGrid.
	/// </summary>
	public static class PlayerManager {

		public static float rotDuration = 1f;
		private static int currentPlayerMistakes, maxPlayerMistakes;
        private static BoundGrid boundGrid;
        private static Tools.ObjectPoolSystem.PoolableObj objBound;
        private static Vector3 defaultRot, rightRot, leftRot;
        private static bool isRotating;
        public static float intervals;
        public static float lenght;
        private static MeshRenderer meshRendComp;
		private static bool blink;

		private static void init() {

        	boundGrid = BoundGrid.Instance;
            
			defaultRot = objBound.transform.rotation.eulerAngles;
			isRotating = false;
			rightRot = new Vector3 (0, 4, 0);
			leftRot = new Vector3 (0, -4, 0);

			if (objBound.gameObject) {
				meshRendComp = objBound.GetComponent<MeshRenderer> ();
			}

			blink = true;
		}
		// Display wrong spot and increase mistake tics
		private static bool checkPlayerMistake(int location) {

			// Locations are getPlayerLocation's: a mistake is a flagged grid one lane beside the
			// player, so the centre (1) counts either side and a side (0 or 2) counts the centre.
			if (location == 1 && boundGrid.RightGrid) //1 refers to Center
				return true;
			if (location == 1 && boundGrid.LeftGrid)
				return true;
			
			if (location == 2 || location == 0) { //0 and 2 refer to Left and Right
				if(boundGrid.CenterGrid)
					return true;
			}

			if (!boundGrid.CenterGrid && !boundGrid.LeftGrid && !boundGrid.RightGrid)
				return false;
			return false;
		}

		private static int getPlayerLocation() {

			// Location codes: 1 is centre, 0 left, 2 right and -1 none; Center is tested first, so
			// overlapping bounds count as centre.
			if (boundGrid.CenterBound.Intersects (objBound.GetBounds ()))
				return 1;
			if (boundGrid.LeftBound.Intersects (objBound.GetBounds ()))
				return 0;
			if (boundGrid.RightBound.Intersects (objBound.GetBounds ()))
				return 2;

			return -1;
		} 

		private static bool checkPlayerDeath() {

			// Death means the mistake count has reached the maximum.
			if (currentPlayerMistakes >= maxPlayerMistakes)
				return true;
			
			return false;
		}
		/**
		 * This function should only be called when a passenger 
		 * missed the bus stop by one grid
		 * */ 
		private static void updatePlayerMistakes() {

			if (checkPlayerMistake (getPlayerLocation())) 
				currentPlayerMistakes++;
		}
		//Rotation
		private static IEnumerator Rotate(Vector3 fromRot, Vector3 toRot) {

			float elapsedTime = 0;
			float percentageComplete = 0;

			isRotating = true;

			while (percentageComplete < 1){
				elapsedTime += Time.deltaTime;
				percentageComplete = elapsedTime/rotDuration;

				objBound.transform.rotation = Quaternion.Lerp(Quaternion.Euler(fromRot), 
					Quaternion.Euler(toRot), percentageComplete);

				yield return null; 
			}

			isRotating = false;
		}

		private static IEnumerator Flashing(float timeLenght, float intervalTime) {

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
		}
		//Blink Timer
		private static IEnumerator Timer() {

			blink = true;

			// Flashing keeps blinking until this timer clears blink after lenght seconds.
			yield return new WaitForSeconds (lenght);

			blink = false;

		}
	}
}
