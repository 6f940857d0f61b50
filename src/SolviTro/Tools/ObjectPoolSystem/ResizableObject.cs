/*
 * Pooled object carrying In and Out vectors and an InOutSetup flag; its own Start and Update do
 * nothing.
 */
using UnityEngine;

namespace SolviTro.Tools.ObjectPoolSystem
{
    public class ResizableObject : PoolableObj
    {
        public bool InOutSetup { get; set; }

        public Vector3 In;
        public Vector3 Out;


        #region UnityCalled
        protected virtual void Start()
        {
        }

        protected new virtual void Update()
        {
        }
        #endregion
    }
}
