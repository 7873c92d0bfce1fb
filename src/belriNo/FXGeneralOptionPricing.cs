/*
 * Adds only a fixed OBJECT_NAME label, set once by its static constructor, to the inherited
 * pricing model.
 */
using belriNo.Abstractmodel;

namespace belriNo
{
    public class FXGeneralOptionPricing : FXGeneralOptionPricingModel
    {
        public static readonly string OBJECT_NAME;

        static FXGeneralOptionPricing()
        {
            FXGeneralOptionPricing.OBJECT_NAME = "FXGeneralOptionPricing";
        }
    }
}
