using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
namespace RenveRex.Utility.Cryptography
{
    /// <summary>
    /// Encrypt and Decrypt must share every constant below. Changing any of them makes earlier
    /// output undecryptable.
    /// </summary>
    public class FileCrypt
    {
        //This constants are used to facilitate the platform port.
        //To make this cryptography is consider your code.
        //and make use of the difult value in your encrypt/decrypt task.
        private const string passPhrase = "PASS_PHRASE_PLACEHOLDER"; // can be any string
        private const string saltValue = "SALT_VALUE_PLACEHOLDER"; // can be any string
        /// <summary>
        /// Key-derivation hash. It must match between Encrypt and Decrypt, as must the iteration
        /// count.
        /// </summary>
        private const string hashAlgorithm = "SHA1"; // can be "MD5"
        private const int passwordIterations = 2; // can be any number
        /// <summary>
        /// Must be exactly 16 ASCII characters to match Rijndael's default 128-bit block. Any other
        /// length makes CreateEncryptor throw.
        /// </summary>
        private const string initVector = "IV_PLACEHOLDER16"; // must be 16 bytes

        /// <summary>
        /// keySize / 8 asks the derivation for 32 bytes, giving a 256-bit key.
        /// </summary>
        private const int keySize = 256; // can be 192 or 128


        /// <summary>
        /// This method is responsibe to encrypt a authomatic file.
        /// Please, do not change the constant for this methodto
        /// correctly decrypt a file.
        /// IMPORTANT:
        /// IF YOU DO ALTERATION IN THIS METHOD NO PROFILE GENERATED FILE WILL
        /// BE EXECUTED BY THE FRAMEWORK SO PLEASE CONSIDER TO MANAGE YOURSELF IN YOUR
        /// OWN METHOD.
        /// </summary>
        /// <param name="text">string to encrypt</param>
        /// <returns></returns>
        public static string Encrypt(string text)
        {
            string plainText = text;

            //Init constant bytes vector.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            //Init constant bytes values.
            byte[] salvValueBytes = Encoding.ASCII.GetBytes(saltValue);
            //Convert the text has a array of bytes.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            //Get the password classe that is capable of
            //converting any string into a encrypt/decrypt key.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, salvValueBytes, hashAlgorithm, passwordIterations);
            //Get the key used for the cryptography.
            byte[] keyBytes = password.GetBytes(keySize / 8);

            //Get a instance of Rijndael cryptogrphy.
            RijndaelManaged symmetricKey = new RijndaelManaged();
            //Define the cipher mode CBC(Cipher Block Chaining) default and much securyt in cryptography.
            symmetricKey.Mode = CipherMode.CBC;

            //Create a encryptor with our values.
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // The result is Base64 of the padded ciphertext. A 20-byte input pads to 32 bytes,
            // which becomes 44 Base64 characters.
            string cipherText = string.Empty;

            //Create the memory flow to receive or resulting(in this case encrypted) array of bytes.
            using (var memStream = new MemoryStream())
            {
                //Create the cryptography flow
                using (var cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                {
                    //Write the encrypted bytes to the memory flow
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    //End the crytographic task.
                    cryptoStream.FlushFinalBlock();
                    //Convert the encrypted text to his base 64 format.
                    byte[] cipherTextBytes = memStream.ToArray();
                    // ToArray is taken after FlushFinalBlock so the padded last block is included.
                    cipherText = Convert.ToBase64String(cipherTextBytes);
                }
            }
            return cipherText;
        }

        /// <summary>
        /// This methos is for the automathic file decryption.
        /// Please do not remove or alter this method unless you
        /// are aware of the consequeces it may have(ability to
        /// read the decryped files).
        /// IMPORTANT:
        /// IF YOU DO ALTERATION IN THIS METHOD NO PROFILE GENERATED FILE WILL
        /// BE EXECUTED BY THE FRAMEWORK SO PLEASE CONSIDER TO MANAGE YOURSELF IN YOUR
        /// OWN METHOD.
        /// </summary>
        /// <param name="text">string to decrypt</param>
        /// <returns></returns>
        public static string Decrypt(string text)
        {
            // Input must be Base64 produced by Encrypt. FromBase64String throws on anything else,
            // and mismatched keys or padding raise CryptographicException.
            string cipherText = text;

            //Initialize the array of constants.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);

            //Initialize the array of bytes of salt value.
            byte[] salvValueBytes = Encoding.ASCII.GetBytes(saltValue);

            //Convert the cyphertext into array of bytes.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            //The password class that sieve the key from our keys.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, salvValueBytes, hashAlgorithm, passwordIterations);
            //Get the encrypt/decrypt key.
            byte[] keyBytes = password.GetBytes(keySize / 8);
            //Initializing instance of RijndaelManged for cryptogrphy.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            //Define mode CBC(Cipher Block Chaining).
            symmetricKey.Mode = CipherMode.CBC;

            //Create the decryptor transformation.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            //Initialize the memory flow of encrypted bytes.
            MemoryStream memStream = new MemoryStream(cipherTextBytes);

            //initialize the cryptography flow.
            CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);

            //Receiver buffer
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            //make the decypher task
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            // A buffer the size of the ciphertext is always large enough, since padding only adds
            // bytes. decryptedByteCount marks how much of it holds plaintext.
            memStream.Close();
            cryptoStream.Close();

            //Convert the result to a readble string..
            string plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            return plainText;
        }
    }

}
