namespace velveVan.FEModule
{
    /// <summary>
    /// Product master types, as ModelConst.MASTER_TYPE_*; FIXED_INCOME, which no ModelConst type
    /// names, follows them.
    /// </summary>
    public enum ProductMaster
    {
        FOREX = 0,
        CFD = 1,
        STOCK = 2,
        OPTION = 3,
        PHYSICAL_GOLD = 4,
        FIXED_INCOME = 5
    }
}
