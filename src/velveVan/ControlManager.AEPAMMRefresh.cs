/*
 * Keeps a per-client cache of FXPAMM entries in step with the server for agent users.
 * RefreshAEPAMMList first asks for the agent's mode and fetches the full list only when that mode
 * is positive. RefreshMmModeList reruns the fetch only after a failed refresh. SetAEPAMMList sends
 * status changes and, on success, rebuilds the cache. All three share m_mmModeMap, m_mmModeList
 * and the m_isMmModeListErr flag, and non-agent users never reach the server.
 */
using System;
using System.Collections.Generic;
using teldaRex;
using teldaRex.Rec;
using belriNo;
using jaldaNia;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;

namespace velveVan {
    public partial class ControlManager {
        /// <summary>
        /// Serves the cached map unless the previous refresh failed; a failed retry returns null
        /// instead of a map that may be stale.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, FXPAMM>> RefreshMmModeList() {
            if (m_isMmModeListErr) { await RefreshAEPAMMList(); }
            return m_isMmModeListErr ? null : m_mmModeMap;
        }
        public async Task RefreshAEPAMMList() {
            // Clearing the flag first lets a successful refresh undo an earlier failure; for
            // non-agents it simply stays false.
            m_isMmModeListErr = false;
            if (UserInfo.bAgent) {
                m_mmMode = 0;
                try {
                    CommandBuilder cmdBuilder = new CommandBuilder("GET_MMMODE_TYPE", 2);
                    cmdBuilder.Add(SessionID);
                    cmdBuilder.Add(BranchCode);
                    cmdBuilder.Add(UserInfo.sUserCode);
                    cmdBuilder.Add(0);

                    GMessage gmsg = await SendRequestReplyInternal(cmdBuilder);
                    NResultSet rss = ModelHelper.GetNResultSetResult(gmsg);
                    if (rss != null && rss.Next()) {
                        NRecord nr = rss.Rec();
                        m_mmMode = (int)nr.GetIntValueByTag("nMMMode");
                    }

                    // A mode of zero, which is also the default when no record comes back, skips
                    // the list fetch and leaves the list untouched.
                    if (m_mmMode > 0) {
                        cmdBuilder = new CommandBuilder("GET_MMMODE", 2);
                        cmdBuilder.Add(SessionID);
                        cmdBuilder.Add(0);
                        gmsg = await SendRequestReplyInternal(cmdBuilder);
                        NResultSet NrsMmModeList = ModelHelper.GetNResultSetResult(gmsg);

                        m_mmModeList.Clear();

                        if (NrsMmModeList != null) {
                            // Presetting capacity to the record count avoids regrowth while
                            // adding; the list was just cleared, so capacity cannot fall below its
                            // count.
                            m_mmModeList.Capacity = NrsMmModeList.RecordCount;
                            foreach (NRecord mmModeRec in NrsMmModeList.Records) {
                                String ClientCode = mmModeRec.GetStringValueByTag("sClientCode");
                                int? ClientActive = mmModeRec.GetIntValueByTag("nClientActive");
                                // nClientActive of 1 becomes true, any other number false, and a
                                // missing value null.
                                FXPAMM MmMode = new FXPAMM(
                                                  ClientCode,
                                                  mmModeRec.GetIntValueByTag("nParam").Value,
                                                  mmModeRec.GetBooleanValueByTag("nStatus"),
                                                  ClientActive.HasValue ? (ClientActive.Value == 1) : (bool?)null);
                                // The map is overwritten per client, never cleared here, so
                                // entries from earlier refreshes remain.
                                m_mmModeMap[ClientCode] = MmMode;
                                // Every record enters the map, but only active and enabled ones
                                // enter the list, e.g. an enabled but inactive client is map-only.
                                if (MmMode.GetBClientActive() && MmMode.GetBStatus()) {
                                    m_mmModeList.Add(MmMode);
                                }
                            }
                        }
                    }

                    // Ordinal case-insensitive order, so "abc" sorts before "ABD".
                    m_mmModeList.Sort((FXPAMM mmA, FXPAMM mmB) => String.Compare(mmA.sClientCode, mmB.sClientCode, StringComparison.OrdinalIgnoreCase));
                }
                catch (Exception x) {
                    m_isMmModeListErr = true;
                    Log(EventLogLevel.Error, "Error in refreshAEPAMMList", x);
                }
            }
        }
        public async Task<int> SetAEPAMMList(IList<FXPAMM> mmModeListNew, IList<FXPAMM> mmModeListUpdate) {
            int nRet = 0;
            if (UserInfo.bAgent) {
                try {
                    // The three strings stay parallel by position; clients A (status on, inactive)
                    // and B (off, active) give "A;B", "1;0" and "0;1".
                    string strUpd = String.Join(";", mmModeListUpdate.Select(mm => mm.sClientCode));
                    string strStatus = String.Join(";", mmModeListUpdate.Select(mm => (mm.GetBStatus() ? 1 : 0)));
                    string strActive = String.Join(";", mmModeListUpdate.Select(mm => (mm.GetBClientActive() ? 1 : 0)));
                    CommandBuilder cmdBuilder = new CommandBuilder("SET_MMMODE", 2);
                    cmdBuilder.Add(SessionID);
                    cmdBuilder.Add(strUpd);
                    cmdBuilder.Add(strStatus);
                    cmdBuilder.Add(strActive);
                    GMessage gmsg = await SendRequestReplyInternal(cmdBuilder);
                    NResultSet rss = ModelHelper.GetNResultSetResult(gmsg);
                    if (rss != null && rss.Next())
                        nRet = (int)rss.Rec().GetValueByIndex(0);

                    // A non-negative reply counts as success, as does a reply with no record since
                    // nRet stays 0; both caches are then rebuilt from mmModeListNew, not the
                    // update list.
                    if (nRet >= 0) {
                        m_mmModeList.Clear();
                        m_mmModeList.AddRange(mmModeListNew);
                        m_mmModeMap.Clear();
                        foreach (FXPAMM MmMode in mmModeListNew)
                            m_mmModeMap[MmMode.sClientCode] = MmMode;
                    }
                }
                catch (Exception x) {
                    Log(EventLogLevel.Error, "Error in SetAEPAMMList", x);
                    // Any exception reports -1, while non-agents get 0 without a call.
                    nRet = -1;
                }
            }
            return nRet;
        }
    }
}
