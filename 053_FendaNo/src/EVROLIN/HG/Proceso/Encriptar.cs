/*
 * Encrypts text into a Base64 string with '+' and '/' swapped for '-' and '_', and decrypts such
 * strings back. It uses Rijndael in CBC mode with a key derived from a fixed password and salt.
 * Each public method forwards to a private overload with identical fixed settings, so a string
 * from Encripta decrypts only through Desencripta. Both methods return "0" when any step throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace EVROLIN.HG.Proceso
{
    public class Encriptar
    {
        public static string Encripta(string textoQueEncriptaremos)
        {
            // The 128-bit key size gives a 16-byte key. The init-vector string must encode to 16
            // ASCII bytes, the default Rijndael block size, or CreateEncryptor throws and "0" is
            // returned.
            return Encripta(textoQueEncriptaremos, "PASSWORD_PLACEHOLDER", "SALT_PLACEHOLDER", "MD5", 1, "IV_PLACEHOLDER16", 128);
        }

        private static string Encripta(string textoQueEncriptaremos, string passBase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            try
            {
                byte[] InitVector = System.Text.Encoding.ASCII.GetBytes(initVector);
                byte[] SaltValue = System.Text.Encoding.ASCII.GetBytes(saltValue);
                byte[] textoQueEncriptaremosBytes = System.Text.Encoding.UTF8.GetBytes(textoQueEncriptaremos);
                PasswordDeriveBytes pass = new PasswordDeriveBytes(passBase, SaltValue, hashAlgorithm, passwordIterations);
                byte[] KeyBytes = pass.GetBytes(keySize / 8);
                RijndaelManaged simmetric = new RijndaelManaged();
                simmetric.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = simmetric.CreateEncryptor(KeyBytes, InitVector);
                MemoryStream memoryStream = new
                MemoryStream();

                CryptoStream cryptoStream = new
                CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(textoQueEncriptaremosBytes, 0,
                textoQueEncriptaremosBytes.Length);
                // FlushFinalBlock writes the padded last block, so reading the MemoryStream before
                // it would lose that block. Under the default PKCS7 padding, a 5-byte UTF-8 input
                // becomes one 16-byte block, which Base64 turns into 24 characters ending in "==".
                cryptoStream.FlushFinalBlock();
                byte[] encryptedBytes = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                string textoQueEncriptaremosE = Convert.ToBase64String(encryptedBytes);
                // Only '+' and '/' are replaced; trailing '=' padding stays in the result.
                textoQueEncriptaremosE = textoQueEncriptaremosE.Replace('+', '-').Replace('/', '_');
                return textoQueEncriptaremosE;
            }
            catch (Exception)
            {
                ApplicationException exc = new ApplicationException("Error de al encriptar");
            }
            // Reached only after a caught exception. A successful result is at least 24
            // characters, because even empty input pads to one 16-byte block.
            return "0";
        }
        public static string Desencripta(string textoEncriptado)
        {
            return Desencripta(textoEncriptado, "PASSWORD_PLACEHOLDER", "SALT_PLACEHOLDER", "MD5", 1, "IV_PLACEHOLDER16", 128);
        }
        private static string Desencripta(string textoEncriptado, string passBase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            try
            {
                byte[] InitVector = System.Text.Encoding.ASCII.GetBytes(initVector);
                byte[] SaltValue = System.Text.Encoding.ASCII.GetBytes(saltValue);
                // Reverses the character swap from Encripta before Base64 decoding; any other
                // non-Base64 character throws here and leads to "0".
                textoEncriptado = textoEncriptado.Replace('-', '+').Replace('_', '/');
                byte[] cipherTextBytes =
                Convert.FromBase64String(textoEncriptado);
                PasswordDeriveBytes pass = new PasswordDeriveBytes(passBase, SaltValue, hashAlgorithm, passwordIterations);
                byte[] KeyBytes = pass.GetBytes(keySize / 8);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(KeyBytes, InitVector);
                MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
                CryptoStream cryptoStream = new
                CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // Removing padding only shortens the data, so the plaintext fits in a buffer of
                // ciphertext length.
                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                int decryptedByteCount = 0;
                int leidos;
                // Read may return fewer bytes than requested, so the loop continues until it
                // returns 0. The running count limits the UTF-8 decode below.
                while ((leidos = cryptoStream.Read(plainTextBytes, decryptedByteCount,
                plainTextBytes.Length - decryptedByteCount)) > 0)
                    decryptedByteCount += leidos;
                memoryStream.Close();
                cryptoStream.Close();
                string textoEncriptadoRecuperado = System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                
                return textoEncriptadoRecuperado;
            }
            catch (Exception)
            {
                ApplicationException exc = new ApplicationException("Error de al Desencriptar");
            }
            // Returned whenever decoding or decryption throws; a decrypted plaintext of "0" looks
            // the same.
            return "0";
        }
    }



}
