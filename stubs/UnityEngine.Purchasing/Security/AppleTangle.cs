// Stand-in for UnityEngine.Purchasing.Security.AppleTangle, a class Unity IAP generates into a real project (the obfuscated Apple root certificate): placeholder bytes.
using System.Text;

namespace UnityEngine.Purchasing.Security
{
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return Encoding.ASCII.GetBytes("stand-in apple root certificate");
        }
    }
}
