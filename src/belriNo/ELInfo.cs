/*
 * Keeps one recurring stack-trace entry: platform, stack trace capped at 500 characters, time of
 * the last occurrence in milliseconds, last client and an occurrence count. A new entry starts at
 * count 1. UpdateELInfo records each repeat by replacing the time and client and adding one to the
 * count. GetNRecord writes the fields under the same tags the record constructor reads, plus an
 * object-name tag.
 */
using System;
using teldaRex.Rec;
using jaldaNia;

namespace belriNo
{
	public class ELInfo
	{
		private readonly string sObjName;
		private string _sPlatform;
		private string _sStackTrace;
		private int? _nCount;
		private long?  _tsLastOccur;
		private string _sLastClient;
		public string sPlatform {
			get { return _sPlatform; }
			set { _sPlatform = value; }
		}
		public string sStackTrace {
			get { return _sStackTrace; }
			set { _sStackTrace = value; }
		}
		public int? nCount {
			get { return _nCount; }
			set { _nCount = value; }
		}
		public long?  tsLastOccur {
			get { return _tsLastOccur; }
			set { _tsLastOccur = value; }
		}
		public string sLastClient {
			get { return _sLastClient; }
			set { _sLastClient = value; }
		}
		public ELInfo (string sPlatform, string sStackTrace, long tsLastOccur, string sLastClient)
		{
			sObjName = "ELInfo";
			this.sPlatform = sPlatform;
			// The cap is applied before storing, so a 750-character trace keeps only its first
			// 500. The record constructor does no such capping.
			if (sStackTrace.Length > 500)
				sStackTrace = sStackTrace.Substring (0, 500);
			this.sStackTrace = sStackTrace;
			this.tsLastOccur = tsLastOccur;
			nCount = 1;
			this.sLastClient = sLastClient;
		}
		public ELInfo(NRecord rec)
		{
			sObjName = "ELInfo";
			sPlatform = rec.GetStringValueByTag ("sPlatform");
			sStackTrace = rec.GetStringValueByTag ("sStackTrace");
			tsLastOccur = rec.GetLongValueByTag ("tsLastOccur");
			nCount = rec.GetIntValueByTag ("nCount");
			sLastClient = rec.GetStringValueByTag ("sLastClient");
		}
		public virtual string GetELKey() {
			// Entries with the same platform and the same capped trace get the same key; platform
			// "A" and trace "B" give "A+B".
			return sPlatform + "+" + sStackTrace;
		}
		public virtual void UpdateELInfo(long tsLastOccur, string sLastClient){
			this.tsLastOccur = tsLastOccur;
			this.sLastClient = sLastClient;
			// This is addition on int?, so a null count stays null.
			nCount = nCount + 1;
		}
		public virtual long? GetLastOccur() {
			return tsLastOccur;
		}
		public virtual string GetLastClient() {
			return sLastClient;
		}
		public override string ToString ()
		{

			// The count and time are shown as stored; the time is converted from milliseconds
			// through DateTimeHelper.
			string sCount = nCount.ToString ();
			long? ts = tsLastOccur;
			DateTime time = DateTimeHelper.DateTimeFromMillisecond (ts.Value);

			return  sPlatform + "+" + sStackTrace + " x " + sCount + " | Last occur at:" + time + " by client:" + sLastClient;
		}
		public virtual NRecord GetNRecord() {
			NRecord rec = new NRecord ();
			rec.Add (ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG, sObjName);
			rec.Add ("sPlatform", sPlatform);
			rec.Add ("sStackTrace", sStackTrace);	
			rec.Add ("tsLastOccur", tsLastOccur);	
			rec.Add ("sLastClient", sLastClient);	
			rec.Add ("nCount", nCount);	
			return rec;
		}
		
	} 
}
