/*
 * Small static helpers: a pass-through trim and a byte-to-hex extension.
 */
using System.Text;

namespace PayrollAdminBIZ.BIZ
{
static class Utils
    {
            
            /// <summary>
            /// Same as Commons.Extensions.SecureTrim, which the extension calls use.
            /// </summary>
            public static string SecureTrim(string s) => Commons.Extensions.SecureTrim(s);

            /// <summary>
            /// A null array returns null. Each byte gives two hex digits, so {0x0A, 0xFF} yields
            /// 0aff, or 0AFF when upperCase is true.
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
