using System;
using UnityEngine;

namespace PelviVio
{
    /// <summary>
    /// Object that loads a serialized path as a resource.
    /// 
    /// The type of resource has to be known in code.
    /// </summary>
    [Serializable]
    public abstract class ObjectLink
    {
        protected ObjectLink()
        {
            
        }
    }
    
    /// <summary>
    /// Refers to an asset of type TObject by its path under a Resources folder. Equality and
    /// hashing use only that path.
    /// </summary>
    [Serializable]
    public class ObjectLink<TObject> : ObjectLink, ISerializationCallbackReceiver where TObject : UnityEngine.Object
    {
        [SerializeField]
        private int m_ObjectReferenceId;
        
        [SerializeField]
        private string m_Path = string.Empty;
        
        protected ObjectLink(string path)
        {
            // A null path is stored as empty, so Path is never null after construction. This keeps
            // Equals and GetHashCode from throwing.
            if (string.IsNullOrEmpty(path))
            {
                this.m_Path = string.Empty;
            }
            else
            {
                this.m_Path = path;
            }
        }

        protected ObjectLink() : this(string.Empty)
        {
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
        }

        public string Path
        {
            get { return m_Path; }
        }
        
        public int ObjectReferenceId
        {
            get { return m_ObjectReferenceId; }
        }

        /// <summary>
        /// Loads the resource at the backing Path synchronously from the Resources folder
        /// and returns the reference.
        /// </summary>
        /// <returns></returns>
        public TObject LoadResource()
        {
            // The "as" cast returns null when nothing at the path loads as TObject.
            return Resources.Load(Path, typeof(TObject)) as TObject;
        }
        
        /// <summary>
        /// Loads the resource at the backing Path asynchronously from the Resources folder and
        /// returns back a handle.
        /// </summary>
        public ResourceRequest LoadResourceAsync()
        {
            // The returned request must finish before its asset can be read.
            return Resources.LoadAsync<TObject>(Path);
        }

        /// <summary>
        /// If the object has already been loaded and cached, this will return true if the object
        /// points to it or false if it does not.
        /// </summary>
        /// <param name="asset"></param>
        /// <returns></returns>
        public bool PointsToLoadedAsset(TObject asset)
        {
            if (asset == null)
            {
                return false;
            }

            // Compares against the serialized id only. The id is never assigned in this class, so
            // it stays 0 unless set through serialization.
            return asset.GetInstanceID() == ObjectReferenceId;
        }

        public override string ToString()
        {
            return Path;
        }
        
        public override bool Equals(object obj)
        {
            // Exact runtime type matching means a subclass never equals its base link, even with
            // the same path.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return Path.Equals(((ObjectLink<TObject>)obj).Path);
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }

        public static implicit operator string(ObjectLink<TObject> objectLink)
        {
            // A null link throws here, because Path is read without a null check.
            return objectLink.Path;
        }

        public static implicit operator ObjectLink<TObject>(string path)
        {
            // Converting null or "" gives a link with an empty path.
            return new ObjectLink<TObject>(path);
        }
    }
}
