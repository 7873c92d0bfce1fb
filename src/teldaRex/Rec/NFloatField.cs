/*
 * Holds a float field that reads its value back as a float, with or without a fallback for null.
 * It writes itself as marker byte 18 when null, or 17 followed by the value's raw bits.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace teldaRex.Rec {
	public class NFloatField : NField {

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal NFloatField(String name, float? value) : base(name, value) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetFloat(float valueIfNull) {
			if (!IsNull) {
				return (float)Value;
			}
			return valueIfNull;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float? GetFloat() {
			return (float?)Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override GMessage WriteTo(GMessage msg, NEncoding encoding, bool includeTagName) {
			if (includeTagName) {
				WriteName(msg);
			}
			if (IsNull) {
				msg.Write((byte)18);
			} else {
				msg.Write((byte)17);
				// Reinterprets the four IEEE 754 bytes as an int, so 1.0f is written as
				// 1065353216.
				msg.Write(BitConverter.ToInt32(BitConverter.GetBytes((float)Value), 0));
			}
			return msg;
		}

	}

}
