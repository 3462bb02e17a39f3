using System.Text;

namespace Commons
{
    /// <summary>
    /// String helpers called by class name.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Same as the extension <see cref="Extensions.SecureTrim"/>.
        /// </summary>
        public static string SecureTrim(string s) => s.SecureTrim();

        /// <summary>
        /// The first length characters; the whole string when it is shorter, null stays null.
        /// </summary>
        public static string Left(string s, int length) => s == null || s.Length <= length ? s : s.Substring(0, length);

        /// <summary>
        /// The last length characters; the whole string when it is shorter, null stays null.
        /// </summary>
        public static string Right(string s, int length) => s == null || s.Length <= length ? s : s.Substring(s.Length - length);

        /// <summary>
        /// UTF-8 text of the bytes.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// UTF-8 bytes of the text (also as an extension of string).
        /// </summary>
        public static byte[] StringToByteArray(this string s) => Encoding.UTF8.GetBytes(s);
    }
}
