namespace velveVan.FEModule
{
    /// <summary>Told by FEControlManager when the branch or security setting changes.</summary>
    public interface IFEParamSettingListener
    {
        void ParamSettingChanged();
    }
}
