using teldaRex.Rec;
using belriNo.Abstractmodel;

namespace belriNo
{
    /// <summary>
    /// A client's product parameter information on the chartbook.
    /// </summary>
    public class FXClientProductParam : FXClientProductParamModel
    {       
    }
}
