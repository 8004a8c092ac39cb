using System.Collections.Generic;

namespace Ice
{
    /// <summary>
    /// The keys of a Curve, kept sorted by position.
    /// </summary>
    public class CurveKeyCollection
    {
        private List<CurveKey> keys = new List<CurveKey>();

        public int Count
        {
            get { return keys.Count; }
        }

        public CurveKey this[int index]
        {
            get { return keys[index]; }
        }

        /// <summary>
        /// Inserts the key at its position; a key at an existing position goes after the ones there.
        /// </summary>
        public void Add(CurveKey item)
        {
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position)
                i--;
            keys.Insert(i, item);
        }
    }
}
