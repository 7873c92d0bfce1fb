using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec
{
    /// <summary>
    /// Represents a file record object where a record is a row with various fields.
    /// </summary>
    public class NRecord
    {
        /// <summary>
        /// Gets the list of fields that produces this record.
        /// </summary>
        public List<NField> Fields
        {
            // Fields stays null if a null list is passed. Count, lookups and Add would then throw
            // NullReferenceException.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Gets the field count.
        /// </summary>
        public int FieldCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Fields.Count; }
        }
        /// <summary>
        /// Gets the <see cref="NResultSet"/> this record belongs to.
        /// </summary>
        public NResultSet ResultSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set;
        }
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord()
            : this(new List<NField>(), null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NRecord"/> class.
        /// </summary>
        /// <param name="fields">The fields that make up this file record.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord(List<NField> fields)
            : this(fields, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NRecord"/> class.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="resultSet">The result set.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord(List<NField> fields, NResultSet resultSet)
        {
            // The list is stored by reference, not copied. Later Add calls change the caller's
            // list too.
            Fields = fields;
            ResultSet = resultSet;
        }
        #endregion

        /// <summary>
        /// Returns the index for the first occurance of the given field tag.
        /// </summary>
        /// <param name="tag">A field tag.</param>
        /// <returns>Returns the found index</returns>
        /// <exception cref="FieldNotFoundException">field tag was not found.</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(string tag)
        {
            // When a TagSet is shared, its index is returned without looking at this record's
            // fields. A record whose order differs from the TagSet gets the TagSet's position, not
            // its own.
            if (ResultSet != null && ResultSet.TagSet != null)
                return ResultSet.TagSet.GetIndexByTag(tag);

            int i = 0;
            foreach (NField field in Fields)
            {
                // The comparison ignores case under the current culture, so a result can vary with
                // the thread culture. Only the first match is returned, so later duplicates are
                // never found by tag.
                if (field.Tag.Equals(tag, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
                i++;
            }
            throw new FieldNotFoundException(string.Format("Field was not found: {0}", tag));
        }
        /// <summary>
        /// Check whether the given tag is present in this record.
        /// </summary>
        /// <param name="tag">A field tag.</param>
        /// <returns>Returns true if found, otherwise false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsTag(string tag)
        {
            // With a TagSet, presence is decided by the TagSet alone, not by the fields actually
            // held.
            if (ResultSet != null && ResultSet.TagSet != null)
                return ResultSet.TagSet.ContainsTag(tag);

            foreach (NField field in Fields)
            {
                if (field.Tag.Equals(tag, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the field at the given index.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <returns>Returns the field.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NField GetFieldByIndex(int idx)
        {
            return Fields[idx];
        }

        /// <summary>
        /// Gets the field found with the given tag
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the field.</returns>
        /// <exception cref="FieldNotFoundException"> tags was not found.</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NField GetFieldByTag(string tag)
        {
            // The index may come from the TagSet. If it exceeds this record's field count, the
            // list indexer throws instead of FieldNotFoundException.
            return Fields[IndexOf(tag)];
        }

        /// <summary>
        /// Tests whether all fields in this record has compatible tags with the TagSet of the declaring ResultSet.
        /// If however this record does not belong to a ResultSet, it will return true.
        /// </summary>
        /// <returns>Returns true if all fields are compatible, otherwise false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SelfCheck()
        {
            if (ResultSet != null && ResultSet.TagSet != null)
            {
                // Each field must sit at the exact index the TagSet assigns to its tag. A
                // reordered or extra field fails the check, and so does an unknown tag if the
                // TagSet throws.
                for (int i = 0; i < Fields.Count; i++)
                {
                    if (ResultSet.TagSet.GetIndexByTag(Fields[i].Tag) != i)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        //--------------------------------------------------------------
        //  primitive getter methods
        //--------------------------------------------------------------
        /// <summary>
        /// Gets the value of the field at the given index.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Object GetValueByIndex(int idx)
        {
            return GetFieldByIndex(idx).Value;
        }
        /// <summary>
        /// Gets the value of the field with the given tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Object GetValueByTag(string tag)
        {
            return GetFieldByTag(tag).Value;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a object value type,
        /// where the compiler will infer the return type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Object TryGetObjectValueByTag(string tag)
        {
            // These Try methods return null both for a missing tag and for a present field whose
            // value is null. Callers cannot tell the two apart. A present field of the wrong type
            // still throws InvalidCastException from the cast.
            return ContainsTag(tag) ? GetValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>Boolean</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean? TryGetBooleanValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetBooleanValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>byte</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte? TryGetByteValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetByteValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>short</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public short? TryGetShortValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetShortValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>int</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? TryGetIntValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetIntValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>long</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? TryGetLongValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetLongValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>String</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String TryGetStringValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetStringValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>Decimal</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? TryGetDecimalValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetDecimalValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>float</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float? TryGetFloatValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetFloatValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>double</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? TryGetDoubleValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetDoubleValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>DateTime</c> value type with date only,
        /// where time is ignored.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? TryGetDateValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetDateValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>DateTime</c> value type
        /// with a specific timestamp.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? TryGetTimestampValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetTimestampValueByTag(tag) : null;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a byte[] value.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] TryGetByteArrayValueByTag(string tag)
        {
            return ContainsTag(tag) ? GetByteArrayValueByTag(tag) : null;
        }


        /// <summary>
        /// Gets the value of the field with the given tag as a object value type,
        /// where the compiler will infer the return type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Object GetObjectValueByTag(string tag)
        {
            return GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>bool?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool? GetBooleanValueByTag(string tag)
        {
            object resultValue = GetValueByTag(tag);
            // An int stored value maps to true only when it equals 1, so 2 or -1 reads as false. A
            // boxed int matches int? here, and a null value falls through to the cast and yields
            // null.
            if (resultValue is int?)
            {
                var value = (int?)resultValue;
                return value.HasValue ? (value == 1) : (bool?)null;
            }
            // Any other boxed type, such as a byte, throws InvalidCastException, because unboxing
            // needs the exact type.
            return (bool?)resultValue;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>byte?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte? GetByteValueByTag(string tag)
        {
            // The unbox needs a boxed byte exactly. An int field holding 5 throws instead of
            // converting.
            return (byte?)GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>short?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public short? GetShortValueByTag(string tag)
        {
            object resultValue = GetValueByTag(tag);
            // A byte is widened here because unboxing a byte as short? would throw.
            if (resultValue is byte?)
            {
                var value = (byte?)resultValue;
                return value.HasValue ? (short?)value.Value : (short?)null;
            }
            return (short?)resultValue;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>int?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? GetIntValueByTag(string tag)
        {
            var resultValue = GetValueByTag(tag);
            // Narrower integer boxes are widened first, for example byte 7 becomes int 7. Any
            // other type reaches the final cast and throws.
            if (resultValue is byte?)
            {
                var value = (byte?)resultValue;
                return value.HasValue ? (int?)value.Value : (int?)null;
            }
            else if (resultValue is short?)
            {
                var value = (short?)resultValue;
                return value.HasValue ? (int?)value.Value : (int?)null;
            }
            return (int?)resultValue;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>long?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? GetLongValueByTag(string tag)
        {
            var resultValue = GetValueByTag(tag);
            // Byte, short and int boxes are widened in turn. A null value matches none of them and
            // unboxes to a null long?.
            if (resultValue is byte?)
            {
                var value = (byte?)resultValue;
                return value.HasValue ? (long?)value.Value : (long?)null;
            }
            else if (resultValue is short?)
            {
                var value = (short?)resultValue;
                return value.HasValue ? (long?)value.Value : (long?)null;
            }
            else if (resultValue is int?)
            {
                var value = (int?)resultValue;
                return value.HasValue ? (long?)value.Value : (long?)null;
            }
            return (long?)resultValue;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>string</c> reference type.
        /// Since <c>string</c> is a reference type, the return value may equal null, even if the field
        /// tag was found.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetStringValueByTag(string tag)
        {
            return (String)GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>decimal?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public decimal? GetDecimalValueByTag(string tag)
        {
            object resultValue = GetValueByTag(tag);
            // Only int is widened to decimal. Long, double or float values throw at the final
            // cast.
            if (resultValue is int?)
            {
                var value = (int?)resultValue;
                return value.HasValue ? (decimal?)value.Value : (decimal?)null;
            }
            return (decimal?)resultValue;
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>float?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float? GetFloatValueByTag(string tag)
        {
            // No widening is done. A double or decimal stored value throws rather than narrowing.
            return (float?)GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>double?</c> value type.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? GetDoubleValueByTag(string tag)
        {
            return (double?)GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>DateTime?</c> value type
        /// with a date only field, hence time will be ignored.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? GetDateValueByTag(string tag)
        {
            // Date and timestamp reads both unbox the same DateTime. Nothing here strips the time
            // part.
            return (DateTime?)GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>DateTime?</c> value type
        /// but with a field containing a timestamp.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? GetTimestampValueByTag(string tag)
        {
            return (DateTime?)GetValueByTag(tag);
        }
        /// <summary>
        /// Gets the value of the field with the given tag as a <c>Byte[]</c> value.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Returns the value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetByteArrayValueByTag(string tag)
        {
            // The returned array is the field's own reference, so changing it changes the record.
            return (byte[])GetValueByTag(tag);
        }

        //**************************************
        //
        //  Add methods (chaining)
        //
        //**************************************
        #region Add methods

        /// <summary>
        /// Adds the specified field to the end of this record.
        /// </summary>
        /// <param name="field">A field to add</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(NField field)
        {
            // Adding does not check the tag against the TagSet or look for duplicates. Call
            // SelfCheck afterward if order matters.
            Fields.Add(field);
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and Boolean value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable Boolean field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, bool? value)
        {
            Fields.Add(new NBoolField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and byte value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable byte field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, byte? value)
        {
            Fields.Add(new NByteField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and int16 (short) value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable int16 field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, short? value)
        {
            Fields.Add(new NShortField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and int32 value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable int32 field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, int? value)
        {
            Fields.Add(new NIntField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and int64 value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable int64 field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, long? value)
        {
            Fields.Add(new NLongField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and <c>DateTime?</c> value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable <c>DateTime</c> field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, DateTime? value)
        {
            // Every DateTime? is stored as a timestamp field. There is no date-only Add.
            Fields.Add(new NTimestampField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and float value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable float field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, float? value)
        {
            Fields.Add(new NFloatField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and double value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable double field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, double? value)
        {
            Fields.Add(new NDoubleField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and string reference type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A string field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, string value)
        {
            Fields.Add(new NStringField(tag, value));
            return this;
        }
        /// <summary>
        /// Sets the string value of the field with the given tag, or adds such a field when the
        /// record has none.
        /// </summary>
        public NRecord SetStringValueByTag(string tag, string value)
        {
            if (ContainsTag(tag))
                GetFieldByTag(tag).Value = value;
            else
                Add(tag, value);
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and decimal value type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">A nullable decimal field content.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, decimal? value)
        {
            Fields.Add(new NDecimalField(tag, value));
            return this;
        }
        /// <summary>
        /// Adds a field with the given tag and byte array reference type value.
        /// </summary>
        /// <param name="tag">A tag for the field.</param>
        /// <param name="value">An array of bytes.</param>
        /// <returns>Returns this <see cref="NRecord"/> instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NRecord Add(string tag, byte[] value)
        {
            Fields.Add(new NByteArrayField(tag, value));
            return this;
        }

        #endregion

        #region Read and Write

        /// <summary>
        /// Writes the content of this record to the given Message.
        /// </summary>
        /// <param name="msg">The message to write to.</param>
        /// <param name="encoding">The encoding to use when writing, e.g. string encoding.</param>
        /// <returns>Returns the given GMessage where this record was writen to.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GMessage WriteTo(GMessage msg, NEncoding encoding)
        {
            msg.Write(Fields.Count);
            // Tag names are written only when the record has no shared TagSet. With a TagSet,
            // readers are expected to resolve tags by position, so field order must match the
            // TagSet (see SelfCheck).
            var includeTagName = ResultSet == null || ResultSet.TagSet == null;
            foreach (var field in Fields)
            {
                field.WriteTo(msg, encoding, includeTagName);
            }
            return msg;
        }

        /// <summary>
        /// Reads a <see cref="NRecord"/> from the given byte array.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        /// <param name="idx">The index to begin reading from.</param>
        /// <param name="endIdx">Last index for reading.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>Returns the record.</returns>
        /// <exception cref="MessageException">Reading index passed the payload ending index.</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NRecord ReadFrom(byte[] bytes, int idx, int endIdx, NEncoding encoding)
        {
            if (idx >= endIdx)
            {
                throw new MessageException(string.Format("Reading index ({0}) passed payload ending index: {1}", idx, endIdx));
            }
            // At least four bytes are needed for the leading field count. The reported index is
            // where that read would end.
            if (endIdx - idx < 4)
            {
                throw new MessageException(string.Format("Reading index ({0}) passed payload ending index: {1}", idx + 4, endIdx));
            }
            // The first four bytes hold the field count, matching the int that WriteTo writes
            // first.
            var fieldCnt = QuickByteBuffer.ByteArrayToInt(bytes, idx);
            idx += 4; //-- sizeof(int)
            // A negative count can only come from corrupt or foreign data, and it would also make
            // the capacity below negative.
            if (fieldCnt < 0)
            {
                throw new MessageException(string.Format("Invalid field count: {0}", fieldCnt));
            }
            var cursor = new Cursor(idx);
            // Capacity is capped by the bytes left after the count, so a large or corrupt count
            // cannot force a huge allocation before any field is read. For example, a count of
            // 1,000,000 with 40 bytes left reserves only 40 slots. Each field takes at least one
            // byte, so the real count can never exceed that figure.
            var fields = new List<NField>(Math.Min(fieldCnt, endIdx - idx));
            for (int i = 0; i < fieldCnt; i++)
            {
                // One cursor is shared by every field read, so each field starts where the
                // previous one ended. Passing null for the tag context means tags must come from
                // the payload itself. This fits records written without a TagSet.
                fields.Add(NField.ReadFrom(bytes, cursor, endIdx, null, encoding));
            }
            // The record built here has no ResultSet, so tag lookups on it scan its own fields
            // rather than a TagSet.
            return new NRecord(fields);
        }
        /// <summary>
        /// Reads a <see cref="NRecord"/> from the given byte buffer.
        /// </summary>
        /// <param name="buff">The byte buffer.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>Returns the record.</returns>
        /// <exception cref="MessageException">Reading index passed the payload ending index.</exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NRecord ReadFrom(QuickByteBuffer buff, NEncoding encoding)
        {
            // The shared buffer array is read from index 0 up to Size, so bytes past Size in the
            // backing array are ignored.
            return ReadFrom(buff.ToByteArrayShare(), 0, buff.Size, encoding);
        }

        /// <summary>
        /// Reads a <see cref="NRecord"/> from the given message.
        /// </summary>
        /// <param name="msg">The message to extract from. Note that read cursor will not be updated.</param>
        /// <param name="encoding">The string encoding</param>
        /// <returns>Returns the read record.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NRecord ReadFrom(GMessage msg, NEncoding encoding)
        {
            // Reading uses the payload bounds, not the message cursor, so the message's read
            // position is left unchanged.
            var bytes = msg.ToByteArray(true);
            var idx = msg.PayloadStartIndex;
            var endIdx = idx + msg.PayloadSize;
            return ReadFrom(bytes, idx, endIdx, encoding);
        }

        #endregion
    }
}
