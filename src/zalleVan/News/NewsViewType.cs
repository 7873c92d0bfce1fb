/*
 * Holds a view setting of ID, language and hour count plus a FIFO flag, all set only by the
 * constructors. Equals matches on ID, language and hour count but ignores the flag.
 */
namespace zalleVan.News {
    using System;

    public class NewsViewType {
        public int nID { get; private set; }

        public string sLang { get; private set; }

        public int nHourBefore { get; private set; }

        public bool isFIFO { get; private set; }

        /// <summary>
        /// Defaults the FIFO flag to true.
        /// </summary>
        public NewsViewType(int nID, string sLang, int nHourBefore) : this(nID, sLang, nHourBefore, true) {
        }

        public NewsViewType(int nID, string sLang, int nHourBefore, bool bFIFO) {
            this.nID = nID;
            this.sLang = sLang;
            this.nHourBefore = nHourBefore;
            isFIFO = bFIFO;
        }

        /// <summary>
        /// Compares only the language, so views that differ in ID or hours still match.
        /// </summary>
        public virtual bool EqualsLang(NewsViewType newsViewType) {
            return newsViewType.sLang == sLang;
        }

        /// <summary>
        /// Compares only the ID.
        /// </summary>
        public virtual bool EqualsView(NewsViewType newsViewType) {
            return newsViewType.nID == nID;
        }

        public override bool Equals(Object o) {
            NewsViewType newsViewType = o as NewsViewType;
            if (newsViewType != null && newsViewType.sLang.Equals(sLang))
                if (newsViewType.nID == nID && newsViewType.nHourBefore == nHourBefore)
                    return true;
            return false;
        }

        public override int GetHashCode() {
            // Sums the three values that Equals compares, so equal objects always hash alike.
            return nID + sLang.GetHashCode() + nHourBefore;
        }
    }
}
