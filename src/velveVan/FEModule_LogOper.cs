/*
 * Handles logout, password changes and session-override checks by passing them to the trade
 * manager. Logout first stops the P&L calculation manager and the timer second thread. Unless the
 * session was overridden, it then logs out through the trade manager and resets the logged-in
 * channel. Finally it clears the trade manager reference under its lock.
 */
using System;
using System.Threading.Tasks;
using zalleVan;
using jaldaNia;
using velveVan.Trade;
using teldaRex;

namespace velveVan
{
namespace FEModule {
//*************************************************************************************************//
// Log - LogIn/out
//*************************************************************************************************//
public static partial class FEModule {
    public async static Task LogoutUser(bool isUserOverrided)
    {
        FEControlManager.StopPLCalculateManager();
        FEControlManager.StopTimerSecondThread();

        // An overridden session skips the server logout and the channel reset, so only the local
        // reference is dropped.
        if (!isUserOverrided)
        {
            try
            {
                await _tradeManager.LogoutUser();

                FEModule.LoginedChannelIndex = -1;
                FEModule.LoginedChannelName = "";
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.ERROR, "Fail to Logout user.", ex);
                // Rethrowing here skips the clearing below, so _tradeManager stays set after a
                // failed logout.
                throw ex;
            }
        }

        lock (_tradeManagerSyncRoot)
        {
            _tradeManager = null;
        }
    }

    public async static Task<int> GetUserSessionOverrideCheckByAgent(string sClientCodes)
    {
        return await TradeManager.GetUserSessionOverrideCheckByAgent(sClientCodes);
    }

    public async static Task<int> ChangePassword(string sCurrentPassword, string sNewPassword)
    {
        FXResponse _fxResponse = await TradeManager.ChangePassword(sCurrentPassword, sNewPassword);

        // Only the Reply code is returned to callers; the rest of the response is discarded.
        return _fxResponse.Reply;
    }

    public async static Task<int> ChangeServicePassword(string sCurrentPassword, string sNewPassword)
    {
        FXResponse _fxResponse = await TradeManager.ChangeServicePassword(sCurrentPassword, sNewPassword);

        return _fxResponse.Reply;
    }
    
}
}
}
