/*
 * Gives each tag of a fixed schema a position and looks it up either way: the constructor copies
 * the list and builds a tag-to-index dictionary for tag lookups, while index lookups read the
 * copied list.
 */
namespace teldaRex.Rec
{
    using System;
    using System.Collections.Generic;

    public class TTagSet
    {
        public int Size => this.TagList.Count;

        /// <param name="tagList">
        /// List of tags for schema; must be predefined to ensure consistency
        /// </param>
        public TTagSet(List<int> tagList)
        {
            // Copying keeps later changes to the caller's list from breaking the map.
            this.TagList = new List<int>(tagList);

            // now set up key-index mapping
            this.TagMap = new Dictionary<int, int>(this.TagList.Count);
            int idx = 0;
            foreach (int i in this.TagList)
            {
                // A repeated tag makes Add throw ArgumentException; for tags 5, 9 the map holds 5
                // to 0 and 9 to 1.
                this.TagMap.Add(i, idx++);
            }
        }

        public bool ContainsTag(int tag)
        {
            return this.TagMap.ContainsKey(tag);
        }

        internal List<int> TagList { get; private set; }

        private Dictionary<int, int> TagMap { get; set; }

        public int GetIndexByTag(int tag)
        {
            int idx;
            if (this.TagMap.TryGetValue(tag, out idx))
                return idx;

            throw new FieldNotFoundException(string.Format("Tag {0} was not found!", tag));
        }

        public int GetIndexByTagNoThrow(int tag)
        {
            int idx;
            if (this.TagMap.TryGetValue(tag, out idx))
                return idx;

            // -1 marks a missing tag, since valid indexes start at 0.
            return -1;
        }

        public int GetTagByIndex(int idx)
        {
            return this.TagList[idx];
        }
    }
}
