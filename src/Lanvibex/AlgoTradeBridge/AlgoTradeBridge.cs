/*
 * Logs one user into a trading server's algo trade channel, then opens an executor window for a
 * given class. Login first loads server properties from the server URLs, or else from a cached
 * copy beside the executable. It then checks the language, initializes the front-end module, finds
 * the channel's index by name and logs in. The outcome is kept in bLoginSuccess, which Execute
 * checks, so a successful Login must come before Execute does anything.
 */
using System;
using System.Collections.Generic;
using Lanvibex.Util;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Preference;
using AlgoTrade.AlgoTradeWrapper;
using velveVan.FEModule;
using System.IO;
using System.Reflection;
using velveVan.Trade;
using RS = Localization.Localizer;

namespace Lanvibex.AlgoTradeBridge
{
    public class AlgoTradeBridge
    {
        private const String LANVIBEX_PROPERTIES = "properties";

        /// <summary>
        /// Every return from Login writes this, including a failure after an earlier success. It
        /// stays false until Login runs, so Execute refuses.
        /// </summary>
        private bool bLoginSuccess;

        public async System.Threading.Tasks.Task<bool> Login(Platform pp,String sLoginID, String sPassword, String sLanguage)
        {
            // Replaces the process-wide Platform.instance with pp before any other step, even if
            // the login later fails.
            Platform.instance = pp;
            string[] urls = pp.GetServerPropertiesUrls();
            string localCachePropertiesPath = Path.Combine(Path.GetDirectoryName(FileHelper.ExecutablePath), LANVIBEX_PROPERTIES);

            // The server URLs are tried first, and the cached file is read on its own only when
            // that fails. Init runs after whichever source succeeds. If both fail, Login returns
            // false before the language is checked.
            bool serverPropertiesRes = await ServerProperties.Instance.GetServerProperties(urls, localCachePropertiesPath);
            if (!serverPropertiesRes)
            {
                if (!ServerProperties.Instance.GetServerProperties(localCachePropertiesPath))
                {
                    Console.WriteLine(RS.T("Fail to get server properties"));
                    bLoginSuccess = false;
                    return bLoginSuccess;
                }
                else
                {
                    ServerProperties.Instance.Init();
                }
            }
            else
            {
                ServerProperties.Instance.Init();
            }
            
            List<String> availableLanguageCodes = new List<String>(ServerProperties.Instance.AvailableLanguageCodes);
            // The language must exactly match one of the server's codes, case included. An
            // unlisted code returns false and leaves the localizer's language unchanged.
            if (availableLanguageCodes.Contains(sLanguage))
            {
                RS.Instance.LanguageCode = sLanguage;
            }
            else
            {
                Console.WriteLine(RS.T("The language is not available for the server."));
                bLoginSuccess = false;
                return bLoginSuccess;
            }

            FEModule.Initialize(ServerProperties.Instance, typeof(FXSocket));

            //RS parsing
            using (Stream strm = Assembly.GetExecutingAssembly().GetManifestResourceStream("Lanvibex.rsfile"))
            {
                RS.Instance.SetSQLiteDataSource(strm);
            }

            String sAlgoTradeChannelName = ServerProperties.Instance.AlgoTradeChannel;
            if (sAlgoTradeChannelName == null)
            {
                Console.WriteLine(RS.T("There is no algo trade channel for the server."));
                bLoginSuccess = false;
                return bLoginSuccess;
            }

            int nAlgoChannelID = -1;
            String[] sChannelNames = ServerProperties.Instance.ChannelNames;
            // Finds the first channel name equal to the algo channel; its position is the channel
            // ID sent to login. For example, names {"Main","Algo"} with channel "Algo" give ID 1,
            // and no match leaves -1.
            for (int i = 0; i < sChannelNames.Length; i++)
            {
                if (sChannelNames[i].Equals(sAlgoTradeChannelName))
                {
                    nAlgoChannelID = i;
                    break;
                }
            }

            if (nAlgoChannelID == -1)
            {
                Console.WriteLine(RS.T("The algo trade channel is wrong. Please ask the development team to fix it."));
                bLoginSuccess = false;
                return bLoginSuccess;
            }

            try
            {
                // Any exception from the login call goes to the catch below and is reported as a
                // connection failure, with bLoginSuccess false.
                FXResponse response = await FEModule.LoginUserAsync(nAlgoChannelID, sLoginID, sPassword, true);

                // Replies 1 and 2 are the only successes. 13 and 17 mean the account is already
                // logged on and 10 means a wrong password. Any other reply prints its message
                // passed through RS.T.
                switch (response.Reply)
                {
                    case 1:
                        Console.WriteLine("Login agent successfully!");
                        bLoginSuccess = true;
                        break;
                    case 2:
                        Console.WriteLine("Login client successfully!");
                        bLoginSuccess = true;
                        break;
                    case 13:
                    case 17:
                        Console.WriteLine("The account has already been logged on!");
                        bLoginSuccess = false;
                        break;
                    case 10:
                        Console.WriteLine("Wrong Password!");
                        bLoginSuccess = false;
                        break;
                    default:
                        Console.WriteLine(RS.T(response.Message));
                        bLoginSuccess = false;
                        break;
                }
            }
            catch (Exception)
            {
                Console.WriteLine(RS.T("Connection fail or server maintainance"));
                bLoginSuccess = false;
            }

            //test whether the main form panel is saved in the preferences or not, if not then create a default one
            if (bLoginSuccess){
                // The key is the MainForm value 36 as the string "36". A default preference is
                // stored only when none exists, so one saved earlier is kept.
                if (FEPreferenceManager.Instance.GetPanelPreferences(((int)FXMenuItemKey.MainForm).ToString(), false) == null)
                {
                    FEPreferenceManager.Instance.SetPanelPreferences(((int)FXMenuItemKey.MainForm).ToString(), FormHelper.CreatePreferenceWithMenuItemKey(((int)FXMenuItemKey.MainForm).ToString(), null));
                }
            }
            

            return bLoginSuccess;

        }

        public void Execute(Type classType, AlgoTradeProgramType type){           
            // Without a successful Login, only a message is printed and no window opens.
            if (!bLoginSuccess){
                Console.WriteLine("Please login first!");
                return;
            }

            // Each call opens a new form. The class and program type are assigned before Show and
            // Execute are called.
            FXAlgoExecutorForm f = new FXAlgoExecutorForm();
            f.ExecutedClassType = classType;
            f.SelectedProgramType = type;
            f.Show();
            f.Execute();

        }
    }
}
