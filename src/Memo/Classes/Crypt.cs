/*
 * Encrypts and decrypts bytes or text with Rijndael, deriving a 16-byte key from the password
 * through PasswordDeriveBytes. Both directions build the key and the 16-byte IV the same way, so
 * data decrypts only with the password that encrypted it. Text is UTF-8 encoded and carried as
 * Base64. Both decrypt overloads share one helper that returns a readable CryptoStream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Memo.Classes
{
    class Crypt
    {

        /// <summary>
        /// Шифрование данных
        /// </summary>
        public static byte[] Encrypt(byte[] data, string password) // Шифруем
        {
            SymmetricAlgorithm algorithm = Rijndael.Create();
            ICryptoTransform transform = algorithm.CreateEncryptor(new PasswordDeriveBytes(password, null).GetBytes(16), new byte[16]);

            MemoryStream stream = new MemoryStream();
            CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            // FlushFinalBlock writes the padded last block; without it, stream.ToArray() would
            // lack the final block.
            cs.FlushFinalBlock();

            return stream.ToArray();
        }

        public static string Encrypt(string data, string password)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(data), password));
        }



        /// <summary>
        /// Расшифровка.
        /// </summary>
        public static byte[] Decrypt(byte[] data, string password)// Дешифруем
        {
            BinaryReader sr = new BinaryReader(InternalDecrypt(data, password));
            // The plain data is never longer than the encrypted data, and ReadBytes stops at the end.
            return sr.ReadBytes(data.Length);
        }

        public static string Decrypt(string data, string password)
        {
            CryptoStream cs = InternalDecrypt(Convert.FromBase64String(data), password);
            StreamReader sr = new StreamReader(cs);
            // StreamReader reads UTF-8 by default, which matches the encoding used by the string
            // Encrypt.
            return sr.ReadToEnd();
        }

        private static CryptoStream InternalDecrypt(byte[] data, string password)
        {
            SymmetricAlgorithm algorithm = Rijndael.Create();
            ICryptoTransform transform = algorithm.CreateDecryptor(new PasswordDeriveBytes(password, null).GetBytes(16), new byte[16]);

            MemoryStream stream = new MemoryStream(data);
            return new CryptoStream(stream, transform, CryptoStreamMode.Read);
        }
    }


}
