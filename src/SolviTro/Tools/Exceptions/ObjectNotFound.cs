/*
 * Two exception types report missing objects with fixed messages, one carrying a single object
 * name and the other an array of names, each exposed through a read-only virtual property.
 */
using System;
using UnityEngine;

namespace SolviTro.Tools.Exceptions
{
    public class ObjectNotFound : Exception
    {
        private string objectName = "not specified";
        protected string notFoundMessage;

        public ObjectNotFound(string objName = null)
        {
            notFoundMessage = "Object not found";
            // This replaces the "not specified" default even when the argument is left at its null
            // default, so ObjectName returns null when no name is given.
            objectName = objName;
        }

        public override string Message
        {
            get { return notFoundMessage; }
        }

        public virtual string ObjectName
        {
            get { return objectName; }
        }

    }

    public class ObjectsNotFound : Exception
    {
        private string[] objNames;
        private string objNotFoundMessage = "Objects not found";

        public ObjectsNotFound(string[] objNames = null){
            this.objNames = objNames;
        }

        public override string Message
        {
            get { return objNotFoundMessage; }
        }

        public virtual string[] ObjectNames
        {
            get { return objNames; }
        }


    }
}
