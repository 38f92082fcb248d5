/*
 * Base classes for pluggable callbacks: filters on datasets, class IDs, class forms and attribute
 * codes, an ordering of class IDs, and attribute-match checks. A subclass overrides each default
 * body, so a filter left un-overridden rejects everything, while the match filter accepts
 * everything.
 */
using System;

namespace RenteRen
{
    public abstract class SVSFilter
    {
        public virtual bool Accept(SVS svs)
        {
            return false;
        }
    }

    public abstract class ClassIDFilter
    {
        public virtual bool Accept(uint classID)
        {
            return false;
        }
    }

    public abstract class ClassIDAndFormFilter
    {
        public virtual bool Accept(uint classID, SVSForm.Type type)
        {
            return false;
        }
    }

    public abstract class AttributeFilter
    {
        public virtual bool Accept(ushort attCode)
        {
            return false;
        }
    }

    public abstract class ClassIDComparer
    {
        /// <summary>
        /// The default returns 0, which treats every pair of class IDs as equal.
        /// </summary>
        public virtual int Compare(uint classID1, uint classID2)
        {
            return 0;
        }
    }

    public class MatchAttributeData
    {
        public ushort MatchIndex
        {
            get { return mMatchIndex; }
        }
        public Attribute MatchAttribute
        {
            get { return mAtt; }
        }
        public ObjectID MatchObjectID
        {
            get { return mObj; }
        }

        /// <summary>
        /// The fields are internal, so code in this assembly can fill them while outside callers
        /// see only the read-only properties.
        /// </summary>
        internal ushort mMatchIndex;
        internal Attribute mAtt;
        internal ObjectID mObj;

        internal MatchAttributeData(ushort matchIndex, Attribute att, ObjectID objID)
        {
            mMatchIndex = matchIndex;
            mAtt = att;
            mObj = objID;
        }

        /// <summary>
        /// Empty state: the index is ushort.MaxValue (65535) and both the attribute and the object
        /// are null.
        /// </summary>
        internal MatchAttributeData()
        {
            mMatchIndex = ushort.MaxValue;
            mAtt = null;
            mObj = null;
        }
    }

    public abstract class MatchAttributeFilter
    {
        public virtual bool MatchAttribute(MatchAttributeData matchAttData)
        {
            return true;
        }
    }
}
