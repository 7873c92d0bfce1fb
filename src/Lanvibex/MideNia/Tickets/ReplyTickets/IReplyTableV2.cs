using System;
using System.Collections.Generic;
using Lanvibex.OblaNor.TelerikGrid;

namespace Lanvibex.MideNia.Tickets.ReplyTickets
{
    /// <summary>
    /// Presentation of a table.
    /// </summary>
    public interface IReplyTableV2
    {
        /// <summary>
        /// Gets the titles of the table.
        /// </summary>
        String[] Titles { get; }

        /// <summary>
        /// Gets the values of the table.
        /// </summary>
        List<Object[]> Values { get; }

        /// <summary>
        /// Gets the appearances of the columns.
        /// </summary>
        GridColumnAppearance[] Appearances { get; }
    }
}
