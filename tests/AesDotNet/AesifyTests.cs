/*
 * Runs aesify.exe as a separate process on a temporary file and checks its console output, its
 * exit code and the encrypted file it writes beside the input. That file is then decrypted with
 * the platform's AES. The encryption test also copies the program and its config into the
 * temporary folder with a different key, which shows that the key is read from the config next to
 * the running program. The other two tests cover a wrong argument count and a missing input file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Tests.AesDotNet
{
    public class AesifyTests
    {
        /// <summary>
        /// The 32 ASCII characters give a 32-byte key through Encoding.ASCII, a length the Aes.Key
        /// setter accepts.
        /// </summary>
        const string Key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";

        [Fact]
        public void EncryptsFileThatDecryptsWithWrittenIvAndSourceKey()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string plainFile = Path.Combine(dir, "notes.txt");
            byte[] plain = Encoding.UTF8.GetBytes("laser notes, more than one AES block long: 0123456789");
            File.WriteAllBytes(plainFile, plain);

            // The path is quoted so that a temporary path containing spaces stays one argument.
            var (exitCode, output) = ProgramRunner.Run("aesify.exe", "\"" + plainFile + "\"");

            string cipherFile = Path.Combine(dir, "notes.aes");
            Assert.Equal(0, exitCode);
            Assert.Contains("has been encrypted as " + cipherFile, output);
            Assert.Equal(plain, Decrypt(cipherFile, Key));

            // the key that aesify.exe.config beside the program sets
            string otherKey = "another key of 32 ASCII letters!";
            File.Copy(ProgramRunner.PathOf("aesify.exe"), Path.Combine(dir, "aesify.exe"));
            File.WriteAllText(Path.Combine(dir, "aesify.exe.config"), File.ReadAllText(ProgramRunner.PathOf("aesify.exe.config")).Replace(Key, otherKey));
            Assert.Equal(0, ProgramRunner.Run(Path.Combine(dir, "aesify.exe"), "\"" + plainFile + "\"").ExitCode);
            Assert.Equal(plain, Decrypt(cipherFile, otherKey));
        }

        static byte[] Decrypt(string cipherFile, string key)
        {
            byte[] cipher = File.ReadAllBytes(cipherFile);
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.ASCII.GetBytes(key);
                // The file starts with the 16-byte IV and the ciphertext follows. Decryption uses
                // Aes.Create's default CBC mode and PKCS7 padding.
                aes.IV = cipher.Take(16).ToArray();
                return aes.CreateDecryptor().TransformFinalBlock(cipher, 16, cipher.Length - 16);
            }
        }

        [Fact]
        public void WrongArgumentCountPrintsUsageAndExitsMinusOne()
        {
            var (exitCode, output) = ProgramRunner.Run("aesify.exe", "one two");

            // Masking keeps only the low byte, so an exit code of -1 compares as 255 whether it is
            // reported as 0xFFFFFFFF or as 255.
            Assert.Equal(255, exitCode & 0xFF);
            Assert.Contains("Usage:  aesify <filename>", output);
        }

        [Fact]
        public void MissingInputFilePrintsTheExceptionMessage()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");

            var (exitCode, output) = ProgramRunner.Run("aesify.exe", "\"" + missing + "\"");

            // The failure is printed, not signalled, so the exit code stays 0.
            Assert.Equal(0, exitCode);
            Assert.Contains(Path.GetFileName(missing), output);
            Assert.DoesNotContain("has been encrypted", output);
        }
    }
}
