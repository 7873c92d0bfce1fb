/*
 * Declares an internal class FXTAStudyAD with no members.
 */
using System.Runtime.CompilerServices;

using zalviVo;
using zalviVo.ChartDetail;

using pelraTro.Data;

namespace pelraTro.Study
{
    internal class FXTAStudyAD
    {
    }
}
