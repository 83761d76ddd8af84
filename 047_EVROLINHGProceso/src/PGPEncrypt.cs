/*
 * Encrypts a file with the first encryption-capable public key in a key ring file and, in
 * EncryptAndSign, also signs it with the first signing-capable secret key, using BouncyCastle's
 * OpenPGP generators. EncryptFile compresses the whole file into memory and then writes it as one
 * encrypted packet of known length. EncryptAndSign streams the file instead, through encryption,
 * compression and literal-data streams nested in that order, hashing each 64 KiB chunk for the
 * signature as it goes. Both use CAST5 and Zip compression, with optional ASCII armor, and must
 * close the nested streams from the innermost outward.
 */
using System;
using System.IO;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Cifrado OpenPGP del archivo de un reporte (ReporteAPGPPrc) con la llave pública del destino, y firmado con la
    /// llave privada propia cuando se pide. El trabajo lo hace BouncyCastle.
    /// </summary>
    public static class PGPEncrypt
    {
        public static void EncryptFile(string inputFile, string outputFile, string publicKeyFile, bool armor, bool withIntegrityCheck)
        {
            // The key is read before the output file is created, so a ring without an encryption
            // key throws without leaving an empty output file.
            PgpPublicKey clavePublica = LeerClavePublica(publicKeyFile);
            byte[] comprimido;
            using (MemoryStream ms = new MemoryStream())
            {
                PgpCompressedDataGenerator genComprimido = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                // The whole input is compressed into this MemoryStream, so memory use grows with
                // the size of the file.
                PgpUtilities.WriteFileToLiteralData(genComprimido.Open(ms), PgpLiteralData.Binary, new FileInfo(inputFile));
                // Closing the generator finishes the compressed packet; without this, ms.ToArray
                // would return truncated data.
                genComprimido.Close();
                comprimido = ms.ToArray();
            }

            using (Stream salida = File.Create(outputFile))
            {
                // The armored wrapper is disposed on its own below so that its trailer is written
                // before salida closes.
                Stream destino = armor ? new ArmoredOutputStream(salida) : salida;
                PgpEncryptedDataGenerator genCifrado = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Cast5, withIntegrityCheck, new SecureRandom());
                genCifrado.AddMethod(clavePublica);
                // Passing the length gives a single packet of known size; disposing cifrado ends
                // the encrypted packet.
                using (Stream cifrado = genCifrado.Open(destino, comprimido.Length))
                    cifrado.Write(comprimido, 0, comprimido.Length);
                if (armor) destino.Dispose();
            }
        }

        public static void EncryptAndSign(string inputFile, string outputFile, string publicKeyFile, string privateKeyFile, string passPhrase, bool armor)
        {
            PgpPublicKey clavePublica = LeerClavePublica(publicKeyFile);
            PgpSecretKey claveSecreta = LeerClaveSecreta(privateKeyFile);
            // The secret key is unlocked before the output file is created, so a bad passphrase
            // fails before anything is written.
            PgpPrivateKey clavePrivada = claveSecreta.ExtractPrivateKey(passPhrase.ToCharArray());

            using (Stream salida = File.Create(outputFile))
            {
                Stream destino = armor ? new ArmoredOutputStream(salida) : salida;
                PgpEncryptedDataGenerator genCifrado = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Cast5, true, new SecureRandom());
                genCifrado.AddMethod(clavePublica);
                // A buffer instead of a length makes the generator write partial-length packets,
                // so the total size need not be known.
                Stream cifrado = genCifrado.Open(destino, new byte[1 << 16]);
                PgpCompressedDataGenerator genComprimido = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                Stream comprimido = genComprimido.Open(cifrado);

                // The signature uses the key's own algorithm with a SHA-1 hash.
                PgpSignatureGenerator genFirma = new PgpSignatureGenerator(claveSecreta.PublicKey.Algorithm, HashAlgorithmTag.Sha1);
                genFirma.InitSign(PgpSignature.BinaryDocument, clavePrivada);
                // The break keeps only the first user ID; a key with no user IDs gets no signer
                // subpacket.
                foreach (string usuario in claveSecreta.PublicKey.GetUserIds())
                {
                    PgpSignatureSubpacketGenerator subpaquetes = new PgpSignatureSubpacketGenerator();
                    subpaquetes.AddSignerUserId(false, usuario);
                    genFirma.SetHashedSubpackets(subpaquetes.Generate());
                    break;
                }
                // The one-pass header goes before the literal data so a reader can hash the
                // content while reading it.
                genFirma.GenerateOnePassVersion(false).Encode(comprimido);

                FileInfo archivo = new FileInfo(inputFile);
                PgpLiteralDataGenerator genLiteral = new PgpLiteralDataGenerator();
                Stream literal = genLiteral.Open(comprimido, PgpLiteralData.Binary, archivo.Name, archivo.Length, archivo.LastWriteTime);
                using (FileStream entrada = archivo.OpenRead())
                {
                    byte[] buffer = new byte[1 << 16];
                    int leidos;
                    // Each chunk is written and hashed in the same step, so the signature covers
                    // exactly the bytes stored.
                    while ((leidos = entrada.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        literal.Write(buffer, 0, leidos);
                        genFirma.Update(buffer, 0, leidos);
                    }
                }
                // Closing order matters: the literal data first, then the signature after it
                // inside the compressed stream, then compression, then encryption, then armor.
                genLiteral.Close();
                genFirma.Generate().Encode(comprimido);
                genComprimido.Close();
                genCifrado.Close();
                if (armor) destino.Dispose();
            }
        }

        /// <summary>
        /// GetDecoderStream accepts armored or binary key files; the first key flagged for
        /// encryption in ring order wins.
        /// </summary>
        private static PgpPublicKey LeerClavePublica(string ruta)
        {
            using (Stream entrada = PgpUtilities.GetDecoderStream(File.OpenRead(ruta)))
            {
                PgpPublicKeyRingBundle llaves = new PgpPublicKeyRingBundle(entrada);
                foreach (PgpPublicKeyRing anillo in llaves.GetKeyRings())
                    foreach (PgpPublicKey llave in anillo.GetPublicKeys())
                        if (llave.IsEncryptionKey) return llave;
            }
            // The exception is thrown only after the loops find no match; by then the using block
            // has closed the file.
            throw new ArgumentException("No se encontró una llave de cifrado en " + ruta);
        }

        private static PgpSecretKey LeerClaveSecreta(string ruta)
        {
            using (Stream entrada = PgpUtilities.GetDecoderStream(File.OpenRead(ruta)))
            {
                PgpSecretKeyRingBundle llaves = new PgpSecretKeyRingBundle(entrada);
                foreach (PgpSecretKeyRing anillo in llaves.GetKeyRings())
                    foreach (PgpSecretKey llave in anillo.GetSecretKeys())
                        if (llave.IsSigningKey) return llave;
            }
            // Reached when no secret key in any ring is a signing key.
            throw new ArgumentException("No se encontró una llave de firma en " + ruta);
        }
    }
}
