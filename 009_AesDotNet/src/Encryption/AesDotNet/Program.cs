/*
 * Encrypts the single file named on the command line with AES, keyed by a password from the
 * application settings, and writes the result beside it with an ".aes" extension. EncryptFile
 * writes a random 16-byte IV followed by the ciphertext, and DecryptFile reads that same layout
 * back, taking the IV first.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Aesify {
    class Program {
        /// <summary>
        /// Read once when the class initializes; a missing setting leaves it null, so the key
        /// conversion throws inside Main's try block.
        /// </summary>
        static string SuperCpuPassword = ConfigurationManager.AppSettings["SuperCpuPassword"];
        
        /// <summary>
        /// Create an AES encrypted version of a file
        /// </summary>
        internal static void EncryptFile(FileStream PlainTextFile, FileStream CipherTextFile, string password) {
            using (AesManaged aesManaged = new AesManaged()) {
                // Each password character becomes one key byte, so the password must be 16, 24 or
                // 32 ASCII characters; any other length makes the Key setter throw.
                aesManaged.Key = Encoding.ASCII.GetBytes(password);
                aesManaged.GenerateIV();  // Produces a random vector.
                CipherTextFile.Write(aesManaged.IV, 0, aesManaged.IV.Length); // Save the vector to the beginning
                                                                              //   of the encrypted file.

                using (CryptoStream cryptoStream = new CryptoStream(CipherTextFile, aesManaged.CreateEncryptor(),
                    CryptoStreamMode.Write)) {
                    // Disposing the CryptoStream writes the final padded block, so the ciphertext
                    // is only complete once this using block ends.
                    PlainTextFile.CopyTo(cryptoStream);
                }
            }
        }

        /// <summary>
        /// Decrypt an AES encrypted file
        /// </summary>
        internal static void DecryptFile(FileStream CipherTextFile, FileStream PlainTextFile, string password) {
            byte[] iv = new byte[16];
            // These are the 16 IV bytes EncryptFile wrote first, and reading them leaves the
            // stream at the start of the ciphertext.
            CipherTextFile.Read(iv, 0, 16);
            // Reinsert the vector saved at the beginning so the rest of the file will decrypt.
            using (AesManaged aesManaged = new AesManaged()) {
                aesManaged.Key = Encoding.ASCII.GetBytes(password);
                aesManaged.IV = iv;
                using (CryptoStream cryptoStream = new CryptoStream(CipherTextFile, aesManaged.CreateDecryptor(),
                    CryptoStreamMode.Read)) {
                    cryptoStream.CopyTo(PlainTextFile);
                }
            }
        }

        static void Main(string[] args) {
            if (args.Length != 1) {
                Console.WriteLine("Usage:  aesify <filename>");
                Console.WriteLine(@"-------------------------");
                Console.WriteLine(@"The specified file will be AES encrypted, and stored as a new");
                Console.WriteLine(@"file with the same base name and the extension "".AES""");
                Environment.Exit(-1);
            }

            // For example, "notes.txt" becomes "notes.aes", and FileMode.Create overwrites any
            // existing file with that name.
            string newName = Path.ChangeExtension(args[0], "aes");
            try {
                using (FileStream inputFile = new FileStream(args[0], FileMode.Open, FileAccess.Read)) {
                    using (FileStream outputFile = new FileStream(newName, FileMode.Create, FileAccess.Write)) {
                        EncryptFile(inputFile, outputFile, SuperCpuPassword);
                    }
                }
                Console.WriteLine("File {0} has been encrypted as {1}", args[0], newName);
            } catch (Exception ex) { // Generic error handling
                // A failure such as a missing input file or a bad key length only prints its
                // message, and the process still ends normally.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
