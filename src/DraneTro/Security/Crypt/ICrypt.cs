namespace DraneTro.Security.Crypt
{
    /// <summary>
    /// Turns text into bytes for storage and back.
    /// </summary>
    public interface ICrypt
    {
        byte[] Encrypt(string data);

        string Decrypt(byte[] data);
    }
}
