/*
 * Maps an ordered list of tag names to their positions and back. Lookups first try an exact match,
 * then fall back to a case-insensitive match through a map of uppercased tags that is built only
 * on the first lookup that needs it. Missing tags either throw or return -1, depending on the
 * method used.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 0693
#pragma warning disable 1591

namespace teldaRex.Rec
{
	public class NTagSet
	{
private List<string> _TagList;
/// <summary>
/// Stays null until TagMapUpper is first read.
/// </summary>
private Dictionary<string, int> _TagMapUpper;
private Dictionary<string, int> _TagMap;

		internal List<string> TagList
		{
			get
			{
				return this._TagList;
			}
			private set
			{
				this._TagList = value;
			}
		}

		// Case insensitive
		private Dictionary<string, int> TagMapUpper
		{
			get
			{
				if (this._TagMapUpper == null)
				{
					// Two tags that differ only in case make Add throw here, on the first
					// case-insensitive lookup rather than at construction.
					this._TagMapUpper = new Dictionary<string, int>(this.TagList.Count);
					int idx = 0;
					foreach (string tag in this.TagList)
						this._TagMapUpper.Add(tag.ToUpper(), idx++);
				}
				return this._TagMapUpper;
			}
		}

		private Dictionary<string, int> TagMap
		{
			get
			{
				return this._TagMap;
			}
			set
			{
				this._TagMap = value;
			}
		}

		public int Size
		{
			get
			{
				return this.TagList.Count;
			}
		}

		public NTagSet(List<string> nameList)
		{
			// The input list is copied, so later changes to nameList do not shift indexes.
			this.TagList = new List<string>(nameList);
			this.TagMap = new Dictionary<string, int>(this.TagList.Count);

			int idx = 0;
			// An exact duplicate tag in nameList makes Add throw during construction.
			foreach (string tag in this.TagList)
				this.TagMap.Add(tag, idx++);
		}

		public bool ContainsTag(string tag)
		{
			return (this.TagMap.ContainsKey(tag) || this.TagMapUpper.ContainsKey(tag.ToUpper()));
		}

		public int GetIndexByTag(string tag)
		{
			int idx;
			// With tags Id and Name, "NAME" misses the exact map but finds NAME in the uppercase
			// map and returns 1.
			if (this.TagMap.TryGetValue(tag, out idx))
				return idx;

			if (this.TagMapUpper.TryGetValue(tag.ToUpper(), out idx))
				return idx;

			throw new FieldNotFoundException(String.Format("Field {0} was not found!", tag));
		}

		public int GetIndexByTagNoThrow(string tag)
		{
			int idx;
			if (this.TagMap.TryGetValue(tag, out idx))
				return idx;

			if (this.TagMapUpper.TryGetValue(tag.ToUpper(), out idx))
				return idx;

			// Returns -1 instead of throwing FieldNotFoundException.
			return -1;
		}

		public string GetTagByIndex(int idx)
		{
			// An index outside 0 to Size - 1 makes the list indexer throw.
			return this.TagList[idx];
		}
	}
}
#pragma warning restore 0693
#pragma warning restore 1591
