/*
 * Holds a long field that mirrors the int field, with typed getters with or without a null
 * fallback. Its writer emits marker byte 10 for null, or 9 followed by the long.
 */
using System;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec {
	public class NLongField : NField {

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal NLongField(String name, long? value) : base(name, value) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetLong(long valueIfNull) {
			if (!IsNull) {
				return (long)Value;
			}
			return valueIfNull;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public long? GetLong() {
			return (long?)Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName) {
			// When requested, the tag name goes before the marker byte.
			if (includeTagName) {
				WriteName(msg);
			}
			if (IsNull) {
				msg.Write((byte)10);
			} else {
				msg.Write((byte)9);
				msg.Write((long)Value);
			}
			return msg;
		}

	}

}
