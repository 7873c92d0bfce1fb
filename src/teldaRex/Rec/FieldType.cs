/*
 * Numeric codes for field types, where each nullable variant directly follows its base type and is
 * one higher, as with BOOLEAN 1 and BOOLEAN_NULL 2.
 */
namespace teldaRex.Rec
{
    public enum FieldType
    {
        BOOLEAN = 1,
        BOOLEAN_NULL,

        BYTE,
        BYTE_NULL,

        SHORT,
        SHORT_NULL,

        INT,
        INT_NULL,

        LONG,
        LONG_NULL,

        SQL_TIMESTAMP,
        SQL_TIMESTAMP_NULL,

        SQL_DATE_ONLY,
        SQL_DATE_ONLY_NULL,

        SQL_TIME_ONLY,
        SQL_TIME_ONLY_NULL,

        FLOAT,
        FLOAT_NULL,

        DOUBLE,
        DOUBLE_NULL,

        /// <summary>
        /// Strings, decimals and byte arrays restart at 30, 40 and 50, leaving gaps after
        /// DOUBLE_NULL (20). Among these, only STRING has a null variant.
        /// </summary>
        TINY_STRING = 30,
        SHORT_STRING,
        STRING,
        STRING_NULL,

        TINY_DECIMAL = 40,
        SHORT_DECIMAL,
        DECIMAL,

        TINY_BYTE_ARRAY = 50,
        SHORT_BYTE_ARRAY,
        BYTE_ARRAY
    }
}
