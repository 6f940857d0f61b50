/*
 * Keeps a pedestrian in the LevelManager's list while it is enabled and moves it along a fixed
 * backward direction each time Move is called. Awake records the start position, and Start then
 * derives two side positions from it.
 */
using System;
using SolviTro.AudioConstants;
using UnityEngine;

namespace SolviTro.Environment.Pedestrians {
    public class AiPedestrian : MonoBehaviour {
        //Set Inspector
        [Space (5f)]
        [Header ("Movement")]
        public float posDistance = .2f;
        public float posSpeed = 1.0f;
        public float ParallaxSpeed = 4f;

        public bool vacuumed;

        //private 
        Vector3 Direction = Vector3.back;

        private Vector3 startPos, leftPos, rightPos;
        protected Vector3 movement;
        private Quaternion startRot, leftRot, rightRot;


        protected virtual void Awake () {
            startPos = transform.position;
            leftPos = startPos;
            rightPos = startPos;
        }

        /// <summary>
        /// Start runs after Awake, so startPos is already set. With posDistance 0.2 and a start x
        /// of 3, leftPos.x becomes 3.2 and rightPos.x becomes 2.8.
        /// </summary>
        protected virtual void Start () {
            leftPos.x = startPos.x + posDistance;
            rightPos.x = startPos.x - posDistance;
        }

        /// <summary>
        /// LevelManager.Instance must exist here. OnDisable undoes the registration, and vacuumed
        /// is cleared so that a reused object starts fresh.
        /// </summary>
        protected virtual void OnEnable () {
            LevelManager.Instance.addPedestrian (this.gameObject);
            vacuumed = false;

        }

        protected virtual void OnDisable () {
            LevelManager.Instance.removePedestrian (this.gameObject);
        }

        protected virtual void Update () {
        }

        /// <summary>
        /// With ParallaxSpeed 4, level speed 1.5 and deltaTime 0.02, the step is (0, 0, -0.12), and
        /// Translate applies it in local space. Without a LevelManager, the level speed factor is
        /// left out.
        /// </summary>
        public virtual void Move () {
            if (LevelManager.Instance == null) {
                movement = Direction * ParallaxSpeed * Time.deltaTime;
            } else {
                movement = Direction * ParallaxSpeed * LevelManager.Instance.speed * Time.deltaTime;
                leftPos = Direction * ParallaxSpeed * LevelManager.Instance.speed * Time.deltaTime;
                rightPos = Direction * ParallaxSpeed * LevelManager.Instance.speed * Time.deltaTime;
            }

            transform.Translate (movement);

        }
    }
}
