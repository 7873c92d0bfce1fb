/*
 * Converts application data between dictionaries, NRecord and NResultSet values, and compressed
 * byte arrays. Encoding writes a record or result set into a new GMessage, sets Header to 6 for a
 * record, 2 for a result set or 0 for null input, packs it and compresses the bytes with
 * QuickByteBuffer. Decoding decompresses, parses and returns null on Header 0. The map converters
 * chain these steps, and matrix and exchange-rate fields each hold a nested compressed result set.
 * List builders pick a class from each record's object-name field, and the Get...Result readers
 * throw MessageException when a reply's Header code differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using teldaRex;
using teldaRex.Rec;

namespace belriNo
{
    /// <summary>
    /// Manipulate Nrecord and GMessage
    /// </summary>
    public class ModelHelper
    {
    	/// <summary>
        /// A special reserved TAG value for paramMap.
        /// </summary>
        public static readonly string NRECORD_PARAM_MAP_TAG = "NRECORD_PARAM_MAP_TAG";
    	
        /// <summary>
        /// A special separator.
        /// </summary>
        public static readonly char[] SEPARATOR = {'^', '@', '*', '+', '<', '>'};

        /// <summary>
        /// Convert LinkedHashMap to NRecord.
        /// </summary>
        /// <param name="map">object</param>
        /// <returns>NRecord</returns>
        public static NRecord LinkedHashMapReplyToNRecord(Dictionary<Object, Object> map)
        {
            // Each map entry becomes one field whose tag is the key's ToString() and whose value
            // is the GMessage's compressed bytes; NRecordToLinkedHashMapReply reverses this.
            NRecord rec = new NRecord();
            Dictionary<Object, Object>.KeyCollection mapKey = map.Keys;
            Dictionary<Object, Object>.ValueCollection mapValue = map.Values;
            Dictionary<Object, Object>.KeyCollection.Enumerator keyIter = mapKey.GetEnumerator();
            Dictionary<Object, Object>.ValueCollection.Enumerator valueIter = mapValue.GetEnumerator();

            // Keys and Values of one Dictionary enumerate in matching order, so the two
            // enumerators stay paired entry by entry, and since both hold the same count they end
            // together.
            while (keyIter.MoveNext() && valueIter.MoveNext())
            {
            	String tag = keyIter.Current.ToString();
            
                // Every value must be a GMessage: another type throws InvalidCastException here,
                // and a null value throws NullReferenceException on the next line.
                GMessage m = (GMessage) valueIter.Current; // C# doesn't have <? extends T>, so cast to (GMessage)
                QuickByteBuffer qbb = new QuickByteBuffer(m.ToByteArray(true), m.MessageSize, true);
                byte[] result = qbb.Compress().ToByteArray();
                rec.Add(tag, result);
            }

            return rec;
        }

        /// <summary>
        /// Convert NRecord to LinkedHashMap.
        /// </summary>
        /// <param name="rec">object</param>
        /// <returns>HashMap</returns>
        public static Dictionary<Object, Object> NRecordToLinkedHashMapReply(NRecord rec)
        {
        	// Every field must hold a byte array, which is decompressed and parsed into a new
        	// GMessage stored under the field's tag.
        	Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            for (int i = 0; i < rec.FieldCount; i++) 
            {
                NField nf = rec.GetFieldByIndex(i);
                // A field whose value is not a byte[] throws InvalidCastException; a null value
                // throws NullReferenceException at tt.Length.
                byte[] tt = (byte[]) nf.Value;
                QuickByteBuffer qbb = new QuickByteBuffer(tt, tt.Length, true);
                byte[] arr = qbb.Decompress().ToByteArrayShare();
                GMessage m = new GMessage(true, false, true, false,
                        1024,
                        1024, 
                        1024);
                // A buffer that does not parse aborts the whole conversion with MessageException,
                // so no partial map is returned.
                if (!m.Parse(arr, arr.Length))
                {
                    throw new MessageException();
                }
                // Dictionary.Add throws ArgumentException if two fields share a tag, so each tag
                // must be distinct.
                map.Add(nf.Tag, m);
            }
            
            return map;
        }
        
        /// <summary>
        /// Convert PriceHashMap to NRecord.
        /// </summary>
        /// <param name="map">Object</param>
        /// <returns>NRecord</returns>
        public static NRecord PriceHashMapToNRecord(Dictionary<Object, Object> map)
        {
            // Only String, DateTime and String[] values are written; a value of any other type, or
            // null, matches none of the branches and is left out of the record without error.
            NRecord rec = new NRecord();
            Dictionary<Object, Object>.KeyCollection mapKey = map.Keys;
            Dictionary<Object, Object>.ValueCollection mapValue = map.Values;
            Dictionary<Object, Object>.KeyCollection.Enumerator keyIter = mapKey.GetEnumerator();
            Dictionary<Object, Object>.ValueCollection.Enumerator valueIter = mapValue.GetEnumerator();

            while (keyIter.MoveNext() && valueIter.MoveNext())
            {
            	String tag = keyIter.Current.ToString();
            
                Object value = valueIter.Current;
                
                if(value is String) 
                {
                	rec.Add(tag, (String)value);
                }
                else if(value is DateTime?) 
                {
                	// A boxed DateTime also passes the nullable type test, so plain DateTime
                	// values take this branch.
                	rec.Add(tag, (DateTime?)value);
                }
                else if(value is String[]) 
                {
                	// Arrays are flattened to one string joined by SEPARATOR[0] ('^'), with each
                	// null element written as the text "null"; for example {"a", null, "b"}
                	// becomes "a^null^b", and an empty array becomes an empty string.
                	String[] tempArr = (String[])value;
                	String result = string.Empty;
                	if(tempArr != null && tempArr.Length > 0) {
                		
                		result = tempArr[0] == null? "null" : tempArr[0];
                		// A one-element array gets no separator, so NRecordToPriceHashMap reads it
                		// back as a plain String rather than an array.
                		for(int ii=1; ii<tempArr.Length; ii++) {
                			
		                	result += SEPARATOR[0] + (tempArr[ii] == null ? "null" : tempArr[ii]);
		                }
                	}
                	
                	rec.Add(tag, result);
                }
            }

            return rec;
        }
        
        /// <summary>
        /// Convert NRecord to PriceHashMap.
        /// </summary>
        /// <param name="arr">NRecord</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<String, Object> NRecordToPriceHashMap(NRecord rec)
        {
        	// Inverts PriceHashMapToNRecord: a string holding '^' is split back into a String[],
        	// other strings stay as they are, and values of other types, such as DateTime, are
        	// copied unchanged.
        	Dictionary<String, Object> map = new Dictionary<String, Object>();
            // Fields are read by index; a tag repeated in the record makes Dictionary.Add throw
            // ArgumentException.
            for (int i = 0; i < rec.FieldCount; i++) 
            {
                NField nf = rec.GetFieldByIndex(i);
                
                if(nf.Value is String) 
                {
                	String value = (String)nf.Value;
                	
                	// Only '^', the separator PriceHashMapToNRecord writes, marks an array.
                	bool hasSeparator = value.Contains(SEPARATOR[0].ToString());
                	
                	if(hasSeparator) 
                	{
                		// Empty elements are kept, so "a^^b" yields three elements and each one
                		// stays at its position.
                		String[] nValue = value.Split(SEPARATOR[0]);
                		
                		for(int ii=0; ii<nValue.Length; ii++) {
						    // The text "null" written for null elements becomes null again, so
						    // "a^null^b" returns {"a", null, "b"}; an element whose own text was
						    // "null" also comes back as null.
						    if(nValue[ii].Equals("null")) {
						    	nValue[ii] = null;
						    }
						}
                		
                		map.Add(nf.Tag, nValue);
                	}
                	else
                	{
                		map.Add(nf.Tag, value);
                	}
                }
                else 
                {
                	map.Add(nf.Tag, nf.Value);
                }
            }
            
            return map;
        }

        /// <summary>
        /// A wrapper function
        /// </summary>
        /// <param name="rst">object</param>
        /// <returns>byte[]</returns>
        public static byte[] NResultSetToCompressByte(NResultSet rst)
        {
            // A null result set still produces a compressed message, with Header 0 and nothing
            // written into it, which CompressByteToNResultSet decodes back to null.
            GMessage gm = new GMessage(true, true, true, true,
                    1024,
                    1024,
                    1024);
            if (rst != null)
            {
                rst.WriteTo(gm, new NEncoding());
                // Header 2 marks a result set, the code GetNResultSetResult and
                // GetFXResultSetResult check for.
                gm.Header = 2;
            } else
            {
                gm.Header = 0;
            }

            // The message is packed before its bytes are taken and compressed; the decoders
            // decompress and then parse, the reverse order.
            gm.Pack();
            QuickByteBuffer qbyteOut = new QuickByteBuffer(gm.ToByteArray(true), gm.MessageSize, true);
            return qbyteOut.Compress().ToByteArray();
        }
        
        /// <summary>
        /// A wrapper function
        /// </summary>
        /// <param name="byteArr">object</param>
        /// <returns>NResultSet</returns>
        public static NResultSet CompressByteToNResultSet(byte[] byteArr)
        {
            // A null array returns null at once without decompressing, the same result a message
            // with Header 0 gives.
            if (byteArr == null) { return null; }
            
            QuickByteBuffer qbyteIn = new QuickByteBuffer(byteArr, byteArr.Length, true);
            byte[] arr = qbyteIn.Decompress().ToByteArrayShare();
            
            GMessage gm = new GMessage(true, true, true, true,
                    1024,
                    1024,
                    1024);
            // Parse failure throws rather than returning null, so a null result means only a null
            // input or a Header of 0.
            if(!gm.Parse(arr, arr.Length)) 
            {
                throw new MessageException("Fail to parse GMessage when converting byte[] to NResultSet.");
            }
            // The Header 0 test applies only when the parsed message carries a header; otherwise
            // the body is read as a result set.
            if (gm.IsWithHeader)
            {
                if (gm.Header == 0) { return null; }
            }
            
            return NResultSet.ReadFrom(gm, new NEncoding());;
        }
        
        /// <summary>
        /// Convert NRecord to GMessage.
        /// </summary>
        /// <param name="rec">NRecord</param>
        /// <returns>byte[]</returns>
        public static byte[] NRecordToCompressByte(NRecord rec) 
        {
            // Same encoding as NResultSetToCompressByte but for one record, marked with Header 6,
            // the code GetNRecordResult checks; a null record is encoded with Header 0.
            GMessage gm = new GMessage(true, true, true, true,
                    1024,
                    1024,
                    1024);
            if (rec != null)
            {
                rec.WriteTo(gm, new NEncoding());
                gm.Header = 6;
            }
            else
            {
                gm.Header = 0;
            }
            
            gm.Pack();
            QuickByteBuffer qbyteOut = new QuickByteBuffer(gm.ToByteArray(true), gm.MessageSize, true);
            return qbyteOut.Compress().ToByteArray();
        }
        
        /// <summary>
        /// Convert GMessage to NRecord.
        /// </summary>
        /// <param name="byteArr">byte[]</param>
        /// <returns>NRecord</returns>
        public static NRecord CompressByteToNRecord(byte[] byteArr) 
        {
        	// Mirrors CompressByteToNResultSet: null input or a Header 0 message gives null, a
        	// parse failure throws MessageException, and otherwise one NRecord is read.
        	if (byteArr == null) { return null; }

            QuickByteBuffer qbyteIn = new QuickByteBuffer(byteArr, byteArr.Length, true);
            byte[] arr = qbyteIn.Decompress().ToByteArrayShare();
            
            GMessage gm = new GMessage(true, true, true, true,
                    1024,
                    1024,
                    1024);
            if(!gm.Parse(arr, arr.Length)) 
            {
                throw new MessageException("Fail to parse GMessage when converting byte[] to NResultSet.");
            }
            if (gm.IsWithHeader)
            {
                if (gm.Header == 0) { return null; }
            }
            
            return NRecord.ReadFrom(gm, new NEncoding());
        }
        
        /// <summary>
        /// Convert PriceHashMap to byte[].
        /// </summary>
        /// <param name="map">Object</param>
        /// <returns>byte[]</returns>
        public static byte[] PriceHashMapToCompressByte(Dictionary<Object, Object> map)
        {
        	// Chains PriceHashMapToNRecord and NRecordToCompressByte; a null map throws
        	// NullReferenceException when its keys are read, so it never reaches the Header 0
        	// encoding.
        	return ModelHelper.NRecordToCompressByte(ModelHelper.PriceHashMapToNRecord(map));
        }
        
        /// <summary>
        /// Convert byte[] to PriceHashMap.
        /// </summary>
        /// <param name="byteArr">byte[]</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<String, Object> CompressByteToPriceHashMap(byte[] byteArr)
        {
        	// The input must decode to a record: a null array or a Header 0 message makes
        	// CompressByteToNRecord return null, and NRecordToPriceHashMap then throws
        	// NullReferenceException reading FieldCount.
        	Dictionary<String, Object> map = ModelHelper.NRecordToPriceHashMap(ModelHelper.CompressByteToNRecord(byteArr));
        	
        	return map;
        }
        
        /// <summary>
        /// Convert MatrixPLMap to NRecord.
        /// </summary>
        /// <param name="map">Dictionary object</param>
        /// <returns>NRecord</returns>
        public static NRecord MatrixPLMapToNRecord(Dictionary<MatrixPLKey, MatrixPL> map)
        {
        	// Each map entry becomes a two-record NResultSet, key record first and value record
        	// second, compressed through NResultSetToCompressByte and stored as one field with an
        	// empty tag; NRecordToMatrixPL finds entries by field index, not by tag.
        	NRecord rec = new NRecord();
        	
        	Dictionary<MatrixPLKey, MatrixPL>.KeyCollection mapKey = map.Keys;
            Dictionary<MatrixPLKey, MatrixPL>.ValueCollection mapValue = map.Values;
            Dictionary<MatrixPLKey, MatrixPL>.KeyCollection.Enumerator keyIter = mapKey.GetEnumerator();
            Dictionary<MatrixPLKey, MatrixPL>.ValueCollection.Enumerator valueIter = mapValue.GetEnumerator();
            
            while (keyIter.MoveNext() && valueIter.MoveNext())
            {
            	MatrixPLKey key = keyIter.Current;
            	MatrixPL value = valueIter.Current;
            	
            	NResultSet nrst = new NResultSet();
            	nrst.Add(key.GetNRecord());
            	nrst.Add(value.GetNRecord());
            	
                byte[] result = ModelHelper.NResultSetToCompressByte(nrst);
                rec.Add(String.Empty, result);
            }
        	
        	return rec;
        }
        
        /// <summary>
        /// Convert NRecord to MatrixPLMap.
        /// </summary>
        /// <param name="rec">NRecord object</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<MatrixPLKey, MatrixPL> NRecordToMatrixPL(NRecord rec)
        {
        	Dictionary<MatrixPLKey, MatrixPL> map = new Dictionary<MatrixPLKey, MatrixPL>();
            for (int i = 0; i < rec.FieldCount; i++)
            {
                NField nf = rec.GetFieldByIndex(i);
                // Each field must hold the bytes of a two-record result set; a null or Header 0
                // array yields a null result set, and GetRecord then throws
                // NullReferenceException.
                byte[] temp = (byte[]) nf.Value;
                NResultSet nrst = ModelHelper.CompressByteToNResultSet(temp);
                
                // Record 0 builds the key and record 1 the value, the order MatrixPLMapToNRecord
                // added them; two entries with equal keys make Add throw ArgumentException.
                map.Add(new MatrixPLKey(nrst.GetRecord(0)), new MatrixPL(nrst.GetRecord(1)));
            }
            
            return map;
        }
        
        /// <summary>
        /// Convert MatrixPLMap to byte[].
        /// </summary>
        /// <param name="map">Dictionary</param>
        /// <returns>byte[] object</returns>
        public static byte[] MatrixPLMapToCompressByte(Dictionary<MatrixPLKey, MatrixPL> map)
        {
        	// The outer record is compressed once more, so each entry's compressed bytes sit
        	// inside a second compressed message.
        	return ModelHelper.NRecordToCompressByte(ModelHelper.MatrixPLMapToNRecord(map));
        }
        
        /// <summary>
        /// Convert byte[] to MatrixPLMap.
        /// </summary>
        /// <param name="byteArr">byte[] Object</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<MatrixPLKey, MatrixPL> CompressByteToMatrixPLMap(byte[] byteArr)
        {
        	// Decodes the outer record, then each nested result set; a null array or Header 0
        	// message leaves NRecordToMatrixPL a null record, and it throws reading FieldCount.
        	Dictionary<MatrixPLKey, MatrixPL> map = ModelHelper.NRecordToMatrixPL(ModelHelper.CompressByteToNRecord(byteArr));
        	
        	return map;
        }
	
		/// <summary>
        /// Convert MatrixRebaseMap to NRecord.
        /// </summary>
        /// <param name="map">MatrixRebaseMap</param>
        /// <returns>NRecord</returns>
        public static NRecord MatrixRebaseMapToNRecord(Dictionary<MatrixRebaseKey, MatrixRebase> map)
        {
        	// Same layout as MatrixPLMapToNRecord: one empty-tag field per entry, each holding a
        	// compressed result set with the key record at index 0 and the value record at index
        	// 1.
        	NRecord rec = new NRecord();
        	
        	Dictionary<MatrixRebaseKey, MatrixRebase>.KeyCollection mapKey = map.Keys;
            Dictionary<MatrixRebaseKey, MatrixRebase>.ValueCollection mapValue = map.Values;
            Dictionary<MatrixRebaseKey, MatrixRebase>.KeyCollection.Enumerator keyIter = mapKey.GetEnumerator();
            Dictionary<MatrixRebaseKey, MatrixRebase>.ValueCollection.Enumerator valueIter = mapValue.GetEnumerator();
            
            while (keyIter.MoveNext() && valueIter.MoveNext())
            {
            	MatrixRebaseKey key = keyIter.Current;
            	MatrixRebase value = valueIter.Current;
            	
            	NResultSet nrst = new NResultSet();
            	nrst.Add(key.GetNRecord());
            	nrst.Add(value.GetNRecord());
            	
                byte[] result = ModelHelper.NResultSetToCompressByte(nrst);
                rec.Add(String.Empty, result);
            }
        	
        	return rec;
        }
        
        /// <summary>
        /// Convert NRecord to MatrixRebasetMap.
        /// </summary>
        /// <param name="rec">NRecord object</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<MatrixRebaseKey, MatrixRebase> NRecordToMatrixRebase(NRecord rec)
        {
        	Dictionary<MatrixRebaseKey, MatrixRebase> map = new Dictionary<MatrixRebaseKey, MatrixRebase>();
            for (int i = 0; i < rec.FieldCount; i++)
            {
                NField nf = rec.GetFieldByIndex(i);
                byte[] temp = (byte[]) nf.Value;
                NResultSet nrst = ModelHelper.CompressByteToNResultSet(temp);
                
                // Index order matches MatrixRebaseMapToNRecord; a repeated key throws
                // ArgumentException.
                map.Add(new MatrixRebaseKey(nrst.GetRecord(0)), new MatrixRebase(nrst.GetRecord(1)));
            }
            
            return map;
        }
        
        /// <summary>
        /// Convert MatrixRebaseMap to byte[].
        /// </summary>
        /// <param name="map">Dictionary</param>
        /// <returns>byte[] object</returns>
        public static byte[] MatrixRebaseMapToCompressByte(Dictionary<MatrixRebaseKey, MatrixRebase> map)
        {
        	// The outer record is encoded with Header 6 through NRecordToCompressByte, wrapping
        	// the per-entry compressed result sets.
        	return ModelHelper.NRecordToCompressByte(ModelHelper.MatrixRebaseMapToNRecord(map));
        }
        
        /// <summary>
        /// Convert byte[] to MatrixRebaseMap.
        /// </summary>
        /// <param name="byteArr">byte[] Object</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<MatrixRebaseKey, MatrixRebase> CompressByteToMatrixRebaseMap(byte[] byteArr)
        {
        	// A null array or a Header 0 message leaves NRecordToMatrixRebase a null record, and
        	// it throws NullReferenceException.
        	Dictionary<MatrixRebaseKey, MatrixRebase> map = ModelHelper.NRecordToMatrixRebase(ModelHelper.CompressByteToNRecord(byteArr));
        	
        	return map;
        }
        
        /// <summary>
        /// Convert byte[] to CloeExRateMap.
        /// </summary>
        /// <param name="byteArr">byte[] Object</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<String, Object> CompressByteToCloseExRateMap(byte[] byteArr)
        {
        	// NRecordToCloseExRate drops any field it cannot decode instead of throwing, but a
        	// null or Header 0 input still throws when FieldCount is read from the null record.
        	Dictionary<String, Object> map = ModelHelper.NRecordToCloseExRate(ModelHelper.CompressByteToNRecord(byteArr));
        	
        	return map;
        }

        /// <summary>
        /// Convert NResultset object to Client List object.
        /// </summary>
        /// <param name="rst">Nrseult set object</param>
        /// <returns>Client List object</returns>
        public static List<Object> NResultSetToClientList(NResultSet rst) 
        {
            // Every record becomes an FXClient, without checking its object-name field.
            List<Object> ClientList = new List<Object>();
            for (int i = 0; i < rst.RecordCount; i++) 
            {
                NRecord rec = rst.GetRecord(i);
                ClientList.Add(new FXClient(rec));
            }

            return ClientList;
        }

        /// <summary>
        /// Convert NResultSet object to FXClientProductParam object.
        /// </summary>
        /// <param name="rst">Nrseult set object</param>
        /// <returns>Product parameter list object</returns>
        public static List<Object> NResultSetToProductParamList(NResultSet rst) 
        {
            // Only records whose object-name field equals "FXClientProductParam" by ordinal,
            // case-sensitive comparison are kept; all others are skipped, so the list can be
            // shorter than the result set.
            List<Object> productParam = new List<Object>();
            for (int i = 0; i < rst.RecordCount; i++) 
            {
                NRecord rec = rst.GetRecord(i);
                // The field is cast to NStringField, so a field of another type throws
                // InvalidCastException.
                String temp = ((NStringField) rec.GetFieldByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG)).GetString();
                if (temp.Equals("FXClientProductParam")) 
                {
                    productParam.Add(new FXClientProductParam(rec));
                }

            }

            return productParam;
        }

        /// <summary>
        /// Convert NResultset set object to Client List
        /// </summary>
        /// <param name="rst">Nresultset object</param>
        /// <param name="bLite">Lite look up</param>
        /// <returns>Client list object</returns>
        public static List<FXClient> NReultSetToClientList(NResultSet rst, bool? bLite) 
        {
            // Every record becomes an FXClient; the object-name field is still read and cast, so
            // each record must carry it as an NStringField.
            List<FXClient> ClientList = new List<FXClient>();
            for (int i = 0; i < rst.RecordCount; i++) 
            {
                NRecord rec = rst.GetRecord(i);
                String temp = ((NStringField) rec.GetFieldByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG)).GetString();
                ClientList.Add(new FXClient(rec));
            }

            return ClientList;
        }
        
        /// <summary>
        /// Convert NResultset object to ArrayList
        /// </summary>
        /// <param name="rst">Nresultset object</param>
        /// <returns>ArrayList</returns>
        public static List<Object> NResultSetToArrayList(NResultSet rst) 
        {
            // Builds a mixed list by dispatching on the object-name field: seven names map to
            // seven classes, with "FXOrderSettle" building an FXOrderClose, "FXLimitOpen" an
            // FXLimitOrderOpen and "FXLimitSettle" an FXLimitOrderSettle; a record with any other
            // name is skipped.
            List<Object> arrayList = new List<Object>();
            for (int i = 0; i < rst.RecordCount; i++) 
            {
                NRecord rec = rst.GetRecord(i);
                String objectName = ((NStringField) rec.GetFieldByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG)).GetString();
                if (objectName.Equals("FXClientProductParam")) 
                {
                    arrayList.Add(new FXClientProductParam(rec));
                }
                else if (objectName.Equals("FXClientAccount"))
                {
                	arrayList.Add(new FXClientAccount(rec));
                }
                else if (objectName.Equals("FXOrderOpen"))
                {
                	arrayList.Add(new FXOrderOpen(rec));
                }
                else if (objectName.Equals("FXOrderSettle"))
                {
                	arrayList.Add(new FXOrderClose(rec));
                }
                else if (objectName.Equals("FXLimitOpen"))
                {
                	arrayList.Add(new FXLimitOrderOpen(rec));
                }
                else if (objectName.Equals("FXLimitSettle"))
                {
                	arrayList.Add(new FXLimitOrderSettle(rec));
                }
                else if (objectName.Equals("ELInfo"))
                {
                	arrayList.Add(new ELInfo(rec));
                }
            } 

            return arrayList;
        }
        
        /// <summary>
        /// Convert NRecord to Client List
        /// </summary>
        /// <param name="rec">N record</param>
        /// <param name="bLite">Look up lite</param>
        /// <returns>Client object list</returns>
        public static List<FXClient> NRecordToClientArrayList<Object>(NRecord rec, bool? bLite) 
        {
            List<FXClient> ClientArrayList = new List<FXClient>();
            // One FXClient is built from the record when it has any field.
            if (rec.FieldCount > 0) 
            {
                ClientArrayList.Add(new FXClient(rec));
            }

            return ClientArrayList;
        }
        
        /// <summary>
        /// Convert NRecord to List
        /// </summary>
        /// <param name="rec">NRecord object</param>
        /// <returns>Client object list</returns>
        public static List<object> NRecordToList<Object>(NRecord rec) 
        {
            // The lowercase object keyword always means System.Object, so the type parameter named
            // Object does not change the element type.
            List<object> ClientList = new List<object>();
            if (rec.FieldCount > 0) 
            {
                // The name is read from the record, and the one matching object is added once.
                String temp = ((NStringField) rec.GetFieldByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG)).GetString();
                // Names and classes match NResultSetToArrayList, including "FXOrderSettle"
                // building an FXOrderClose; an unknown name leaves the list empty.
                if (temp.Equals("FXClientProductParam")) 
                {
                    ClientList.Add(new FXClientProductParam(rec));
                }
                else if (temp.Equals("FXClientAccount"))
                {
                	ClientList.Add(new FXClientAccount(rec));
                }
                else if (temp.Equals("FXOrderOpen"))
                {
                	ClientList.Add(new FXOrderOpen(rec));
                }
                else if (temp.Equals("FXOrderSettle"))
                {
                	ClientList.Add(new FXOrderClose(rec));
                }
                else if (temp.Equals("FXLimitOpen"))
                {
                	ClientList.Add(new FXLimitOrderOpen(rec));
                }
                else if (temp.Equals("FXLimitSettle"))
                {
                	ClientList.Add(new FXLimitOrderSettle(rec));
                }
                else if (temp.Equals("ELInfo"))
                {
                	ClientList.Add(new ELInfo(rec));
                }
            }

            return ClientList;
        }

        /// <summary>
        /// Get the integer value from GMessage.
        /// </summary>
        /// <param name="reply">GMessage</param>
        /// <returns>Int32</returns>
        public static int GetIntResult(GMessage reply) 
        {
            // Header 1 marks a single untagged field holding an int; the unboxing cast needs a
            // boxed int exactly, so a field of another numeric type throws InvalidCastException,
            // and any other header throws MessageException.
            if (reply.Header == 1) 
            {
                int returnValue = (int) NField.ReadFromNoTag(reply).Value;
                return returnValue;
            }

            throw new MessageException();
        }

        /// <summary>
        /// Get the NRecord from GMessage.
        /// </summary>
        /// <param name="reply">GMessage</param>
        /// <returns>NRecord</returns>
        public static NRecord GetNRecordResult(GMessage reply) 
        {
            // Header 6 is the code NRecordToCompressByte writes for a record; any other header, 0
            // included, throws MessageException.
            if (reply.Header == 6) 
            {
                NRecord returnValue = NRecord.ReadFrom(reply, new NEncoding());
                return returnValue;
            }

            throw new MessageException();
        }

        /// <summary>
        /// Get the NresultSet from GMessage.
        /// </summary>
        /// <param name="reply">GMessage</param>
        /// <returns>NResultSet</returns>
        public static NResultSet GetNResultSetResult(GMessage reply) 
        {
            // Header 2 is the code NResultSetToCompressByte writes; only then is the reply read as
            // a result set, and any other header throws.
            if (reply.Header == 2) 
            {
                NResultSet returnValue = NResultSet.ReadFrom(reply, new NEncoding());
                return returnValue;
            }

            throw new MessageException();
        }
        
        /// <summary>
        /// Get the FXResultset from GMessag.
        /// </summary>
        /// <param name="reply">GMessage</param>
        /// <returns>NResultSet</returns>
        public static FXResultSet GetFXResultSetResult(GMessage reply) 
        {
            // Same check and read as GetNResultSetResult, after which the result set is wrapped in
            // an FXResultSet.
            if (reply.Header == 2) 
            {
                NResultSet returnValue = NResultSet.ReadFrom(reply, new NEncoding());
                return new FXResultSet(returnValue);
            }

            throw new MessageException();
        }

        /// <summary>
        /// Get the string from GMessage.
        /// </summary>
        /// <param name="reply">GMessage</param>
        /// <returns>String</returns>
        public static String GetStringResult(GMessage reply) 
        {
            // Header 5 marks a single untagged string field; a field holding another type throws
            // InvalidCastException at the cast.
            if (reply.Header == 5) 
            {
                String returnValue = (String) NField.ReadFromNoTag(reply).Value;
                return returnValue;
            }

            throw new MessageException();
        }
        
        /// <summary>
        /// Convert paramMap (dictionary) to NRecord and add it to given rec.
        /// </summary>
        /// <param name="paraMap">Dictionary object</param>
        /// <param name="rec">Nrecord object</param>
        /// <returns>NRecord</returns>
        public static NRecord AddParamMapToNRecord(Dictionary<String, Object> paramMap, NRecord rec) 
        {
        	// Each entry is written into a separate record through its typed Add overload, that
        	// record is compressed with NRecordToCompressByte, and the bytes go into rec under
        	// NRECORD_PARAM_MAP_TAG; rec is changed in place and returned.
        	NRecord paramRec = new NRecord();
        	
        	if(paramMap != null) {
        		
        		Dictionary<String, Object>.KeyCollection mapKey = paramMap.Keys;
	            Dictionary<String, Object>.ValueCollection mapValue = paramMap.Values;
	            Dictionary<String, Object>.KeyCollection.Enumerator keyIter = mapKey.GetEnumerator();
	            Dictionary<String, Object>.ValueCollection.Enumerator valueIter = mapValue.GetEnumerator();
	            
	            while (keyIter.MoveNext() && valueIter.MoveNext())
	            {
            		// Boxed values match only their exact type, so each branch takes one type; a
            		// type not listed, such as char or uint, falls through to ToString() and is
            		// stored as text.
            		if(valueIter.Current is Boolean) 
	            	{
	            		paramRec.Add(keyIter.Current, (Boolean?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is Byte) 
	            	{
	            		paramRec.Add(keyIter.Current, (Byte?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is Byte[]) 
	            	{
	            		paramRec.Add(keyIter.Current, (Byte[]) valueIter.Current);
	            	}
	            	else if(valueIter.Current is DateTime) 
	            	{
	            		paramRec.Add(keyIter.Current, (DateTime?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is Decimal) 
	            	{
	            		paramRec.Add(keyIter.Current, (Decimal?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is Double) 
	            	{
	            		paramRec.Add(keyIter.Current, (Double?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is float) 
	            	{
	            		paramRec.Add(keyIter.Current, (float?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is int) 
	            	{
	            		paramRec.Add(keyIter.Current, (int?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is long) 
	            	{
	            		paramRec.Add(keyIter.Current, (long?) valueIter.Current);
	            	}
	            	else if(valueIter.Current is short) 
	            	{
	            		paramRec.Add(keyIter.Current, (short?) valueIter.Current);
	            	}
	            	else 
	            	{
	            		// A null value throws NullReferenceException here, since no type test
	            		// matches null.
	            		paramRec.Add(keyIter.Current, valueIter.Current.ToString());
	            	}
	            }
	            
	            // The nested record is stored with Header 6, and GetParamMapFromNRecord decodes it
	            // with CompressByteToNRecord.
	            rec.Add(NRECORD_PARAM_MAP_TAG, ModelHelper.NRecordToCompressByte(paramRec));
        	}
        	else 
        	{
        		// A null map is stored as a null byte array under the same tag, so
        		// GetParamMapFromNRecord returns null for it rather than an empty map.
        		rec.Add(NRECORD_PARAM_MAP_TAG, (byte[]) null);
        	}
        	
            return rec;
        }
        
        /// <summary>
        /// Get paramMap (dictionary) from an NRecord.
        /// </summary>
        /// <param name="rec">Nrecord object</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<String, Object> GetParamMapFromNRecord(NRecord rec) 
        {
        	// Reverses AddParamMapToNRecord: a null byte array under the reserved tag gives null,
        	// otherwise the nested record is decoded and each field copied by tag.
        	byte[] byteArr = rec.GetByteArrayValueByTag(NRECORD_PARAM_MAP_TAG);
        	if(byteArr != null) 
        	{
	        	NRecord paramRec = ModelHelper.CompressByteToNRecord(byteArr);
	        	
	        	Dictionary<String, Object> paramMap = new Dictionary<String, Object>();
	            for (int i = 0; i < paramRec.FieldCount; i++) 
	            {
	                NField nf = paramRec.GetFieldByIndex(i);
	                
	                // Values keep the types the fields hold; those stored through ToString() come
	                // back as strings, so a char 'x' returns as the string "x".
	                paramMap.Add(nf.Tag, nf.Value);
	            }
	            
	            return paramMap;
	        }
	        else 
	        {
	        	return null;
	        }
        }
        
        /// <summary>
        /// Convert client list to NresultSet.
        /// </summary>
        /// <param name="clientList">Client list object</param>
        /// <param name="bLite">Lite Look up</param>
        /// <returns>NResultSet</returns>
        public static NResultSet ClientListToNResultSet(List<FXClient> clientList, bool bLite)
        {
        	// Records are added in list order, each from GetNRecord(bLite); a null element throws
        	// NullReferenceException.
        	NResultSet nrst = new NResultSet();
        	
        	for(int ii=0; ii<clientList.Count; ii++) 
        	{
        		Object obj = clientList[ii];
        		nrst.Add(((FXClient) obj).GetNRecord(bLite));
        	}
        	
        	return nrst;
        }
        
        /// <summary>
        /// Convert exception log list to NresultSet.
        /// </summary>
        /// <param name="exceptionLogList">exception log list object</param>
        /// <returns>NResultSet</returns>
        public static NResultSet ExceptionLogListToNResultSet(List<Object> exceptionLogList)
        {
        	// Every element must be an ELInfo; any other type throws InvalidCastException and a
        	// null element throws NullReferenceException.
        	NResultSet nrst = new NResultSet();
        	
        	for(int ii=0; ii<exceptionLogList.Count; ii++) 
        	{
        		Object obj = exceptionLogList[ii];
        		nrst.Add(((ELInfo) obj).GetNRecord());
        	}
        	
        	return nrst;
        }

        /// <summary>
        /// Convert exchange rate result to dictionary.
        /// </summary>
        /// <param name="rec">Nrecord object</param>
        /// <returns>Dictionary list</returns>
        public static Dictionary<String, Object> NRecordToCloseExRate(NRecord rec)
        {
        	// Each field is decoded as a compressed result set whose record 0 builds a
        	// CloseExRate, keyed by its nMarketCode as text.
        	Dictionary<String, Object> map = new Dictionary<String, Object>();
            for (int i = 0; i < rec.FieldCount; i++)
            {
            	// Any exception for one field, whether a non-byte value, a parse failure, a null
            	// result set or a repeated market code, is swallowed and that field skipped; with
            	// two fields for the same market code, the first is kept and the second dropped.
            	try {
	                NField nf = rec.GetFieldByIndex(i);
	                byte[] temp = (byte[]) nf.Value;
	                NResultSet nrst = ModelHelper.CompressByteToNResultSet(temp);
	                
	                CloseExRate closeExRate = new CloseExRate(nrst.GetRecord(0));
	                map.Add(closeExRate.nMarketCode.ToString(), closeExRate);
	            } catch (Exception) {
	            	// nop
	            }
            }
            
            return map;
        }
    }
}
