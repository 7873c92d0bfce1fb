/*
 * Refreshes the manager's cached price tables from a backend worker and swaps them in under one
 * writer lock. PollClose fetches three incremental maps (closing prices, open prices, close
 * exchange rates), each from its own last-update timestamp, and applies each one that arrived
 * without a "dtMaxUpdate" key. PollProgression fetches a single record of compressed columns,
 * decodes each column present and replaces the matching caches. Both methods finish all fetching
 * and decoding before taking the lock, so readers wait only while the references are reassigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using teldaRex.Rec;
using belriNo;
using jaldaNia;
namespace velveVan {
    public partial class ControlManager {
        
        /// <summary>
        /// poll for price updates (if necessary)
        /// </summary>
        internal async Task PollClose(object state) {
            // Stays null if the fetch throws, which skips the swap below and keeps both the old
            // cache and the old timestamp.
            Dictionary<String, Object> map = null;
            try {
                // The stored timestamp is read here outside the lock and passed as the starting
                // point of the poll.
                var pollClosingTask = MiscellaneousWorker.GetClosingPriceUpdateMap(this, BranchCode, m_dtLastClosingUpdate);
                map = await pollClosingTask;
            } catch (Exception ex) {
                // Each failure is logged and swallowed on its own, so one failed poll does not
                // stop the other two.
                Log(EventLogLevel.ERROR, "Error polling closing!", ex);
            }

            //poll for the open updates
            Dictionary<String, Object> openPriceMap = null;
            try {
                openPriceMap = await MiscellaneousWorker.GetOpenPriceUpdateMap(this, BranchCode, m_dtLastOpenUpdate);
            } catch (Exception ex) {
                Log(EventLogLevel.ERROR, "Error polling close exchange rate!", ex);
            }
            //poll for the close ex rates
            Dictionary<String, Object> closeExRateMap = null;
            try {
                closeExRateMap = await MiscellaneousWorker.GetCloseExRateUpdateMap(this, BranchCode, m_dtLastCloseExRateUpdate);
            } catch (Exception ex) {
                Log(EventLogLevel.ERROR, "Error polling close exchange rate!", ex);
            }
            // A timeout of -1 waits without limit. Readers are excluded while the caches and
            // timestamps change together.
            m_priceLock.AcquireWriterLock(-1);
            try {
                // A map that carries "dtMaxUpdate" is ignored entirely, and its cache and
                // timestamp are left unchanged.
                if (map != null && !map.ContainsKey("dtMaxUpdate")) {
                    DateTime? val = null;
                    if (map.ContainsKey("dtLastUpdate")) {
                        // The key is removed so the copy below does not hold it as if it were a
                        // price. If the key is absent, the timestamp becomes null.
                        val = (DateTime)map["dtLastUpdate"];
                        //we need to get rid of the dtLastUpdate key
                        map.Remove("dtLastUpdate");
                    }
                    //reset the timestamp
                    m_dtLastClosingUpdate = val;
                    //re-assign the price dictionary
                    m_priceDictionary = new Dictionary<string, object>(map);
                }
                //open prices
                if (openPriceMap != null && !openPriceMap.ContainsKey("dtMaxUpdate")) {
                    // The same rules apply to open prices, using their own timestamp.
                    DateTime? val = null;
                    if (openPriceMap.ContainsKey("dtLastUpdate")) {
                        val = (DateTime)openPriceMap["dtLastUpdate"];
                        //we need to get rid of the dtLastUpdate key
                        openPriceMap.Remove("dtLastUpdate");
                    }
                    //reset the timestamp
                    m_dtLastOpenUpdate = val;
                    //re-assign the price dictionary
                    m_openPriceDictionary = new Dictionary<string, object>(openPriceMap);
                }
                
                //close ex rates
                if (closeExRateMap != null && !closeExRateMap.ContainsKey("dtMaxUpdate")) {
                    // Each remaining value must be a CloseExRate. Otherwise the cast throws while
                    // the lock is held, after the closing and open caches were already replaced.
                    DateTime? val = null;
                    if (closeExRateMap.ContainsKey("dtLastUpdate")) {
                        val = (DateTime)closeExRateMap["dtLastUpdate"];
                        //we need to get rid of the dtLastUpdate key
                        closeExRateMap.Remove("dtLastUpdate");
                    }
                    //reset the timestamp
                    m_dtLastCloseExRateUpdate = val;
                    //re-assign the close ex rate dictionary
                    m_closeExRateDictionary = new Dictionary<String, CloseExRate>(closeExRateMap.ToDictionary(p => p.Key, p => (CloseExRate)p.Value));
                }
            } finally {
                // Runs even when a cast throws, so the lock is never left held.
                m_priceLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// poll for progression updates (if necessary)
        /// </summary>
        internal async Task PollProgression(Object state) {
            // There is no try here, so a failed refresh propagates to the caller and no cache
            // changes.
            NRecord rec = await MiscellaneousWorker.RefreshProductSetting(this, SessionID, this.UserInfo.bAgent, this.BranchCode);
            // BOMap column
            Dictionary<MatrixPLKey, MatrixPL> matrixPLMap = null;
            // Columns are taken by position. For example, a record with three fields updates only
            // the BOMap, price and open price caches, and the rebase and close-rate caches keep
            // their old values.
            if (rec.FieldCount > 0) {
                // The column must hold a Byte[]. Any other value makes the cast throw before the
                // lock is taken.
                matrixPLMap = ModelHelper.CompressByteToMatrixPLMap((Byte[])rec.GetValueByIndex(0));
            }
            // Price column
            Dictionary<String, Object> priceMap = null;
            if (rec.FieldCount > 1) {
                priceMap = ModelHelper.CompressByteToPriceHashMap((Byte[])rec.GetValueByIndex(1));
            }
            // open price column
            Dictionary<String, Object> openPriceMap = null;
            if (rec.FieldCount > 2) {
                openPriceMap = ModelHelper.CompressByteToPriceHashMap((Byte[])rec.GetValueByIndex(2));
            }

            Dictionary<MatrixRebaseKey, MatrixRebase> rebaseMap = null;
            if (rec.FieldCount > 3) {
                rebaseMap = ModelHelper.CompressByteToMatrixRebaseMap((Byte[])rec.GetValueByIndex(3));
            }

            Dictionary<String, Object> closeExRateMap = null;
            if (rec.FieldCount > 4) {
                closeExRateMap = ModelHelper.CompressByteToCloseExRateMap((Byte[])rec.GetValueByIndex(4));
            }

            this.m_priceLock.AcquireWriterLock(-1);
            try {
                if (matrixPLMap != null) {
                    // Copying keeps the cache separate from the decoded map.
                    m_matrixPLDictionary = new Dictionary<MatrixPLKey, MatrixPL>(matrixPLMap);
                }
                if (priceMap != null) {
                    // Unlike PollClose, this replaces the price table without touching
                    // m_dtLastClosingUpdate, so the next closing poll still starts from the older
                    // timestamp.
                    m_priceDictionary = new Dictionary<String, Object>(priceMap);
                }
                if (openPriceMap != null) {
                    m_openPriceDictionary = new Dictionary<String, Object>(openPriceMap);
                }
                if (rebaseMap != null) {
                    m_matrixRebaseMap = new Dictionary<MatrixRebaseKey, MatrixRebase>(rebaseMap);
                }
                if (closeExRateMap != null) {
                    // Each value must be a CloseExRate. Otherwise the cast throws inside the lock, and
                    // the caches already assigned above stay replaced.
                    m_closeExRateDictionary = new Dictionary<String, CloseExRate>(closeExRateMap.ToDictionary(p => p.Key, p => (CloseExRate)p.Value));
                }
            } finally { 
                // Released in finally so that a throwing cast above cannot leave writers locked
                // out.
                m_priceLock.ReleaseWriterLock();
            }
        }
    }
}
