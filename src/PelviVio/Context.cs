/*
 * Names a context by a string, but equality, == and hashing compare only a cached hash of that
 * name, while ordering compares the names ordinally. Null and empty names both map to hash 0, the
 * same as None. Unity does not serialize the private _hash field, so it is rebuilt after Unity
 * deserialization and after reading JSON. Only the name is ever written out.
 */
using System;
using UnityEngine;

namespace PelviVio
{
    [Serializable]
    public struct Context
        : ISerializationCallbackReceiver, IJsonSerializableNew, IEquatable<Context>, IComparable<Context>
    {
        #region constructors

        /// <summary>
        /// A null name becomes an empty one, so Context(null), Context("") and None all have hash 0
        /// and compare equal, although None.Name is null rather than empty.
        /// </summary>
        public Context(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                m_Name = string.Empty;

                _hash = 0;
            }
            else
            {
                m_Name = name;

                _hash = name.GetHashCode();
            }
        }

        #endregion constructors


        #region static fields

        public static readonly Context None = default(Context);

        #endregion static fields


        #region unity assigned fields

        [SerializeField]
        private string m_Name;

        #endregion unity assigned fields


        #region fields

        /// <summary>
        /// Derived from m_Name. Every path that sets the name must recompute it, or two contexts
        /// with the same name would not compare equal.
        /// </summary>
        private int _hash;

        #endregion fields


        #region methods

        #region ISerializationCallbackReceiver

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        } // ISerializationCallbackReceiver.OnBeforeSerialize()


        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // Unlike the constructor and the JSON reader, this leaves a null name as null and
            // normalizes only the hash.
            _hash = String.IsNullOrEmpty(m_Name) ? 0 : m_Name.GetHashCode();
        } // ISerializationCallbackReceiver.OnAfterDeserialize()

        #endregion ISerializationCallbackReceiver


        #region IJsonSerializableNew

        void IJsonSerializableNew.FromJsonElement(JsonElement element)
        {
            Assert.IsNotNull(element);

            m_Name = element.AsString();

            // Turns a null name into an empty one, as the constructor does.
            if (String.IsNullOrEmpty(m_Name))
            {
                m_Name = String.Empty;

                _hash = 0;
            }
            else
            {
                _hash = m_Name.GetHashCode();
            }
        } // IJsonSerializableNew.FromJsonElement


        JsonElement IJsonSerializableNew.ToJsonElement()
        {
            return new JsonPrimitive(m_Name);
        } // IJsonSerializableNew.ToJsonElement

        #endregion IJsonSerializableNew


        #region overrides

        public override bool Equals(object obj)
        {
            return obj is Context
                   && !ReferenceEquals(null, obj)
                   && ((Context) obj)._hash == _hash;
        }


        public bool Equals(Context other)
        {
            return _hash == other._hash;
        }


        public override int GetHashCode()
        {
            return _hash;
        }


        /// <summary>
        /// Orders by the ordinal character codes of the names, and string.CompareOrdinal places a
        /// null name before any non-null one.
        /// </summary>
        public int CompareTo(Context other)
        {
            return string.CompareOrdinal(m_Name, other.m_Name);
        }


        public override string ToString()
        {
            return string.Format("Name: {0}, Hash: {1}", m_Name, _hash);
        }

        #endregion overrides


        #region statics

        public static explicit operator string(Context context)
        {
            return context.m_Name;
        }


        public static explicit operator Context(string name)
        {
            // Goes through the constructor, so the name is normalized and hashed.
            return new Context(name);
        }


        public static bool operator ==(Context left, Context right)
        {
            return left._hash == right._hash;
        }


        public static bool operator !=(Context left, Context right)
        {
            return left._hash != right._hash;
        }

        #endregion statics

        #endregion methods


        #region properties

        public string Name
        {
            get { return m_Name; }
        }


        public int Hash
        {
            get { return _hash; }
        }

        #endregion properties
    } // struct Context
}
