/*
 * Wraps CMS (PKCS #7) operations over byte arrays. Encode signs a message with a certificate
 * loaded from a PFX path and password. Encrypt seals bytes as enveloped data for one certificate
 * read from a file. Decrypt opens enveloped data and reports which algorithm was used. The methods
 * keep no state between calls, and AS2Prc.SendFile calls Encrypt with EncryptionAlgorithm.DES3.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace EVROLIN.HG.Proceso
{
    public class AS2Encryption
    {
        public byte[] Encode(byte[] arMessage,String signerCert,String signerPassword)
        {
            X509Certificate2 signCert = new X509Certificate2(signerCert, signerPassword);

            ContentInfo contentInfo = new ContentInfo(arMessage);

            // Passing true makes the signature detached: the encoded result holds the signature
            // and signer data but not arMessage, so a verifier needs the original bytes alongside
            // it.
            SignedCms signedCms = new SignedCms(contentInfo, true);

            CmsSigner signer = new CmsSigner(signCert);

            signedCms.ComputeSignature(signer);

            byte[] datosCifrados = signedCms.Encode();
            return datosCifrados;
        }

        public byte[] Encrypt(byte[] message, string recipientCert, string encryptionAlgorithm)
        {
                // String.Equals is ordinal and case-sensitive, so only the exact values "3DES" and
                // "RC2" pass. "3des" or null throw ArgumentException before any certificate is
                // read.
                if (!String.Equals(encryptionAlgorithm, EncryptionAlgorithm.DES3) &&
                    !String.Equals(encryptionAlgorithm, EncryptionAlgorithm.RC2))
                    throw new ArgumentException("encryptionAlgorithm argument must be 3DES or RC2 - value specified was:" + encryptionAlgorithm);


                var cert2 = new X509Certificate2(recipientCert);

                var contentInfo2 = new ContentInfo(message);
                var env = new EnvelopedCms(contentInfo2, new AlgorithmIdentifier(new Oid(encryptionAlgorithm)));
                var recipient = new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, cert2);

                env.Encrypt(recipient);
                byte[] output = env.Encode();

                return output;
        }

        public byte[] Decrypt (byte[] encodedEncryptedMessage, out string encryptionAlgorithmName) 
        {
            EnvelopedCms cms = new EnvelopedCms();
            cms.Decode (encodedEncryptedMessage);
            // Decrypt() with no arguments looks for a matching private key in the current user and
            // machine certificate stores, and throws CryptographicException if none is found.
            cms.Decrypt();
            encryptionAlgorithmName = cms.ContentEncryptionAlgorithm.Oid.FriendlyName;

            return cms.ContentInfo.Content;
        }
    }
}
