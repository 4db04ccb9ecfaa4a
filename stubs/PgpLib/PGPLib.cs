// Stand-in for DidiSoft.Pgp.PGPLib (commercial OpenPGP library) as 012_DepositManager's PGPEncryption and ChaseDeposit call it.
// Only the called members: sign, encrypt, sign+encrypt, verify and decrypt+verify of files with key files, over BouncyCastle.
// A wrong secret-key password raises DidiSoft.Pgp.Exceptions.WrongPasswordException.
using System;
using System.IO;
using DidiSoft.Pgp.Exceptions;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace DidiSoft.Pgp
{
    public class PGPLib
    {
        public void SignFile(string dataFile, string privateKeyFile, string privateKeyPassword, string outputFile, bool asciiArmor)
        {
            PgpSecretKey secretKey = ReadSecretKey(privateKeyFile, 0);
            PgpPrivateKey privateKey = ExtractPrivateKey(secretKey, privateKeyPassword);
            WriteOutput(outputFile, asciiArmor, output => WriteSigned(output, dataFile, secretKey, privateKey));
        }

        public void EncryptFile(string dataFile, string publicKeyFile, string outputFile)
        {
            PgpEncryptedDataGenerator generator = NewEncryptor(publicKeyFile, true);
            WriteOutput(outputFile, false, output =>
            {
                using (Stream encrypted = generator.Open(output, new byte[1 << 16]))
                {
                    PgpCompressedDataGenerator compressor = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                    using (Stream compressed = compressor.Open(encrypted))
                    {
                        PgpUtilities.WriteFileToLiteralData(compressed, PgpLiteralData.Binary, new FileInfo(dataFile));
                    }
                }
            });
        }

        public void SignAndEncryptFile(string dataFile, string privateKeyFile, string privateKeyPassword, string publicKeyFile, string outputFile, bool asciiArmor, bool withIntegrityCheck)
        {
            PgpSecretKey secretKey = ReadSecretKey(privateKeyFile, 0);
            PgpPrivateKey privateKey = ExtractPrivateKey(secretKey, privateKeyPassword);
            PgpEncryptedDataGenerator generator = NewEncryptor(publicKeyFile, withIntegrityCheck);
            WriteOutput(outputFile, asciiArmor, output =>
            {
                using (Stream encrypted = generator.Open(output, new byte[1 << 16]))
                {
                    WriteSigned(encrypted, dataFile, secretKey, privateKey);
                }
            });
        }

        public bool VerifyFile(string dataFile, string publicKeyFile, string outputFile)
        {
            using (Stream input = PgpUtilities.GetDecoderStream(File.OpenRead(dataFile)))
            {
                return ReadSigned(new PgpObjectFactory(input), publicKeyFile, outputFile);
            }
        }

        public bool DecryptAndVerifyFile(string dataFile, string privateKeyFile, string privateKeyPassword, string publicKeyFile, string outputFile)
        {
            using (Stream input = PgpUtilities.GetDecoderStream(File.OpenRead(dataFile)))
            {
                PgpObjectFactory factory = new PgpObjectFactory(input);
                PgpObject first = factory.NextPgpObject();
                PgpEncryptedDataList list = first as PgpEncryptedDataList ?? (PgpEncryptedDataList)factory.NextPgpObject();
                foreach (PgpPublicKeyEncryptedData data in list.GetEncryptedDataObjects())
                {
                    PgpSecretKey secretKey = ReadSecretKey(privateKeyFile, data.KeyId);
                    if (secretKey == null)
                        continue;
                    using (Stream clear = data.GetDataStream(ExtractPrivateKey(secretKey, privateKeyPassword)))
                    {
                        bool verified = ReadSigned(new PgpObjectFactory(clear), publicKeyFile, outputFile);
                        return verified && (!data.IsIntegrityProtected() || data.Verify());
                    }
                }
                throw new PgpException("No secret key in " + privateKeyFile + " matches the encrypted data.");
            }
        }

        private static void WriteOutput(string outputFile, bool asciiArmor, Action<Stream> write)
        {
            using (Stream file = File.Create(outputFile))
            {
                if (!asciiArmor)
                {
                    write(file);
                    return;
                }
                using (ArmoredOutputStream armored = new ArmoredOutputStream(file))
                {
                    write(armored);
                }
            }
        }

        private static PgpEncryptedDataGenerator NewEncryptor(string publicKeyFile, bool withIntegrityCheck)
        {
            PgpEncryptedDataGenerator generator = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, withIntegrityCheck, new SecureRandom());
            generator.AddMethod(ReadPublicKey(publicKeyFile, 0, true));
            return generator;
        }

        /// <summary>Writes compressed(one-pass signature, literal data, signature) to the stream.</summary>
        private static void WriteSigned(Stream output, string dataFile, PgpSecretKey secretKey, PgpPrivateKey privateKey)
        {
            PgpSignatureGenerator signer = new PgpSignatureGenerator(secretKey.PublicKey.Algorithm, HashAlgorithmTag.Sha256);
            signer.InitSign(PgpSignature.BinaryDocument, privateKey);
            PgpCompressedDataGenerator compressor = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
            using (Stream compressed = compressor.Open(output))
            {
                signer.GenerateOnePassVersion(false).Encode(compressed);
                FileInfo file = new FileInfo(dataFile);
                PgpLiteralDataGenerator literal = new PgpLiteralDataGenerator();
                using (Stream literalOut = literal.Open(compressed, PgpLiteralData.Binary, file.Name, file.Length, file.LastWriteTime))
                using (Stream data = file.OpenRead())
                {
                    byte[] buffer = new byte[1 << 16];
                    int read;
                    while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        literalOut.Write(buffer, 0, read);
                        signer.Update(buffer, 0, read);
                    }
                }
                signer.Generate().Encode(compressed);
            }
        }

        /// <summary>Writes the literal data of a one-pass signed message to outputFile and checks its signature.</summary>
        private static bool ReadSigned(PgpObjectFactory factory, string publicKeyFile, string outputFile)
        {
            PgpObject obj = factory.NextPgpObject();
            if (obj is PgpCompressedData)
            {
                factory = new PgpObjectFactory(((PgpCompressedData)obj).GetDataStream());
                obj = factory.NextPgpObject();
            }
            PgpOnePassSignature onePass = null;
            if (obj is PgpOnePassSignatureList)
            {
                onePass = ((PgpOnePassSignatureList)obj)[0];
                PgpPublicKey key = ReadPublicKey(publicKeyFile, onePass.KeyId, false);
                if (key == null)
                    onePass = null;
                else
                    onePass.InitVerify(key);
                obj = factory.NextPgpObject();
            }
            PgpLiteralData literal = (PgpLiteralData)obj;
            using (Stream data = literal.GetInputStream())
            using (Stream output = File.Create(outputFile))
            {
                byte[] buffer = new byte[1 << 16];
                int read;
                while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    if (onePass != null)
                        onePass.Update(buffer, 0, read);
                }
            }
            if (onePass == null)
                return false;
            PgpSignatureList signatures = factory.NextPgpObject() as PgpSignatureList;
            return signatures != null && onePass.Verify(signatures[0]);
        }

        /// <summary>The key with keyId, or with keyId 0 the first encryption key (forEncryption) or any key.</summary>
        private static PgpPublicKey ReadPublicKey(string publicKeyFile, long keyId, bool forEncryption)
        {
            using (Stream input = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyFile)))
            {
                PgpPublicKeyRingBundle bundle = new PgpPublicKeyRingBundle(input);
                foreach (PgpPublicKeyRing ring in bundle.GetKeyRings())
                    foreach (PgpPublicKey key in ring.GetPublicKeys())
                        if (keyId == 0 ? (!forEncryption || key.IsEncryptionKey) : key.KeyId == keyId)
                            return key;
            }
            if (forEncryption)
                throw new ArgumentException("No encryption key in " + publicKeyFile);
            return null;
        }

        /// <summary>The secret key with keyId, or with keyId 0 the first signing key.</summary>
        private static PgpSecretKey ReadSecretKey(string privateKeyFile, long keyId)
        {
            using (Stream input = PgpUtilities.GetDecoderStream(File.OpenRead(privateKeyFile)))
            {
                PgpSecretKeyRingBundle bundle = new PgpSecretKeyRingBundle(input);
                foreach (PgpSecretKeyRing ring in bundle.GetKeyRings())
                    foreach (PgpSecretKey key in ring.GetSecretKeys())
                        if (keyId == 0 ? key.IsSigningKey : key.KeyId == keyId)
                            return key;
            }
            if (keyId == 0)
                throw new ArgumentException("No signing key in " + privateKeyFile);
            return null;
        }

        private static PgpPrivateKey ExtractPrivateKey(PgpSecretKey secretKey, string password)
        {
            try
            {
                return secretKey.ExtractPrivateKey((password ?? "").ToCharArray());
            }
            catch (PgpException ex)
            {
                throw new WrongPasswordException("The password of the secret key is wrong.", ex);
            }
        }
    }
}
