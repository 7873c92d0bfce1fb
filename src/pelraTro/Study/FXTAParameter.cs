/*
 * Holds one named study setting whose value is an interval (int), a color or a factor (float),
 * kept as a boxed object next to a type tag. The object converts to and from a text form
 * "name,typeNumber,value": GetStringRepresentation writes it, and ParseFromStringRepresentation
 * reads it back into a new instance. The typed getters and setters wrap the generic GetValue and
 * SetValue, which read and write the one shared value field.
 */
#region

using System;
using System.Drawing;
using pelraTro.Util;

#endregion

namespace pelraTro.Study
{
    public class FXTAParameter
    {
        #region Declaration

        private string m_name;
        private ValueType m_valueType;
        private object m_value;

        /// <summary>
        /// The numeric values are what the text form stores in its second field, so changing them
        /// breaks parsing of stored strings.
        /// </summary>
        public enum ValueType
        {
            INTERVAL = 0,
            COLOR = 1,
            FACTOR = 2
        }

        #endregion

        #region Class Constructor

        public FXTAParameter(string name, ValueType valueType, object value)
        {
            m_name = name;
            m_valueType = valueType;
            m_value = value;
        }

        #endregion

        #region Base Method

        public string GetName()
        {
            return m_name;
        }

        public ValueType GetValueType()
        {
            return m_valueType;
        }

        /// <summary>
        /// This is an unboxing cast, so T must match the stored type exactly: a stored int read as
        /// float throws InvalidCastException.
        /// </summary>
        public T GetValue<T>()
        {
            return (T) m_value;
        }

        public void SetValue<T>(T value)
        {
            m_value = value;
        }

        public int GetInterval()
        {
            return GetValue<int>();
        }

        public void SetInterval(int value)
        {
            SetValue(value);
        }

        public Color GetColor()
        {
            return GetValue<Color>();
        }

        public void SetColor<Color>(Color value)
        {
            SetValue(value);
        }

        public float GetFactor()
        {
            return GetValue<float>();
        }

        public void SetFactor(float value)
        {
            SetValue(value);
        }

        #endregion

        public static FXTAParameter ParseFromStringRepresentation(string str)
        {
            if (str == null)
            {
                return null;
            }
            // The limit of 3 pieces keeps any commas after the second one inside the value field.
            var data = str.Split(new char[] {','}, 3);
            ValueType valueType;
            var i = 0;
            // The type field uses int.Parse, so a non-numeric type throws, while a number outside
            // the enum falls through the switch to return null.
            valueType = (ValueType) int.Parse(data[1]);
            switch (valueType)
            {
                case ValueType.INTERVAL:
                    // An interval that fails to parse as int yields null.
                    if (!int.TryParse(data[2], out i))
                    {
                        return null;
                    }
                    return new FXTAParameter(data[0], valueType, i);

                case ValueType.COLOR:
                    return new FXTAParameter(data[0], valueType, Helper.GetColorFromHexString(data[2]));

                case ValueType.FACTOR:
                    float num = 0;
                    // A factor that fails float.TryParse breaks out to the final null return.
                    if (float.TryParse(data[2], out num))
                    {
                        return new FXTAParameter(data[0], valueType, num);
                    }
                    break;
            }

            return null;
        }

        public string GetStringRepresentation()
        {
            // The five parts concatenate as name, comma, type number, comma, value; for example
            // name "Period", INTERVAL, 14 gives "Period,0,14", which ParseFromStringRepresentation
            // reads back.
            var array = new object[5];
            array[0] = m_name;
            array[1] = ',';
            string str = "";
            array[2] = (int) m_valueType;
            array[3] = ',';
            switch (m_valueType)
            {
                case ValueType.INTERVAL:
                    str = m_value.ToString();
                    break;

                case ValueType.COLOR:
                    str = Helper.GetHexStringFromColor((Color) m_value);
                    break;

                case ValueType.FACTOR:
                    str = m_value.ToString();
                    break;
            }

            array[4] = str;
            return string.Concat(array);
        }

        public FXTAParameter Clone()
        {
            // The three fields are copied as they are, so the clone holds the same value object
            // reference.
            var parameter = new FXTAParameter(m_name, m_valueType, m_value);
            return parameter;
        }

        public override string ToString()
        {
            return GetStringRepresentation();
        }
    }
}
