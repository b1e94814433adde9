// Stand-in for UnityEngine.Purchasing.Security.GooglePlayTangle, a class Unity IAP generates into a real project (the obfuscated Google Play public key): placeholder bytes.
using System.Text;

namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return Encoding.ASCII.GetBytes("stand-in google play public key");
        }
    }
}
