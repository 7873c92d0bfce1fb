namespace velveVan.FEModule
{
    /// <summary>
    /// Option order types FEOrderPLManager tells apart: BINARY is
    /// ModelConst.OPTION_ORDER_TYPE_GEN_BINARY; AMERICAN (touch) and DOUBLE_BARRIER (knock-in
    /// knock-out) are the general one-touch and BKIKO types.
    /// </summary>
    public enum FXOptionType
    {
        DOUBLE_BARRIER = 5,
        AMERICAN = 6,
        BINARY = 8
    }
}
