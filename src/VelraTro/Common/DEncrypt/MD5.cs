using System;
using System.Text;

namespace VelraTro.Common.DEncrypt
{
    public static class MD5
    {
        /// <summary>
        /// MD5 of the UTF-8 text as hex.
        /// </summary>
        public static string Encrypt(string text)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
