/*
 * Returns the cached AE PAMM model list, calling the refresh first when the error flag is set and
 * returning null if the flag stays set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Runtime;

using belriNo;
using jaldaNia;


namespace velveVan
{
    public partial class ControlManager
    {
        /// <summary>
        /// Returns a list of all AE PAMM models
        /// </summary>
        public async System.Threading.Tasks.Task<IReadOnlyList<FXPAMM>> GetAEPAMMList()
        {
            if (m_isMmModeListErr)
                await RefreshAEPAMMList();

            // The flag is checked again after the refresh, so a failed reload gives null instead
            // of the cached list.
            return m_isMmModeListErr ? null : m_mmModeList;
        }
    }
}
