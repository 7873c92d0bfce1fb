/*
 * Holds named colors as packed 32-bit integer constants, one per name, with no methods or instance
 * state. Read in hex, each value holds four bytes, alpha first and then red, green and blue, the
 * order Color.FromArgb(int) uses. Every constant is negative, so its top bit is set. Because they
 * are const, their values are compiled into each caller, so changing one takes effect only after
 * the callers are recompiled.
 */
using System;

namespace zalviVo.Themes
{
    public class FXDrawingColor
    {
        /// <summary>
        /// To see a value's channels, add 2^32 to a negative constant and write the result in hex.
        /// </summary>
        public const Int32 AliceBlue = -984833;
        public const Int32 AntiqueWhite = -332841;
        public const Int32 Aqua = -16711681;
        public const Int32 Azure = -983041;
        public const Int32 Beige = -657956;
        public const Int32 Bisque = -6972;
        /// <summary>
        /// -16777216 plus 2^32 is 0xFF000000: alpha 255 with red, green and blue all zero.
        /// </summary>
        public const Int32 Black = -16777216;
        public const Int32 BlanchedAlmond = -51;
        /// <summary>
        /// -16776961 is 0xFF0000FF, with only the blue channel and alpha set.
        /// </summary>
        public const Int32 Blue = -16776961;
        public const Int32 BlueViolet = -7722014;
        public const Int32 Brown = -5952982;
        public const Int32 BurlyWood = -2180985;
        public const Int32 CadetBlue = -10510688;
        public const Int32 Chartreuse = -8388864;
        public const Int32 Chocolate = -2987746;
        public const Int32 Coral = -32944;
        public const Int32 CornflowerBlue = -10185235;
        public const Int32 Cornsilk = -1828;
        public const Int32 Crimson = -2354116;
        /// <summary>
        /// Cyan has the same value as Aqua, so comparisons cannot tell them apart, and a switch
        /// cannot use both as case labels.
        /// </summary>
        public const Int32 Cyan = -16711681;
        public const Int32 DarkBlue = -16777077;
        public const Int32 DarkCyan = -16741493;
        public const Int32 DarkGoldenrod = -4684277;
        public const Int32 DarkGray = -5658199;
        public const Int32 DarkGreen = -16751616;
        public const Int32 DarkKhaki = -4343957;
        public const Int32 DarkMagena = -7667573;
        public const Int32 DarkOliveGreen = -11179217;
        public const Int32 DarkOrange = -29696;
        public const Int32 DarkOrchid = -6737204;
        public const Int32 DarkRed = -7667712;
        public const Int32 DarkSalmon = -1468806;
        public const Int32 DarkSeaGreen = -7357297;
        public const Int32 DarkSlateBlue = -12042869;
        public const Int32 DarkTurquoise = -16724271;
        public const Int32 DarkViolet = -7077677;
        public const Int32 DeepPink = -60269;
        public const Int32 DeepSkyBlue = -16728065;
        public const Int32 DimGray = -9868951;
        /// <summary>
        /// -1118482 is 0xFFEEEEEE, matching the "EEEEEE" that FXChartStyle's default table gives
        /// DrawingColor and DrawingModeBgColor.
        /// </summary>
        public const Int32 DrawingColor = -1118482;
        public const Int32 DodgerBlue = -14774017;
        public const Int32 FireBrick = -5103070;
        public const Int32 FloralWhite = -1296;
        public const Int32 ForestGreen = -14513374;
        /// <summary>
        /// Fuschia has the same value as Magenta, so the same rule as Aqua and Cyan applies to this
        /// pair.
        /// </summary>
        public const Int32 Fuschia = -65281;
        public const Int32 Gainsboro = -2302756;
        public const Int32 GhostWhite = -460545;
        public const Int32 Gold = -10496;
        public const Int32 Goldenrod = -2448096;
        public const Int32 Gray = -8355712;
        public const Int32 Green = -16744448;
        public const Int32 GreenYellow = -5374161;
        public const Int32 Honeydew = -983056;
        public const Int32 HotPink = -38476;
        public const Int32 IndianRed = -3318692;
        public const Int32 Indigo = -11861886;
        public const Int32 Ivory = -3856;
        public const Int32 Khaki = -989556;
        public const Int32 Levender = -1644806;
        public const Int32 LevenderBlush = -3851;
        public const Int32 LawnGreen = -8586240;
        public const Int32 LemonChiffon = -1331;
        public const Int32 LightBlue = -5383962;
        public const Int32 LightCoral = -1015680;
        public const Int32 LightCyan = -2031617;
        public const Int32 LightGoldenrodYellow = -329006;
        public const Int32 LightGreen = -7278960;
        public const Int32 LightGray = -2894893;
        public const Int32 LightPink = -18751;
        public const Int32 LightSalmon = -24454;
        public const Int32 LightSeaGreen = -14634326;
        public const Int32 LightSkyBlue = -7876870;
        public const Int32 LightSlateGray = -8943463;
        public const Int32 LightSteelBlue = -5192482;
        public const Int32 LightYellow = -32;
        /// <summary>
        /// -16711936 is 0xFF00FF00, with only the green channel and alpha set.
        /// </summary>
        public const Int32 Lime = -16711936;
        public const Int32 LimeGreen = -13447886;
        public const Int32 Linen = -331546;
        public const Int32 Magenta = -65281;
        public const Int32 Maroon = -8388608;
        public const Int32 MediumAquamarine = -10039894;
        public const Int32 MediumBlue = -16777011;
        public const Int32 MediumOrchid = -4565549;
        public const Int32 MediumPurple = -7112229;
        public const Int32 MediumSeaGreen = -12799119;
        public const Int32 MediumSlateBlue = -8689426;
        public const Int32 MediumSpringGreen = -16713062;
        public const Int32 MediumTurquois = -12004916;
        public const Int32 MediumVioletRed = -3730064;
        public const Int32 MidnightBlue = -15132304;
        public const Int32 MintCream = -655366;
        public const Int32 MistyRose = -6943;
        public const Int32 Moccasin = -6987;
        public const Int32 NavajoWhite = -8531;
        public const Int32 Navy = -16777088;
        public const Int32 OldLace = -133658;
        public const Int32 Olive = -8355840;
        public const Int32 OliveDrab = -9728467;
        public const Int32 Orange = -23296;
        public const Int32 OrangeRed = -47872;
        public const Int32 Orchid = -2461482;
        public const Int32 PaleGoldenrod = -1120086;
        public const Int32 PaleGreen = -6753896;
        public const Int32 PaleTurquoise = -7672082;
        public const Int32 PaleVioletRed = -2396013;
        public const Int32 Papayawhip = -4139;
        public const Int32 PeachPuff = -9576;
        public const Int32 Peru = -3308225;
        public const Int32 Pink = -16181;
        public const Int32 Plum = -2252579;
        public const Int32 PowderBlue = -5185306;
        public const Int32 Purple = -8388480;
        /// <summary>
        /// -65536 is 0xFFFF0000, with only the red channel and alpha set.
        /// </summary>
        public const Int32 Red = -65536;
        public const Int32 RosyBrown = -4943985;
        public const Int32 RoyalBlue = -12490271;
        public const Int32 SaddleBrown = -7650029;
        public const Int32 Salmon = -360334;
        public const Int32 SandyBrown = -744352;
        public const Int32 SeaGreen = -13726889;
        public const Int32 SeaShell = -2578;
        public const Int32 Sienna = -6270419;
        public const Int32 Silver = -4144960;
        public const Int32 SkyBlue = -7876885;
        public const Int32 SlateBlue = -9807155;
        public const Int32 SlateGray = -9404272;
        public const Int32 Snow = -1286;
        public const Int32 SpringGreen = -16711809;
        public const Int32 SteelBlue = -12156236;
        public const Int32 Tan = -2968436;
        public const Int32 Teal = -16744320;
        public const Int32 Thistle = -2572328;
        public const Int32 Tomato = -171193;
        public const Int32 Turquoise = -12525360;
        public const Int32 Violet = -1146130;
        public const Int32 Wheat = -663885;
        /// <summary>
        /// -1 has all 32 bits set, 0xFFFFFFFF, so alpha and all three channels are 255.
        /// </summary>
        public const Int32 White = -1;
        public const Int32 WhiteSmoke = -657931;
        /// <summary>
        /// -256 is 0xFFFFFF00: full alpha, red and green, with blue at zero.
        /// </summary>
        public const Int32 Yellow = -256;
        public const Int32 YellowGreen = -6632142;
    }
}
