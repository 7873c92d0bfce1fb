namespace velveVan.FEModule
{
    /// <summary>Told by FEControlManager when an agent activates or deactivates a client.</summary>
    public interface IFEAgentListener
    {
        void ClientActivated();
        void ClientDeactivated();
    }
}
