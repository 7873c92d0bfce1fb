using System.Drawing;
using pelraTro.Study;
using Xunit;

namespace Lanvibex.Tests.TA
{
    public class FXTAParameterTests
    {
        [Fact]
        public void ParametersSurviveTheirStringForm()
        {
            var interval = new FXTAParameter("Period", FXTAParameter.ValueType.INTERVAL, 14);
            var color = new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0x80, 0x10, 0x20, 0x30));
            var factor = new FXTAParameter("Deviation", FXTAParameter.ValueType.FACTOR, 2.5f);

            // The string form is name, numeric type code and value. INTERVAL is 0, COLOR is 1, and
            // colours are written as #AARRGGBB with alpha first.
            Assert.Equal("Period,0,14", interval.GetStringRepresentation());
            Assert.Equal("Color,1,#80102030", color.GetStringRepresentation());

            Assert.Equal(14, FXTAParameter.ParseFromStringRepresentation(interval.GetStringRepresentation()).GetInterval());
            var back = FXTAParameter.ParseFromStringRepresentation(color.GetStringRepresentation());
            Assert.Equal(FXTAParameter.ValueType.COLOR, back.GetValueType());
            // ARGB values are compared because Color equality also compares name and known-colour
            // state, which the string form does not carry.
            Assert.Equal(color.GetColor().ToArgb(), back.GetColor().ToArgb());
            Assert.Equal(2.5f, FXTAParameter.ParseFromStringRepresentation(factor.GetStringRepresentation()).GetFactor());
            // Six hex digits are an opaque colour.
            Assert.Equal(Color.FromArgb(255, 0x10, 0x20, 0x30).ToArgb(), FXTAParameter.ParseFromStringRepresentation("C,1,102030").GetColor().ToArgb());
        }

        [Fact]
        public void UnreadableValuesAndUnknownTypesGiveNull()
        {
            // Each case gives null: a value that does not parse for its type (FACTOR is code 2),
            // an unknown type code and null input.
            Assert.Null(FXTAParameter.ParseFromStringRepresentation("Period,0,abc"));
            Assert.Null(FXTAParameter.ParseFromStringRepresentation("Deviation,2,x"));
            Assert.Null(FXTAParameter.ParseFromStringRepresentation("Other,7,1"));
            Assert.Null(FXTAParameter.ParseFromStringRepresentation(null));
        }
    }
}
