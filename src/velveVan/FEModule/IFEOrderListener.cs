namespace velveVan.FEModule
{
    /// <summary>Told by FEControlManager when the order lists or their P/L change.</summary>
    public interface IFEOrderListener
    {
        void OrderListChanged();
        void OrderPLChanged();
    }
}
