using System;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// Shows a cell value that holds a Type as the type's short name. The cell stays read-only
    /// because CanParse always refuses.
    /// </summary>
    class TypeFormat : Dapfor.Net.Formats.IFormat
    {
        /// <summary>
        /// Checks if can parse the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="dataField">The data field.</param>
        public bool CanParse(string text, Dapfor.Net.Data.IDataField dataField)
        {
            // Returning false keeps the grid from ever passing edited text to Parse.
            return false;
        }

        /// <summary>
        /// Formats the data field value, a type, as its name.
        /// </summary>
        /// <param name="dataField">The data field.</param>
        public string Format(Dapfor.Net.Data.IDataField dataField)
        {
            // The value must be a Type. Any other value throws InvalidCastException, and a null
            // field value throws NullReferenceException.
            return ((Type)dataField.Value).Name;
        }

        /// <summary>
        /// Parsing is not supported.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="dataField">The data field.</param>
        public void Parse(string text, Dapfor.Net.Data.IDataField dataField)
        {
            
        }
    }

    /// <summary>
    /// Refuses all parsing, so cells using this format cannot be edited.
    /// </summary>
    class ColorFormat : Dapfor.Net.Formats.IFormat
    {
        /// <summary>
        /// Checks if can parse the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="dataField">The data field.</param>
        public bool CanParse(string text, Dapfor.Net.Data.IDataField dataField)
        {
            return false;
        }        

        /// <summary>
        /// A colour cell shows no text: its colour is painted instead.
        /// </summary>
        /// <param name="dataField">The data field.</param>
        public string Format(Dapfor.Net.Data.IDataField dataField)
        {
            return string.Empty;
        }
        
        /// <summary>
        /// Parsing is not supported.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="dataField">The data field.</param>
        public void Parse(string text, Dapfor.Net.Data.IDataField dataField)
        {
            
        }
    }
}
