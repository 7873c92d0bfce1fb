using teldaRex.Rec;
using belriNo.Abstractmodel;

namespace belriNo
{
    /// <summary>
    /// A client's login information on the chartbook.
    /// </summary>
    public class FXDealerLogin : FXDealerLoginModel
    {
    }
}
