using System;

namespace velveVan.FEModule
{
    /// <summary>Told by FEControlManager every server-time second.</summary>
    public interface IFETimerListener
    {
        void OnTimer(DateTime serverTime, DateTime localTime);
    }
}
