/*
 * Checks a licence key using only its own characters, with no lookup. CheckLicence turns the
 * characters at positions 1, 2, 4, 5, 7, 8, 10 and 11 into small integers by subtracting offsets.
 * It then requires the characters at positions 0, 3, 6 and 9 to equal check characters computed
 * from pairs of those integers.
 */
using System;
using System.Security.Cryptography;
namespace EELib
{
    public class  LicnecKey
    {
        public bool CheckLicence(string key)
        {
            // The key needs at least 12 characters; a shorter key makes Substring throw rather
            // than return false.
            char[] str = key.Substring(1, 1).ToCharArray();
            int d1 = str[0] - 33 - 73;
            str = key.Substring(2, 1).ToCharArray();
            int d2 = str[0] - 33 - 83;
            str = key.Substring(4, 1).ToCharArray();
            int d3 = str[0] - 33 - 4;
            str = key.Substring(5, 1).ToCharArray();
            int d4 = str[0] - 33 - 22;
            str = key.Substring(7, 1).ToCharArray();
            int d5 = str[0] - 33 - 69;
            str = key.Substring(8, 1).ToCharArray();
            int d6 = str[0] - 33 - 82;
            str = key.Substring(10, 1).ToCharArray();
            int d7 = str[0] - 33 - 69;
            str = key.Substring(11, 1).ToCharArray();
            int d8 = str[0] - 33 - 17;
            // Each data value must lie in 0 to 10, and any value outside that range rejects the
            // key before a check character is computed.
            if (d8 < 0 || d8 > 10) { return false; }
            if (d7 < 0 || d7 > 10) { return false; }
            if (d6 < 0 || d6 > 10) { return false; }
            if (d5 < 0 || d5 > 10) { return false; }
            if (d4 < 0 || d4 > 10) { return false; }
            if (d3 < 0 || d3 > 10) { return false; }
            if (d2 < 0 || d2 > 10) { return false; }
            if (d1 < 0 || d1 > 10) { return false; }
            //[0]
            string strchk;
            // A check character is a pair sum plus an offset, taken modulo 93 and shifted by 33,
            // so it always falls within character codes 33 to 125.
            Char c1 = Convert.ToChar((d7 + d8 + 79) % 93 + 33);
            strchk = c1.ToString();
            if (strchk != key.Substring(0, 1))
            {
                return false;
            }

            //[3]
            Char c2 = Convert.ToChar((d5 + d6 + 69) % 93 + 33);
            strchk = c2.ToString();
            if (strchk != key.Substring(3, 1))
            {
                return false;
            }

            //[6]
            Char c3 = Convert.ToChar((d3 + d4 + 121) % 93 + 33);
            strchk = c3.ToString();
            if (strchk != key.Substring(6, 1))
            {
                return false;
            }
            //[9]
            Char c4 = Convert.ToChar((d1 + d2 + 80) % 93 + 33);
            strchk = c4.ToString();
            if (strchk != key.Substring(9, 1))
            {
                return false;
            }
            // Only the first 12 characters are examined, so anything after them does not affect
            // the result.
            return true;
        }
    }
}
