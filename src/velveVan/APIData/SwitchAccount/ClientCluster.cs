/*
 * Holds a branch code, agent login, client login and server name. Each value is set once through
 * the constructor, because every setter is private.
 */
namespace velveVan.APIData.SwitchAccount
{
    public class ClientCluster
    {
        public int BranchCode { get; private set; }
        public string AgentLoginID { get; private set; }
        public string ClientLoginID { get; private set; }
        public string ServerName { get; private set; }      

        /// <summary>
        /// Stores each argument exactly as given, with no checks, so null or empty strings are
        /// kept.
        /// </summary>
        public ClientCluster(int nBranchCode,string sAgentLoginID,string sClientLoginID,string sServerName)
        {
            BranchCode = nBranchCode;
            AgentLoginID = sAgentLoginID;
            ClientLoginID = sClientLoginID;
            ServerName = sServerName;
        }
    }
}
