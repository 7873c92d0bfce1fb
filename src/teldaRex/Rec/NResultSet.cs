using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace teldaRex.Rec
{
    /// <summary>
    /// NResultSet contains <see cref="NRecord"/>s.
    /// </summary>
    public partial class NResultSet
    {
        /// <summary>
        /// Records
        /// </summary>
        public List<NRecord> Records { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// For R enabled MsgTags
        /// If null, all records may have different tag sets.
        /// </summary>
        public NTagSet TagSet { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// Records Cursor
        /// </summary>
        public int Cursor { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// Current record under cursor
        /// </summary>
        public NRecord CurrentRecord { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// Another name for RecordCount. Number of records that this object contains.
        /// </summary>
        public int Size { [MethodImpl(MethodImplOptions.NoInlining)]get { return Records.Count; } }

        /// <summary>
        /// Number of records that this object contains.
        /// </summary>
        public int RecordCount { [MethodImpl(MethodImplOptions.NoInlining)]get { return Records.Count; } }

        /// <summary>
        /// Returns column count. If there is no <see cref="TagSet"/>, it returns -1 because count cannot 
        /// be computed. Always use <see cref="TagSet"/> when there is a chance that result set does not use tags.
        /// </summary>
        public int ColumnCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Without a shared tag set, records may differ in width, so -1 signals that no
                // single count applies.
                if (TagSet == null)
                    return -1;
                return TagSet.Size;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NResultSet()
            : this(new List<NRecord>(), null)
        {
        }

        /// <summary>
        /// For constructing a result set. No <see cref="NTagSet"/>. Assign <see cref="NTagSet"/> manually or call <see cref="CreateTagSet"/>.
        /// </summary>
        /// <param name="records">Records to be contained</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NResultSet(List<NRecord> records)
            : this(records, null)
        {
        }
        /// <summary>
        /// For constructing a result set
        /// </summary>
        /// <param name="records">Records to be contained</param>
        /// <param name="tagSet"><see cref="NTagSet"/>, may be null. Can be set by calling <see cref="CreateTagSet"/>.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NResultSet(List<NRecord> records, NTagSet tagSet)
        {
            Records = records;
            this.TagSet = tagSet;
            // Every record is pointed back at this result set. A null records list throws here.
            foreach(NRecord record in this.Records)
                record.ResultSet = this;
            // -1 means the cursor sits before the first record, so the first call to Next lands on
            // index 0.
            this.Cursor = -1;
            this.CurrentRecord = null;
        }

        /// <summary>
        /// Creates tag set for result set from the fields of the first record. It returns false if result set contains no records
        /// or the first record has no fields.
        /// </summary>
        /// <returns>false if result set contains no records</returns>
        /// <exception cref="teldaRex.Util.FieldAlreadyExistsException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CreateTagSet()
        {
            // An empty result set or an empty first record leaves TagSet unchanged and returns
            // false.
            if (Records.Count == 0)
                return false;
            NRecord firstRecord = Records[0];
            if (firstRecord.FieldCount == 0)
                return false;
            List<String> tags = new List<string>(firstRecord.FieldCount);
            for (int i = 0; i < firstRecord.FieldCount; i++)
            {
                NField field = firstRecord.GetFieldByIndex(i);
                // Duplicate tags are rejected because column lookup by tag would be ambiguous.
                // This check is linear per field, so the loop is quadratic in the field count.
                if (tags.Contains(field.Tag))
                    throw new FieldAlreadyExistsException(string.Format("Field already exists, tag: {0}", field.Tag));
                tags.Add(field.Tag);
            }
            this.TagSet = new NTagSet(tags);
            return true;
        }
        
        /// <summary>
        /// Returns the tag of the column. If this result set does not have <see cref="TagSet"/>, it will return exception.
        /// </summary>
        /// <param name="colIdx"> Column Index </param>
        /// <returns>If the result set does not have tag set, columns may have different tags</returns>
        /// <exception cref="teldaRex.Util.MessageException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetColumnTag(int colIdx)
        {
            // Tag lookup by column index only makes sense when all records share one tag list.
            if (this.TagSet == null)
                throw new MessageException(
                    string.Format("There is no tag set, column count and name might be different for each record!"));
            return this.TagSet.GetTagByIndex(colIdx);
        }

        /// <summary>
        /// Returns the record at that index
        /// </summary>
        /// <param name="idx">Index of the record</param>
        /// <returns>Record at the index</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord GetRecord(int idx)
        {
            return Records[idx];
        }

        /// <summary>
        /// Adds a record to record collection.
        /// </summary>
        /// <param name="record">Record to be added</param>
        /// <returns>The result set that record has been added</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NResultSet Add(NRecord record)
        {
            // The back reference is set the same way as in the constructor, so appended records
            // also belong to this set. Add does not check the record against TagSet.
            this.Records.Add(record);
            record.ResultSet = this;
            return this;
        }
        
        /// <summary>
        /// Writes this result set's internal binary representation to given <see cref="GMessage"/>s raw payload.
        /// The messages raw payload is what the given writer writes to. 
        /// </summary>
        /// <param name="msg"><see cref="GMessage"/> to be written to</param>
        /// <param name="encoding"><see cref="NEncoding"/> to use</param>
        /// <returns>The <see cref="GMessage"/> that messages has been written to</returns>
        /// <exception cref="teldaRex.Util.MessageException">If there is a binary format error</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GMessage WriteTo(GMessage msg, NEncoding encoding)
        {
            // Field order on the wire: int record count, a flag byte of 1 or 0, and, when the flag
            // is 1, an int tag count followed by each tag as a short byte length plus its bytes.
            // The records come last. ReadFrom depends on this exact order.
            msg.Write(Records.Count);
            if (this.TagSet != null)
            {
                msg.Write((byte)1);
                msg.Write(this.TagSet.Size);
                try
                {
                    foreach (String tag in this.TagSet.TagList)
                    {
                        // Tags are encoded with the charset named by the message encoding. A tag
                        // longer than 32767 bytes would not fit the short length prefix.
                        byte[] bytes = Encoding.GetEncoding(encoding.GetCharsetName(false, null)).GetBytes(tag);
                        msg.Write((short)bytes.Length);
                        msg.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception e)
                {
                    // Encoding failures are wrapped so callers only have to handle
                    // MessageException.
                    throw new MessageException(e.Message);
                }
            }
            else
            {
                msg.Write((byte)0);
            }
            foreach (NRecord record in Records)
            {
                record.WriteTo(msg, encoding);
            }
            return msg;
        }

        /// <summary>
        /// Reads from byte array at given offset and fills a result set.
        /// </summary>
        /// <param name="bytes">Byte array to be read from</param>
        /// <param name="idx">Offset of byte array</param>
        /// <param name="endIdx">Last index that can be read</param> 
        /// <param name="encoding"><see cref="NEncoding"/> to use while reading</param>
        /// <returns>Filled <see cref="NResultSet"/> instance</returns>
        /// <exception cref="teldaRex.Util.MessageException">If there is a binary format error</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NResultSet ReadFrom(byte[] bytes, int idx, int endIdx, NEncoding encoding)
        {
            if (idx >= endIdx)
            {
                throw new MessageException(string.Format(
                    "Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
            }
            // Wire layout read here mirrors WriteTo: int record count, one flag byte (1 means a
            // shared tag list follows), then the tags, then each record. The record count is not
            // checked for a negative value; a negative count simply yields no records.
            int recordSize = QuickByteBuffer.ByteArrayToInt(bytes, idx);
            idx += 4;
            bool useTagSet = bytes[idx] == 1;
            idx++;
            NResultSet result = new NResultSet();
            List<String> tags = null;

            if (useTagSet)
            {
                int tagSize = QuickByteBuffer.ByteArrayToInt(bytes, idx);
                idx += 4;
                if (tagSize < 0)
                {
                    throw new MessageException(string.Format("Invalid tag count: {0}", tagSize));
                }
                // Each tag needs at least its two-byte length prefix, so the remaining bytes
                // divided by two bounds the capacity. For example, tagSize 1,000,000 with 10 bytes
                // left reserves only 5 slots instead of trusting the count.
                tags = new List<string>(Math.Min(tagSize, Math.Max(0, endIdx - idx) / 2));
                try
                {
                    for (int i = 0; i < tagSize; i++)
                    {
                        short bytesCount = QuickByteBuffer.ByteArrayToShort(bytes, idx);
                        idx += 2;
                        // A length prefix is read as a signed short, so a single tag is limited to
                        // 32767 bytes. Any decoding or range failure inside this loop is rethrown
                        // as MessageException with the original message.
                        tags.Add(Encoding.GetEncoding(encoding.GetCharsetName(false, null)).GetString(bytes, idx, bytesCount));
                        idx += bytesCount;
                    }
                }
                catch (Exception e)
                {
                    throw new MessageException(e.Message);
                }
                result.TagSet = new NTagSet(tags);
            }

            for (int r = 0; r < recordSize; r++)
            {
                if (idx >= endIdx)
                {
                    throw new MessageException(string.Format(
                        "Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
                }
                int fieldSize = QuickByteBuffer.ByteArrayToInt(bytes, idx);
                idx += 4;
                if (fieldSize < 0)
                {
                    throw new MessageException(string.Format("Invalid field count: {0}", fieldSize));
                }
                // With a shared tag set, field i takes tags[i], so a record may carry fewer fields
                // than tags but never more; without this check the lookup would run past the list.
                if (useTagSet && fieldSize > tags.Count)
                {
                    throw new MessageException(string.Format(
                        "Field count ({0}) exceeds tag count: {1}", fieldSize, tags.Count));
                }
                // Capacity is capped by the bytes left in the payload so a corrupt field count
                // cannot force a huge allocation before reading fails.
                List<NField> fields = new List<NField>(Math.Min(fieldSize, Math.Max(0, endIdx - idx)));
                // NField.ReadFrom advances this shared cursor, which is how consecutive fields
                // find their start offsets.
                Cursor cur = new Cursor(idx);
                for (int i = 0; i < fieldSize; i++)
                {
                    fields.Add(NField.ReadFrom(bytes, cur, endIdx, useTagSet ? tags[i] : null, encoding));
                }
                result.Add(new NRecord(fields, result));
                //keep cursor
                idx = cur.Idx;
            }

            // Tag-set inference below runs only for untagged payloads with at least one record
            // whose first record has fields; otherwise TagSet stays as read, which is null when no
            // tags were sent.
            if (useTagSet || result.RecordCount <= 0 || result.Records[0].FieldCount <= 0)
                return result;

            //check fields
            bool match = true;
            // A TagSet is inferred only when every record has the same field count and the same
            // tags in the same order as the first record, and the first record has no null tag.
            // For example, rows (A,B),(A,B) give TagSet [A,B], while (A,B),(B,A) leave it null.
            NRecord firstRecord = result.Records[0];
            tags = new List<string>(firstRecord.FieldCount);
            foreach (NField field in firstRecord.Fields)
            {
                if (field.Tag == null)
                {
                    match = false;
                    break;
                }
                tags.Add(field.Tag);
            }
            if (!match)
                return result;

            foreach (var record in result.Records.Skip(1))
            {
                if (record.FieldCount != firstRecord.FieldCount)
                {
                    match = false;
                    break;
                }
                using (IEnumerator<string> itT = tags.GetEnumerator())
                using (IEnumerator<NField> itF = record.Fields.GetEnumerator())
                {
                    // Field counts were already compared, so both enumerators run out together.
                    while (itF.MoveNext() && itT.MoveNext())
                    {
                        // itT.Current comes from the first record's tags, which the loop above
                        // guaranteed are non-null, so Equals cannot be called on null here.
                        if (!itT.Current.Equals(itF.Current.Tag))
                        {
                            match = false;
                            break;
                        }
                    }
                }
                if (!match)
                    break;
            }
            if (match)
                result.TagSet = new NTagSet(tags);
            return result;
        }

        /// <summary>
        /// Reads from a <see cref="QuickByteBuffer"/> and fills a result set.
        /// </summary>
        /// <param name="buff">Byte buffer to be read from</param>
        /// <param name="encoding"><see cref="NEncoding"/> to use</param>
        /// <returns>Filled result set</returns>
        /// <exception cref="teldaRex.Util.MessageException">If there is a binary format error</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NResultSet ReadFrom(QuickByteBuffer buff, NEncoding encoding)
        {
            // The buffer's own storage is read from offset 0 up to Size, the exclusive end.
            return ReadFrom(buff.ToByteArrayShare(), 0, buff.Size, encoding);
        }

        /// <summary>
        /// Reads from a given message's raw payload and fills a result set.
        /// </summary>
        /// <param name="msg"><see cref="GMessage"/> that raw payload will be read from</param>
        /// <param name="encoding"><see cref="NEncoding"/> to use</param>
        /// <returns>Filled result set</returns>
        /// <exception cref="teldaRex.Util.MessageException">If there is a binary format error</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NResultSet ReadFrom(GMessage msg, NEncoding encoding)
        {
            byte[] bytes;
            int idx, endIdx;
            bytes = msg.ToByteArray(true);
            idx = msg.PayloadStartIndex;
            // The end index is exclusive: the payload covers bytes from PayloadStartIndex up to,
            // but not including, this index.
            endIdx = idx + msg.PayloadSize;
            return ReadFrom(bytes, idx, endIdx, encoding);
        }

        //helpers

        /// <summary>
        /// Advance the cursor to next record. If result set is empty or there is no more records return false.
        /// </summary>
        /// <returns>false if result set is empty or there is no more records return false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next()
        {
            // Next moves forward only while a following record exists. At the end it returns false
            // and keeps the cursor and CurrentRecord on the last record.
            if (Cursor < RecordCount - 1)
            {
                this.CurrentRecord = Records[++Cursor];
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Point the cursor to before first. On call to <see cref="Next"/> The cursor will point the first record.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeforeFirst()
        {
            this.Cursor = -1;
            this.CurrentRecord = null;
        }

        /// <summary>
        /// Move the cursor to first element.
        /// </summary>
        /// <returns>false if result set is empty. true means the cursor is pointing to the first record.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool First()
        {
            // On an empty set, First leaves the cursor and CurrentRecord unchanged.
            if (RecordCount > 0)
            {
                this.Cursor = 0;
                CurrentRecord = Records[this.Cursor];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Move the cursor to last element.
        /// </summary>
        /// <returns>false if result set is empty. true means the cursor is pointing to the last element.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Last()
        {
            // On an empty set, Last leaves the cursor and CurrentRecord unchanged.
            if (RecordCount > 0)
            {
                this.Cursor = (RecordCount - 1);
                CurrentRecord = Records[this.Cursor];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the record at current cursor position.
        /// </summary>
        /// <returns>Record at the current cursor position</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Rec()
        {
            return CurrentRecord;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {

            // If formatting fails, only the row count is reported.
            try
            {
                return string.Format("Row Count: {0}, Column Count: {1}", this.RecordCount, this.ColumnCount);

            }
            catch
            {
                return string.Format("Row Count: {0}", this.RecordCount);
            }
        }
    }
}
