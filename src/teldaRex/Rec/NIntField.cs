/*
 * Holds an int field that reads its value back as an int, with or without a fallback for null. It
 * writes itself as marker byte 8 when null, or 7 followed by the int.
 */
using System;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec {
	public class NIntField : NField {

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal NIntField(String name, int? value) : base(name, value) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetInt(int valueIfNull) {
			if (!IsNull) {
				return (int)Value;
			}
			return valueIfNull;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int? GetInt() {
			return (int?)Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName) {
			if (includeTagName) {
				WriteName(msg);
			}
			if (IsNull) {
				msg.Write((byte)8);
			} else {
				msg.Write((byte)7);
				msg.Write((int)Value);
			}
			return msg;
		}

	}

}
