/*
 * Looks up an address string for a postal code by passing the call to the data layer's CommonDac,
 * creating a fresh instance for each call and disposing it before the result is returned.
 */
using EELib;

namespace EEMess
{
    /// <summary>
    /// よく使われるクラスを提供
    /// </summary>
    public class CommonDac : DacBase
    {
        public CommonDac(Enviroment env) : base(env) { }

        /// <summary>
        /// 郵便番号から住所読込み
        /// </summary>
        /// <param name="zip">郵便番号</param>
        /// <returns>住所文字列</returns>
        public string GetAddr(string zip)
        {
            EEdb.CommonDac com = new EEdb.CommonDac(_EnvCls);
            string addr = com.GetAddr(zip);
            com.Dispose();
            return addr;
        }
    }
}
