using System.Text;

namespace CommonVB
{
    /// <summary>
    /// 한글 2바이트 기준(EUC-KR) 문자열 길이, 자르기
    /// </summary>
    public static class clsCommonVB
    {
        private static readonly Encoding moEncoding = Encoding.GetEncoding("euc-kr");

        public static int LengthH(string rsValue)
        {
            return moEncoding.GetByteCount(rsValue ?? "");
        }

        /// <summary>
        /// riStart 바이트부터 riLength 바이트. 걸쳐 있는 한글은 넣지 않는다.
        /// </summary>
        public static string SubstringH(string rsValue, int riStart, int riLength)
        {
            StringBuilder sb = new StringBuilder();
            int liPos = 0;
            foreach (char c in rsValue ?? "")
            {
                int liLen = moEncoding.GetByteCount(c.ToString());
                if (liPos >= riStart && liPos + liLen <= riStart + riLength) sb.Append(c);
                liPos += liLen;
            }
            return sb.ToString();
        }
    }
}
