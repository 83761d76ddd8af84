/*
 * Holds the two algorithm names that AS2Encryption.Encrypt accepts.
 */
namespace EVROLIN.HG.Proceso
{
    public static class EncryptionAlgorithm
    {
        public static string DES3 = "3DES";
        public static string RC2 = "RC2";
    }
}
