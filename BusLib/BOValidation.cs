using System;
using System.Globalization;

namespace BusLib
{
    /// <summary>
    /// Reads database and request values without throwing: null, DBNull and text that does not
    /// parse give "" or 0.
    /// </summary>
    public class BOValidation
    {
        public string ToString(object pObj)
        {
            if (pObj == null || pObj == DBNull.Value)
            {
                return "";
            }
            return Convert.ToString(pObj);
        }

        public int ToInt(object pObj)
        {
            int IntValue;
            return int.TryParse(ToString(pObj).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out IntValue) ? IntValue : 0;
        }

        public double Val(object pObj)
        {
            double DouValue;
            return double.TryParse(ToString(pObj).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out DouValue) ? DouValue : 0;
        }

        public double ToDouble(object pObj)
        {
            return Val(pObj);
        }
    }
}
