/*
 * Wraps two PGP libraries behind static helpers. The first group hands whole files to DidiSoft's
 * PGPLib for signing, encrypting, verifying and decrypting, and creates a new PGPLib for each
 * call. The second group encrypts with BouncyCastle. It picks an encryption key from the public
 * key file, compresses the input in memory as a binary literal packet, then encrypts that buffer
 * with CAST5 into the output file.
 */
using System;
using System.IO;
using System.Linq;
using DidiSoft.Pgp;
using VELLENOCommon;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;

namespace DepositManager
{
    public static class PGPEncryption
    {
        #region PGPLib PGP Encryption/Decryption

        /// <summary>
        /// Takes the output path first but passes it last to PGPLib. The trailing flags ask for
        /// ASCII-armored output without an integrity check.
        /// </summary>
        public static void EncryptAndSignFile(string outputFile, string inputFile, string publicKeyFile, string privateKeyFile, string password)
        {
            PGPLib pgp = new PGPLib();
            pgp.SignAndEncryptFile(inputFile, privateKeyFile, password, publicKeyFile, outputFile, true, false);
        }

        public static void EncryptFile(string outputFile, string inputFile, string publicKeyFile)
        {
            PGPLib pgp = new PGPLib();
            pgp.EncryptFile(inputFile, publicKeyFile, outputFile);
        }

        /// <summary>
        /// ChaseDeposit calls this with the default asciiArmor of true, so the copy written at
        /// signedFileName is armored.
        /// </summary>
        public static void SignFile(string fileName, string privateKeyFileName, string privateKeyPassword, string signedFileName, bool asciiArmor = true)
        {
            PGPLib pgp = new PGPLib();
            pgp.SignFile(fileName, privateKeyFileName, privateKeyPassword, signedFileName, asciiArmor);
        }

        public static bool VerifyFile(string dataFileName, string publicKeyFileName, string outputFileName)
        {
            PGPLib pgp = new PGPLib();
            return pgp.VerifyFile(dataFileName, publicKeyFileName, outputFileName);
        }

        /// <summary>
        /// Returns PGPLib's verification result; the decrypted data is written to outputFile.
        /// </summary>
        public static bool VerifyAndDecryptFile(string outputFile, string inputFile, string publicKeyFile, string privateKeyFile, string password)
        {
            PGPLib pgp = new PGPLib();
            return pgp.DecryptAndVerifyFile(inputFile, privateKeyFile, password, publicKeyFile, outputFile);
        }

        #endregion

        #region BouncyCastle PGP Encryption

        public static void EncryptFile(FileInfo output, FileInfo inputFile, FileInfo publicKeyFile)
        {            
            PgpPublicKey publicKey;
            using (Stream keyIn = publicKeyFile.OpenRead())
            {
                publicKey = ReadPublicKey(keyIn);
            }
            // The whole compressed file is held in memory, so its exact length can be passed to
            // Open below.
            byte[] bytes = CompressFile(inputFile, CompressionAlgorithmTag.Zip);
            PgpEncryptedDataGenerator encryptedDataGenerator = new PgpEncryptedDataGenerator(
                SymmetricKeyAlgorithmTag.Cast5, false, new Org.BouncyCastle.Security.SecureRandom());
            encryptedDataGenerator.AddMethod(publicKey);
            using (FileStream outputStream = output.Open(FileMode.Create))
            {
                using (Stream @out = encryptedDataGenerator.Open((Stream)outputStream, (long)bytes.Length))
                {
                    @out.Write(bytes, 0, bytes.Length);
                }
            }
        }
        
        private static byte[] CompressFile(FileInfo file, CompressionAlgorithmTag algorithm)
        {
            MemoryStream bOut = new MemoryStream();
            PgpCompressedDataGenerator comData = new PgpCompressedDataGenerator(algorithm);
            // Writes the literal data in binary mode ('b'). Close must run before ToArray so the
            // compressed data is flushed into the buffer.
            PgpUtilities.WriteFileToLiteralData(comData.Open((Stream)bOut), 'b', file);
            comData.Close();
            return bOut.ToArray();
        }
        
        private static PgpPublicKey ReadPublicKey(Stream input)
        {
            // GetDecoderStream accepts an armored or a binary key file. The first
            // encryption-capable key in ring order is used, and ArgumentException is thrown if
            // there is none.
            PgpPublicKeyRingBundle pgpPub
                = new PgpPublicKeyRingBundle(PgpUtilities.GetDecoderStream(input));
            foreach (PgpPublicKeyRing keyRing in pgpPub.GetKeyRings())
            {
                foreach (PgpPublicKey publicKey in keyRing.GetPublicKeys())
                {
                    if (publicKey.IsEncryptionKey)
                        return publicKey;
                }
            }
            throw new ArgumentException("Can't find encryption key in key ring.");
        }
        #endregion
    }
}
