namespace velveVan.FEModule
{
    /// <summary>Told by FEControlManager when the client product parameters change.</summary>
    public interface IFEClientProductParamListener
    {
        void ClientProductParamChanged();
    }
}
