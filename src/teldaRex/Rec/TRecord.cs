/*
 * Holds an ordered list of tagged fields, optionally tied to a result set whose tag set maps tags
 * to list positions. Tag lookups ask that tag set when one exists and otherwise scan the list. The
 * typed getters unbox the field's value, and the Add overloads wrap a value in a typed field and
 * return the record for chaining. WriteTo writes the field count and then each field, and includes
 * tag names only when no tag set is available. ReadFrom parses a 4-byte count and then that many
 * fields from a byte range, and returns a record with no result set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec
{
    public class TRecord
    {
        /// <summary>
        /// The constructors store the caller's list reference directly, so the caller and this
        /// record change the same list.
        /// </summary>
        private List<TField> _fields;
        /// <summary>
        /// When this has a TagSet, IndexOf and ContainsTag answer from it instead of Fields, and
        /// WriteTo leaves out tag names.
        /// </summary>
        private TResultSet _resultSet;

        public List<TField> Fields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fields; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _fields = value; }
        }

        public TResultSet ResultSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _resultSet; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { _resultSet = value; }
        }

        public int FieldCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Fields.Count; }
        }

        /// <summary>
        /// Starts with an empty list and no result set, so tag lookups scan the list and WriteTo
        /// includes tag names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord() : this(new List<TField>(), null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord(List<TField> fields) : this(fields, null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord(List<TField> fields, TResultSet rst)
        {
            Fields = fields;
            ResultSet = rst;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(int tag)
        {
            // This path does not look at Fields at all, so it assumes the list order matches the
            // tag set; SelfCheck tests that assumption.
            if (ResultSet != null && ResultSet.TagSet != null)
            {
                return ResultSet.TagSet.GetIndexByTag(tag);
            }

            // Linear scan returning the first match, so with duplicate tags the earlier field
            // wins: tags [7, 3, 7] give IndexOf(7) = 0, and IndexOf(5) throws
            // FieldNotFoundException.
            int idx = 0;
            foreach (TField field in Fields)
            {
                if (field.Tag == tag)
                {
                    return idx;
                }
                idx++;
            }
            throw new FieldNotFoundException(String.Format("Field was not found: {0}", tag));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsTag(int tag)
        {
            // Same choice as IndexOf: with a tag set the answer comes from the set and not from
            // the fields actually held.
            if (ResultSet != null && ResultSet.TagSet != null)
            {
                return ResultSet.TagSet.ContainsTag(tag);
            }

            // Without a tag set, an empty Fields list makes every tag absent.
            foreach (TField field in Fields)
            {
                if (field.Tag == tag)
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TField GetFieldByIndex(int idx)
        {
            return Fields[idx];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TField GetFieldByTag(int tag)
        {
            // In scan mode a missing tag throws FieldNotFoundException from IndexOf; in tag-set
            // mode an index outside the list makes the List indexer throw
            // ArgumentOutOfRangeException.
            return Fields[IndexOf(tag)];
        }

        // Performs a self check due to potential coding errors that may make this TRecord instance suspect
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SelfCheck()
        {
            // With no result set or no tag set, IndexOf falls back to scanning, so there is no
            // mapping to contradict.
            if (ResultSet == null)
            {
                return true;
            }
            if (ResultSet.TagSet == null)
            {
                return true;
            }
            // Every field j must map back to j: tags [4, 9] with a set giving 4→0 and 9→1 pass,
            // while a set giving 4→1 fails at j = 0.
            for (int j = 0; j < Fields.Count; j++)
            {
                if (ResultSet.TagSet.GetIndexByTag(Fields[j].Tag) != j)
                {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetValueByIndex(int idx)
        {
            return GetFieldByIndex(idx).Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetValueByTag(int tag)
        {
            return GetFieldByTag(tag).Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetObjectValueByTag(int tag)
        {
            return GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool? GetBooleanValueByTag(int tag)
        {
            // Each typed getter is an unboxing cast, so the stored value must be exactly that type
            // or null; a boxed int read through GetLongValueByTag throws InvalidCastException, and
            // a null value comes back as null.
            return (bool?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte? GetByteValueByTag(int tag)
        {
            return (byte?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public short? GetShortValueByTag(int tag)
        {
            return (short?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? GetIntValueByTag(int tag)
        {
            return (int?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? GetLongValueByTag(int tag)
        {
            return (long?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetStringValueByTag(int tag)
        {
            return (string)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? GetDecimalValueByTag(int tag)
        {
            return (decimal?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float? GetFloatValueByTag(int tag)
        {
            return (float?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? GetDoubleValueByTag(int tag)
        {
            return (double?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? GetDateValueByTag(int tag)
        {
            return (DateTime?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? GetTimestampValueByTag(int tag)
        {
            // Reads the same DateTime as GetDateValueByTag; only the method name differs.
            return (DateTime?)GetValueByTag(tag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(TField field)
        {
            // Appends without checking for an existing tag and without changing ResultSet or its
            // tag set.
            Fields.Add(field);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, bool? value)
        {
            Fields.Add(new TBoolField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, byte? value)
        {
            Fields.Add(new TByteField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, short? value)
        {
            Fields.Add(new TShortField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, int? value)
        {
            Fields.Add(new TIntField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, long? value)
        {
            Fields.Add(new TLongField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, DateTime? value)
        {
            // Every DateTime goes into a TTimestampField; no Add overload creates a separate date
            // field.
            Fields.Add(new TTimestampField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, float? value)
        {
            Fields.Add(new TFloatField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, double? value)
        {
            Fields.Add(new TDoubleField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, string value)
        {
            Fields.Add(new TStringField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, decimal? value)
        {
            Fields.Add(new TDecimalField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TRecord Add(int tag, byte[] value)
        {
            Fields.Add(new TByteArrayField(tag, value));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GMessage WriteTo(GMessage msg)
        {
            // Uses TEncoding.DefaultEncoding(); a reader must use the same encoding for string
            // fields to match.
            return WriteTo(msg, TEncoding.DefaultEncoding());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GMessage WriteTo(GMessage msg, TEncoding encoding)
        {
            bool includeTagNames;
            // The count comes first because ReadFrom reads a 4-byte count before any field.
            msg.Write(Fields.Count);
            if (ResultSet != null)
            {
                // A record with a tag set writes fields without names, and one without a tag set,
                // or without a result set, writes the names.
                includeTagNames = ResultSet.TagSet == null;
            }
            else
            {
                includeTagNames = true;
            }
            foreach (TField i in Fields)
            {
                i.WriteTo(msg, encoding, includeTagNames);
            }
            return msg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TRecord ReadFrom(byte[] bytes, int idx, int endIdx, TEncoding encoding)
        {
            // Rejects an empty or reversed range before reading the count.
            if (idx >= endIdx)
            {
                throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
            }

            // The count needs 4 bytes; with idx 10 and endIdx 12 the message reports 14 as the
            // index that would be reached.
            if (endIdx - idx < 4)
            {
                throw new MessageException(String.Format("Reading index ({0}) passed payload ending index: {1}", idx + 4, endIdx));
            }

            int cnt = QuickByteBuffer.ByteArrayToInt(bytes, idx);
            idx += 4;
            // A negative count from the payload is rejected here and never reaches the list
            // constructor.
            if (cnt < 0)
            {
                throw new MessageException(String.Format("Invalid field count: {0}", cnt));
            }
            // The one cursor is passed to every TField.ReadFrom call, so each field read continues
            // from the same shared position.
            Cursor i = new Cursor(idx);
            // Capacity is capped by the bytes left, so a count of 1,000,000 with 20 bytes
            // remaining reserves only 20 slots.
            List<TField> fields = new List<TField>(Math.Min(cnt, endIdx - idx));
            for (int j = 0; j < cnt; j++)
            {
                // No tag set is passed, and the new record has no ResultSet, so lookups on it scan
                // Fields.
                fields.Add(TField.ReadFrom(bytes, i, endIdx, null, encoding));
            }
            return new TRecord(fields);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TRecord ReadFrom(QuickByteBuffer buff)
        {
            return ReadFrom(buff, TEncoding.DefaultEncoding());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TRecord ReadFrom(QuickByteBuffer buff, TEncoding encoding)
        {
            // Parses the buffer's shared array from offset 0 up to Size, not up to the array's
            // length.
            return ReadFrom(buff.ToByteArrayShare(), 0, buff.Size, encoding);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TRecord ReadFrom(GMessage msg)
        {
            return ReadFrom(msg, TEncoding.DefaultEncoding());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TRecord ReadFrom(GMessage msg, TEncoding encoding)
        {
            // The offsets index into the array returned by ToByteArray(true), covering
            // PayloadStartIndex through PayloadStartIndex + PayloadSize.
            int startIdx = 0;
            startIdx = msg.PayloadStartIndex;
            int endIdx = 0;
            endIdx = startIdx + msg.PayloadSize;
            byte[] tmp = msg.ToByteArray(true);
            return ReadFrom(tmp, startIdx, endIdx, encoding);
        }
    }
}
