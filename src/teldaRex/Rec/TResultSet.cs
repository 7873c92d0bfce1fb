/*
 * Holds an ordered list of records with an optional shared tag set, and converts it to and from a
 * binary message layout. Records added through the constructors or Add get their ResultSet
 * back-reference pointed at this instance. CreateTagSet derives the tag set from the first
 * record's field tags, and ColumnCount and GetColumnTag throw while no tag set exists. WriteTo
 * emits a row count, a one-byte tag-set flag, the optional tag list and then each record. The
 * ReadFrom overloads parse that layout between payload bounds, and pass each column's tag to field
 * reading only when the flag byte is 1.
 */
using System;
using System.Collections.Generic;
using jaldaNia;

namespace teldaRex.Rec
{

    public partial class TResultSet
    {
        public List<TRecord> Records
        {
            get;
            private set;
        }

        public TTagSet TagSet
        {
            get;
            private set;
        }

        public int RecordCount
        {
            get
            {
                return Records.Count;
            }
        }

        public int ColumnCount
        {
            get
            {
                if (TagSet == null)
                {
                    throw new MessageException(string.Format("There is no tag set, column count might be different for each record!"));
                }

                return TagSet.Size;
            }
        }

        public TResultSet() : this(new List<TRecord>(), null)
        {
        }

        public TResultSet(List<TRecord> records) : this(records, null)
        {
        }

        /// <summary>
        /// The list is kept by reference rather than copied, and every record already in it has its
        /// back-reference set to this set.
        /// </summary>
        public TResultSet(List<TRecord> records, TTagSet tagSet)
        {
            this.Records = records;
            this.TagSet = tagSet;
            foreach (TRecord r in this.Records)
            {
                r.ResultSet = this;
            }
        }

        /// <summary>
        /// Returns false, leaving TagSet unchanged, when there are no records or the first record
        /// has no fields. Later records are not compared with the first. With first-record tags 3,
        /// 7, 3, it throws at the third field, before TagSet is assigned.
        /// </summary>
        public bool CreateTagSet()
        {
            if (this.Records.Count == 0)
            {
                return false;
            }

            TRecord firstRecord = this.Records[0];
            if (firstRecord.FieldCount == 0)
            {
                return false;
            }

            var fieldTypeList = new List<int>(firstRecord.FieldCount);

            foreach (TField field in firstRecord.Fields)
            {

                if (fieldTypeList.Contains(field.Tag))
                {
                    throw new FieldAlreadyExistsException(string.Format("Field already exists, tag: {0}", field.Tag));
                }

                fieldTypeList.Add(field.Tag);
            }

            this.TagSet = new TTagSet(fieldTypeList);

            return true;
        }

        public int GetColumnTag(int colIdx)
        {
            if (TagSet == null)
            {
                throw new MessageException(string.Format("There is no tag set, column count and name might be different for each record!"));
            }

            return TagSet.GetTagByIndex(colIdx);
        }
    
        public TRecord GetRecord(int idx)
        {
            return this.Records[idx];
        }

        public TResultSet Add(TRecord record)
        {
            this.Records.Add(record);
            record.ResultSet = this;
            return this;
        }

        /// <summary>
        /// The flag byte is 1 when tag-set data follows (count, then each tag) and 0 when it
        /// doesn't. ReadFrom consumes the same items in the same order.
        /// </summary>
        public GMessage WriteTo(GMessage msg, TEncoding encoding)
        {
            msg.Write(this.Records.Count);
            if (this.TagSet != null)
            {
                msg.Write((byte)1);
                msg.Write(this.TagSet.Size);
                foreach (int type in this.TagSet.TagList)
                {
                    msg.Write(type);
                }
            }
            else
            {
                msg.Write((byte)0);
            }
            foreach (TRecord _record in this.Records)
            {
                _record.WriteTo(msg, encoding);
            }
            return msg;
        }

        public static TResultSet ReadFrom(byte[] bytes, int idx, int endIdx, TEncoding encoding)
        {
            int rowCount;
            int colFldCount;
            bool hasTagSet;
            List<int> fldTags = null;
            int endRsetIdx;
            TResultSet rset;

            if (idx >= endIdx)
            {
                throw new MessageException(string.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
            }

            // Five bytes are needed: four for the row count and one for the tag-set flag.
            EnsureAvailable(idx, 5, endIdx);
            rowCount = QuickByteBuffer.ByteArrayToInt(bytes, idx);
            
            idx += 4;
            hasTagSet = bytes[idx] == 1;

            idx++;
            rset = new TResultSet();
            if (hasTagSet)
            {
                EnsureAvailable(idx, 4, endIdx);
                colFldCount = QuickByteBuffer.ByteArrayToInt(bytes, idx);

                idx += 4;
                // Each tag takes four bytes, so the count may not exceed the remaining bytes
                // divided by four. For example, 10 remaining bytes allow at most 2 tags. Dividing
                // rather than multiplying avoids overflow, and the check lets the tag loop read
                // without per-tag bounds checks.
                if (colFldCount < 0 || colFldCount > (endIdx - idx) / 4)
                {
                    throw new MessageException(string.Format("Invalid tag count ({0}) at index {1}, payload ending index: {2}", colFldCount, idx, endIdx));
                }
                fldTags = new List<int>(colFldCount);

                for (int i = 0; i < colFldCount; i++)
                {
                    int tag = QuickByteBuffer.ByteArrayToInt(bytes, idx);
                    
                    idx += 4;
                    fldTags.Add(tag);
                }
                rset.TagSet = new TTagSet(fldTags);
            }
            
            endRsetIdx = endIdx;
            for (int i = 0; i < rowCount; i++)
            {
                int fldCount;
                List<TField> fields;

                // A negative row count makes this loop run zero times, which yields an empty set.
                if (idx >= endRsetIdx)
                {
                    throw new MessageException(string.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
                }

                EnsureAvailable(idx, 4, endIdx);
                fldCount = QuickByteBuffer.ByteArrayToInt(bytes, idx);

                idx += 4;
                // Capping the field count at the tag count keeps fldTags[idxFld] in range when a
                // tag set is present.
                if (fldCount < 0 || fldCount > endIdx - idx || (hasTagSet && fldCount > fldTags.Count))
                {
                    throw new MessageException(string.Format("Invalid field count ({0}) at index {1}, payload ending index: {2}", fldCount, idx, endIdx));
                }
                fields = new List<TField>(fldCount);
                // The cursor is advanced by each TField.ReadFrom call, because field lengths vary.
                // idx is resynced from it after the row.
                Cursor cursor = new Cursor(idx);

                for (int idxFld = 0; idxFld < fldCount; idxFld++)
                {
                    fields.Add(TField.ReadFrom(bytes, cursor, endIdx, hasTagSet ? (int?)fldTags[idxFld] : null, encoding));
                }

                // Add also sets the record's back-reference to rset.
                rset.Add(new TRecord(fields, rset));
                idx = cursor.Idx;
            }

            return rset;
        }

        /// <summary>
        /// Comparing with endIdx - idx, instead of adding idx + needed, avoids integer overflow for
        /// large values.
        /// </summary>
        private static void EnsureAvailable(int idx, int needed, int endIdx)
        {
            if (idx < 0 || needed > endIdx - idx)
            {
                throw new MessageException(string.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
            }
        }

        public static TResultSet ReadFrom(QuickByteBuffer buff)
        {
            return ReadFrom(buff, TEncoding.DefaultEncoding());
        }

        public static TResultSet ReadFrom(QuickByteBuffer buff, TEncoding encoding)
        {
            // Parses the shared backing array from offset 0 up to the buffer's logical size, not
            // the array length.
            return ReadFrom(buff.ToByteArrayShare(), 0, buff.Size, encoding);
        }

        public static TResultSet ReadFrom(GMessage msg)
        {
            return ReadFrom(msg, TEncoding.DefaultEncoding());
        }

        public static TResultSet ReadFrom(GMessage msg, TEncoding encoding)
        {
            int startIdx;
            int endIdx;
            byte[] data;

            startIdx = msg.PayloadStartIndex;
            data = msg.ToByteArray(true);
            // The payload bounds come from the message's start index plus its payload size, so
            // bytes beyond the payload are never read.
            endIdx = startIdx + msg.PayloadSize;
            return ReadFrom(data, startIdx, endIdx, encoding);
        }

        public override string ToString()
        {
            // ColumnCount throws when there is no tag set, and the catch falls back to reporting
            // only the row count.
            try
            {
                return string.Format("Row Count: {0}, Column Count: {1}", RecordCount, ColumnCount);
            }
            catch (Exception)
            {
                return string.Format("Row Count: {0}", RecordCount);
            }
        
        }
    }

}
