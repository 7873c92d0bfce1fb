using teldaRex.Rec;
using belriNo.Abstractmodel;

namespace belriNo
{
    /// <summary>
    /// A client's swap discount parameter information.
    /// </summary>
    public class FXClientDiscount : FXClientDiscountModel
    {
    }
}
