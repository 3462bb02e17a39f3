using System.Text;

namespace PayrollAdminBIZ.BIZ
{
static class Utils
    {
            
            /// <summary>
            /// Null and empty strings are returned unchanged; anything else loses leading and
            /// trailing white space.
            /// </summary>
            public static string SecureTrim(this string s)
            {
                if (string.IsNullOrEmpty(s))
                    return s;

                return s.Trim();
           }

            /// <summary>
            /// Two hex digits per byte, e.g. {0x0A, 0xFF} gives "0aff" or "0AFF"; null stays null.
            /// </summary>
            public static string ToHex(this byte[] bytes, bool upperCase)
            {
                if (bytes == null)
                    return null;

                StringBuilder result = new StringBuilder(bytes.Length * 2);

                for (int i = 0; i < bytes.Length; i++)
                    result.Append(bytes[i].ToString(upperCase ? "X2" : "x2"));

                return result.ToString();
            }

    }

}
