using belriNo;

namespace velveVan.FEModule
{
    /// <summary>
    /// Option kinds FEControlManager.GetOpenOrderGenOptionList is asked for besides a plain option
    /// type: European is the vanilla option order type; OnConLabel is a request flag, no order
    /// type, that asks for the European orders.
    /// </summary>
    public enum FXOptionPriceFlag
    {
        OnConLabel = -2,
        European = ModelConst.OPTION_ORDER_TYPE_GEN_VANILLA
    }
}
