/*
 * Chooses the text encoding for a field by checking a per-name override map first, then falling
 * back to a string or numeric default picked by a flag. GetCharsetName reports the chosen
 * encoding's web name. DefaultEncoding hands out one shared instance that uses UTF-8 for strings
 * and US-ASCII for numerics.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec {
	public class NEncoding {

		private Encoding m_csString, m_csNumeric;
		/// <summary>
		/// Keyed by field name; when null, no overrides apply.
		/// </summary>
		private Dictionary<string, Encoding> m_overrideMap;
		private static NEncoding m_defaultEncoding;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NEncoding() {
			m_csString = Encoding.GetEncoding("UTF-8");
			m_csNumeric = Encoding.GetEncoding("US-ASCII");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NEncoding(Encoding csString, Encoding csNumeric) : this(csString, csNumeric, null) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NEncoding(Encoding csString, Encoding csNumeric, Dictionary<string, Encoding> overrideMap) {
			m_csString = Encoding.GetEncoding("UTF-8");
			m_csNumeric = Encoding.GetEncoding("US-ASCII");
			m_csString = csString;
			m_csNumeric = csNumeric;
			m_overrideMap = overrideMap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Encoding Get(bool numeric, string name) {
			Encoding b;
			// A miss leaves b null, so the defaults decide. A hit wins whatever numeric is, so
			// Get(true, "id") returns UTF-8 if "id" maps to UTF-8.
			if (m_overrideMap != null && name != null) {
				m_overrideMap.TryGetValue(name, out b);
			} else {
				b = null;
			}
			if (b != null) {
				return b;
			}
			if (!numeric) {
				return m_csString;
			}
			return m_csNumeric;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public String GetCharsetName(bool numeric, string name) {
			Encoding b = Get(numeric, name);
			// Null only when the chosen default encoding was itself passed in as null.
			if ((null != b)) {
				return b.WebName;
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static NEncoding DefaultEncoding() {
			// Created on the first call and returned unchanged on later calls.
			if (m_defaultEncoding == null) {
				m_defaultEncoding = new NEncoding();
			}
			return m_defaultEncoding;
		}

	}

}
