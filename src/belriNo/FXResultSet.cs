/*
 * Wraps one NResultSet and exposes cursor movement, row and column lookup, and typed reads, each
 * forwarding to the wrapped set. The constructor creates a tag set when none exists, because the
 * column-name members (GetFieldIndex, GetColumnName, ContainsColumn) go through rs.TagSet. The
 * typed getters read the current record through rs.Rec(), so callers position the cursor with
 * Next, First or Last before reading. The object overloads convert the boxed value, and the
 * numeric and boolean ones map between bool and integer types. GetAbsoluteResult and GetRows work
 * over every record rather than the current one.
 */
using teldaRex.Rec;
using System;
using System.Text;
using System.Collections.Generic;


namespace belriNo
{

/// <summary>
/// Wrapper for N-result sets.
/// </summary>
	public class FXResultSet
	{
		/// <summary>
		/// The wrapped result set that every member except the constructor dereferences; it is
		/// assigned once and never replaced.
		/// </summary>
		private NResultSet rs;
 
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FXResultSet(NResultSet rs)
		{
			// A null rs is stored without complaint and the tag-set step is skipped, but any later
			// call on this wrapper then dereferences null.
			this.rs = rs;

		// Force a tagset if we don't have one.
			if (rs != null && rs.TagSet == null)
			{
				// FieldAlreadyExistsException from CreateTagSet is caught and ignored, so
				// construction still succeeds when the tag set cannot be created that way.
				try
				{
					rs.CreateTagSet();
				}
				catch (teldaRex.Rec.FieldAlreadyExistsException)
			{
			}
			}
		}

	/// <summary>
	/// Returns the N result set
	/// </summary>
	/// <returns> N result set </returns>
	/// <seealso cref= teldaRex.Rec.NResultSet </seealso>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual NResultSet GetNResultSet()
		{
			return rs;
		}

		/// <summary>
		/// Moves the virtual cursor to the next line of results.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool Next()
		{
			// Advances the wrapped cursor and returns its result unchanged; the typed getters
			// below read whatever record this leaves current.
			return rs.Next();
		}

		/// <summary>
		/// Returns the current cursor position
		/// </summary>
		/// 
		/// <returns>value of current cursor</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual List<object> GetRow()
		{
			// A negative cursor means no row has been reached yet, for example right after
			// BeforeFirst, so null is returned instead of reading rs.Rec().
			if (rs.Cursor < 0)
			{
				return null;
			}
			// Builds a fresh list on each call holding the field values of the current record in
			// field order, e.g. fields (7, "x", null) give [7, "x", null].
			List<object> row = new List<object>();
			for (int i = 0 ; i < rs.Rec().Fields.Count; i ++)
			{
				row.Add(rs.Rec().Fields[i].Value);
			}
			return row;
		}

		/// <summary>
		/// Returns the index of the given column.
		/// </summary>
		/// <param name="colName">
		///            Case insensitive column name </param>
		/// <returns> the index of the column or -1 if no tags are present </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetFieldIndex(string colName)
		{
			// Goes through the tag set the constructor ensured; per the summary, a missing column
			// yields -1 rather than an exception.
			return rs.TagSet.GetIndexByTagNoThrow(colName);
		}

		/// <summary>
		/// Visible only inside the assembly; unlike GetFieldIndex it calls GetIndexByTag instead of
		/// the NoThrow variant.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal virtual int GetFieldIndexInternal(string colName)
		{
			return rs.TagSet.GetIndexByTag(colName);
		}
		/// <summary>
		/// Positions the cursor before the first position of the result set.
		/// Results are undefined if the tagset is null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void BeforeFirst()
		{
			rs.BeforeFirst();
		}

		/// <summary>
		/// Positions the cursor at the first position of the result set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? First()
		{
			// The nullable result is passed through exactly as the wrapped set returns it.
			return rs.First();
		}

		/// <summary>
		/// Moves the cursor to the last position in the result set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? Last()
		{
			return rs.Last();
		}

		/// <summary>
		/// Returns the current record object
		/// </summary>
		/// 
		/// <returns>NRecord</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual NRecord Rec()
		{
			return rs.Rec();
		}

		/// <summary>
		/// Returns the records; useful for direct manipulation of the records.
		/// <para>
		/// Note: Do NOT modify this array!
		/// 
		/// </para>
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual List<NRecord> GetRows()
		{
			// Hands back the wrapped set's Records list itself, so callers and the wrapped set
			// share it; hence the warning above.
			return rs.Records;
		}

		/// <summary>
		/// Returns the number of rows available
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int Size()
		{
			// Counts records, not the cursor position; ToString and GetAbsoluteResult use the same
			// RecordCount.
			return rs.RecordCount;
		}

		/// <summary>
		/// Returns the column name at the specified index.
		/// 
		/// This can return a null value if the tags have not been set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string GetColumnName(int idx)
		{
			// Looks up the tag set by position, so the index range is whatever the tag set holds.
			return rs.TagSet.GetTagByIndex(idx);
		}

		/// <summary>
		/// Returns the number of columns.
		/// </summary>
		/// <returns>the column count, or 0 if it cannot be determined</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetColumnCount()
		{
			try
			{
				// If reading ColumnCount raises MessageException, the count is reported as 0
				// instead, which ToString relies on.
				return rs.ColumnCount;
			}
			catch (teldaRex.MessageException)
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns TRUE if the tag set contains this column name.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? ContainsColumn(string colName)
		{
			// The bool from the tag set is wrapped as a nullable, so this result is never null.
			return rs.TagSet.ContainsTag(colName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString()
		{
		// Mixes a direct RecordCount read with GetColumnCount, so a set whose column count fails
		// still prints, e.g. "Row Count: 3, Column Count: 0".
		return "Row Count: " + rs.RecordCount + ", Column Count: " + GetColumnCount();
		}

		/// <summary>
		/// Retrieves the values in a delimited string: fields are separated by
		/// commas and rows by pipes.
		/// </summary>
		/// <returns> string of delimited results </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string GetAbsoluteResult()
		{
			// An empty set returns an empty string before the builder is allocated.
			if (rs.RecordCount == 0)
			{
				return string.Empty;
			}
			// Starts the builder at about 50 characters per record as a first guess; it grows
			// further if the text is longer.
			StringBuilder rObj = new StringBuilder(rs.RecordCount * 50);
			for (int i = 0 ; i < rs.RecordCount; i ++)
			{
				// Records are fetched by index, so this loop makes no Next or BeforeFirst calls of
				// its own.
				NRecord rec = rs.GetRecord(i);
				// The pipe goes before every record except the first, so no trailing separator
				// appears.
				if (i > 0)
				{
					rObj.Append('|');
				}
				for (int j = 0 ; j < rec.FieldCount; j ++)
				{
					// Same pattern for fields: two records (1,"a") and (2,null) produce "1,a|2,".
					if (j > 0)
					{
						rObj.Append(',');
					}
					// Each value is rendered with Convert.ToString(), so a null field value is
					// written as an empty value.
					rObj.Append(Convert.ToString(rec.GetFieldByIndex(j).Value));
				}
			}
			return rObj.ToString();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual object Get(int idx)
		{
			// Returns the raw boxed value of the current record with no conversion.
			return rs.Rec().GetValueByIndex(idx);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual object Get(string colName)
		{
			return rs.Rec().GetValueByTag(colName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string GetString(int idx)
		{
			// Calls ToString on the raw value, so a null field value makes this throw
			// NullReferenceException rather than return null or "".
			return rs.Rec().GetValueByIndex(idx).ToString();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string GetString(string colName)
		{
			return rs.Rec().GetValueByTag(colName).ToString();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetTimestamp(int idx)
		{
			return GetTimestamp(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetTimestamp(string colName)
		{
			return GetTimestamp(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetTimestamp(object obj)
		{
			// Casting to DateTime? maps null to null and unboxes a DateTime; any other boxed type
			// throws InvalidCastException.
			return (DateTime?)obj;
		}

		/// <returns> Date or Datetime </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetDate(int idx)
		{
			return GetDate(rs.Rec().GetValueByIndex(idx));
		}

		/// <returns> Date or Datetime </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetDate(string colName)
		{
			return GetDate(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetDate(object obj)
		{
			// Same cast as GetTimestamp, so date, timestamp and time getters accept exactly the
			// same values.
			return (DateTime?)obj;
		}

		/// <returns> Time object or null </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetTime(int idx)
		{
			return GetTime(rs.Rec().GetValueByIndex(idx));
		}

		/// <returns> Time object or null </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetTime(string colName)
		{
			return GetTime(rs.Rec().GetValueByTag(colName));
		}

		/// <returns> Time object or null </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DateTime? GetTime(object obj)
		{
			return (DateTime?)obj;
		}

		/// <summary>
		/// Returns the same result as GetByte(int).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual byte GetByteObject(int idx)
		{
			return GetByte(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual byte GetByteObject(string colName)
		{
			return GetByte(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual byte GetByte(int idx)
		{
			return GetByte(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual byte GetByte(string colName)
		{
			return GetByte(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual byte GetByte(object obj)
		{
			// A bool becomes 1 or 0 by parsing the text "1" or "0", so true gives 1 and false
			// gives 0.
			if (obj is bool)
			{
				return Convert.ToByte(((bool)obj == true) ? "1" : "0");
			}
			else if (obj is byte)
			{
				return (byte)obj;
			}
			// Any value that is neither bool nor byte reaches this unboxing, so a null throws
			// NullReferenceException and another boxed type, such as int, throws
			// InvalidCastException.
			return (byte)obj;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual short GetShortObject(int idx)
		{
			return GetShort(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual short GetShortObject(string colName)
		{
			return GetShort(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual short GetShort(int idx)
		{
			return GetShort(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual short GetShort(string colName)
		{
			return GetShort(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual short GetShort(object obj)
		{
			// Only boxed short and bool are converted; everything else falls to the final
			// unboxing, which needs an exact short.
			if (obj is short)
			{
				return (short)obj;
			}
			else if (obj is bool)
			{
				// Parses "1" or "0", so true gives 1 and false gives 0.
				return Convert.ToInt16(((bool)obj == true) ? "1" : "0");
			}
			return (short)obj;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual long GetLongObject(int idx)
		{
			return GetLong(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual long GetLongObject(string colName)
		{
			return GetLong(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual long GetLong(int idx)
		{
			return GetLong(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual long GetLong(string colName)
		{
			return GetLong(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual long GetLong(object obj)
		{
			// Unboxing needs the exact boxed type, so each smaller integer type is unboxed as
			// itself and then widened; a boxed int 5 returns 5L.
			if (obj is short)
			{
				return (short)obj;
			}
			else if (obj is int)
			{
				return (int)obj;
			}
			else if (obj is byte)
			{
				return (byte)obj;
			}
			else if (obj is bool)
			{
				// false maps to 0L and true to 1L.
				return ((bool)obj == false) ? 0L : 1L;
			}
			// Only a boxed long survives this last unboxing; null throws NullReferenceException
			// and other types throw InvalidCastException.
			return (long)obj;
		}

		/// <summary>
		/// Same result as GetInt(int); both names reach the same conversion.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetInteger(int idx)
		{
			return GetInt(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetInteger(string colName)
		{
			return GetInt(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetInt(int idx)
		{
			return GetInt(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetInt(string colName)
		{
			return GetInt(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual int GetInt(object obj)
		{
			// int, bool, byte and short are converted; for example true gives 1 and a boxed short
			// 12 gives 12.
			if (obj is int)
			{
				return (int)obj;
			}
			else if (obj is bool)
			{
				return ((bool)obj == false) ? 0 : 1;
			}
			else if (obj is byte)
			{
				return (byte)obj;
			}
			else if (obj is short)
			{
				return (short)obj;
			}
			// A boxed long or any other type throws InvalidCastException here, and null throws
			// NullReferenceException.
			return (int)obj;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual decimal? GetBigDecimal(int idx)
		{
			return GetBigDecimal(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual decimal? GetBigDecimal(string colName)
		{
			return GetBigDecimal(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual decimal? GetBigDecimal(object obj)
		{
			// Null becomes null and a boxed decimal is unboxed; a boxed double or int throws
			// InvalidCastException.
			return (decimal?)obj;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual double GetDouble(int idx)
		{
			// Unboxes directly without a conversion helper, so the stored value must be a boxed
			// double; a float or int value throws InvalidCastException.
			return (double)rs.Rec().GetValueByIndex(idx);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual double GetDouble(string colName)
		{
			return (double)rs.Rec().GetValueByTag(colName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual double GetDoubleObject(int idx)
		{
			// Identical to GetDouble(int); the object-named variants do the same direct unboxing.
			return (double)rs.Rec().GetValueByIndex(idx);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual double GetDoubleObject(string colName)
		{
			return (double)rs.Rec().GetValueByTag(colName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual double GetDoubleObject(object obj)
		{
			return (double)obj;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual float GetFloat(int idx)
		{
			// Requires a boxed float exactly; a boxed double throws InvalidCastException instead
			// of narrowing.
			return (float)rs.Rec().GetValueByIndex(idx);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual float GetFloat(string colName)
		{
			return (float)rs.Rec().GetValueByTag(colName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual float GetFloatObject(int idx)
		{
			return (float)rs.Rec().GetValueByIndex(idx);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual float GetFloatObject(string colName)
		{
			return (float)rs.Rec().GetValueByTag(colName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? GetBooleanObject(int idx)
		{
			// Same result as GetBoolean(int).
			return GetBoolean(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? GetBooleanObject(string colName)
		{
			return GetBoolean(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? GetBoolean(int idx)
		{
			return GetBoolean(rs.Rec().GetValueByIndex(idx));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? GetBoolean(string colName)
		{
			return GetBoolean(rs.Rec().GetValueByTag(colName));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? GetBoolean(object obj)
		{
			// Integer types count as true only when exactly 1, so a byte of 2 or an int of -1
			// gives false.
			if (obj is bool)
			{
				return (bool)obj;
			}
			else if (obj is byte)
			{
				return (byte)obj == 1;
			}
			else if (obj is short)
			{
				return (short)obj == 1;
			}
			else if (obj is int)
			{
				return (int)obj == 1;
			}
			else if (obj is long)
			{
				return (long)obj == 1L;
			}
			// A null value passes through as null. Any other type throws InvalidCastException.
			return (bool?)obj;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool wasNull()
		{
			// True only when there is no current record at all; it does not inspect the value last
			// read.
			return rs.Rec() == null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? IsNull(int idx)
		{
			// Compares the field object itself with null, not its Value, so a field that exists
			// but holds a null value gives false.
			return rs.Rec().GetFieldByIndex(idx) == null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual bool? IsNull(string colName)
		{
			// Same rule by column name: only a missing field object gives true.
			return rs.Rec().GetFieldByTag(colName) == null;
		}
	}



}
