namespace Bralerio.Shared
{
    using System;
    using System.Security.Cryptography;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Wraps DES and Rijndael with string-derived keys and fixed IVs, so equal key and input always
    /// give equal Base64 output. Decryption needs the same key string and the matching method pair.
    /// </summary>
    internal class Security
    {
        private byte[] VECTOR_IV_256 = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
                                            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private string SEED_KEY_BASE = "SEED_KEY_PLACEHOLDER_24C";
        private byte[] VECTOR_IV_64 = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        internal Security()
        {
        }
        /// <summary>
        /// This method will get the byte of data if the key passed in has a length of 24 character.
        /// If the key passed in is less than 24 character, a seed key will be 
        /// appended to the key and the first 24 character will be used as the key.
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        private byte[] GetByteKeys256(string strKey)
        {
            UTF8Encoding keys = null;
            byte[] tripleDESKeys = null;
            try
            {
                keys = new UTF8Encoding();
                // Trimming and upper-casing make keys case-insensitive and ignore surrounding
                // spaces; " abc" and "ABC" derive the same key.
                strKey = strKey.Trim().ToUpper();
                strKey += SEED_KEY_BASE;
                // Only the first 24 characters count, so longer keys that share a 24-character
                // prefix are equivalent.
                strKey = strKey.Substring(0, 24);
                // ASCII characters give one byte each, making a 24-byte (192-bit) key. Non-ASCII
                // characters lengthen the byte array, and the cipher may reject the size.
                tripleDESKeys = keys.GetBytes(strKey);
                return tripleDESKeys;
            }
            catch
            {
                throw;
            }
            finally
            {
                keys = null;
            }
        }
        /// <summary>
        ///  This method will get the byte of data if the key passed in has a length of 8 character.
        ///  If the key passed in is less than 8 character, it will be padded with spaces
        ///  and the first 8 character will be used as the key.
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        private byte[] GetByteKeys64(string strKey)
        {
            UTF8Encoding keys = null;
            byte[] tripleDESKeys = null;
            try
            {
                keys = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                // DES needs exactly 8 bytes: short keys are padded with spaces and long ones cut,
                // so "ab" becomes "AB" plus six spaces.
                strKey = strKey.PadRight(8, ' ');
                strKey = strKey.Substring(0, 8);
                tripleDESKeys = keys.GetBytes(strKey);
                return tripleDESKeys;
            }
            catch
            {
                throw;
            }
            finally
            {
                keys = null;
            }
        }

        /// <summary>
        /// Encrypt a string with the given key and return a 64 bit encryption back.
        /// </summary>
        /// <param name="strKey">Encryption Key. (Case Insensitive)</param>
        /// <param name="strString">String to Encrypt</param>
        /// <returns>string</returns>
        internal string Encrypt64(string strKey, string strString)
        {
            try
            {
                // Encrypt64 and Decrypt64 only forward to the DES Encrypt and Decrypt methods.
                return this.Encrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Decrypt a string with the given key and return a 64 bit decryption back.
        /// </summary>
        /// <param name="strKey">Decryption Key. (This has a 8 character limit. 
        /// if it is less than 8 character it will be padded with spaces,
        /// otherwise the first 8 character will be used as the key.</param>
        /// <param name="strString">String to Decrypt</param>
        /// <returns>string</returns>
        internal string Decrypt64(string strKey, string strString)
        {
            try
            {
                return this.Decrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Encrypt a string with the given key and return a 64 bit encryption back.
        /// </summary>
        /// <param name="strKey">Encryption Key. (This has a 8 character limit. 
        /// if it is less than 8 character it will be padded with spaces,
        /// otherwise the first 8 character will be used as the key.</param>
        /// <param name="strString">String to Encrypt</param>
        /// <returns>string</returns>
        internal string Encrypt(string strKey, string strString)
        {
            // Declare Variables
            UTF8Encoding convertor = null;
            byte[] key = null;
            byte[] input = null;
            MemoryStream outStream = null;
            CryptoStream csStream = null;
            SymmetricAlgorithm dcAlgorithm = null;

            string outputString = "";
            try
            {
                key = this.GetByteKeys64(strKey);
                convertor = new UTF8Encoding();
                input = convertor.GetBytes(strString);

                // Encrypt the string
                outStream = new MemoryStream();
                // DES defaults to CBC with PKCS7 padding, so output is a whole number of 8-byte
                // blocks. For example, 5 input bytes become 8 bytes, which is 12 Base64
                // characters.
                dcAlgorithm = new DESCryptoServiceProvider();
                csStream = new CryptoStream(outStream, dcAlgorithm.CreateEncryptor(key, this.VECTOR_IV_64), CryptoStreamMode.Write);
                csStream.Write(input, 0, input.Length);
                csStream.FlushFinalBlock();


                // Output as 16 bit string
                outputString = Convert.ToBase64String(outStream.ToArray());
                return outputString;
            }
            catch
            {
                throw;
            }
            finally
            {
                convertor = null;
                key = null;
                input = null;
                outStream = null;
                dcAlgorithm = null;
                csStream = null;
            }

        }
        /// <summary>
        /// Decrypt a string with the given key and return a 64 bit decryption back.
        /// </summary>
        /// <param name="strKey">Decryption Key. (Case Insensitive)</param>
        /// <param name="strString">String to Decrypt</param>
        /// <returns>string</returns>
        internal string Decrypt(string strKey, string strString)
        {
            UTF8Encoding convertor = null;
            byte[] key = null;
            byte[] input = null;
            MemoryStream outStream = null;
            string outputString = "";
            SymmetricAlgorithm dcAlgorithm = null;
            CryptoStream csStream = null;

            try
            {
                key = this.GetByteKeys64(strKey);
                convertor = new UTF8Encoding();
                // Throws on text that is not Base64. A wrong key usually fails at FlushFinalBlock
                // with a padding error.
                input = Convert.FromBase64String(strString);

                // Decrypt the string
                outStream = new MemoryStream();
                dcAlgorithm = new DESCryptoServiceProvider();
                csStream = new CryptoStream(outStream, dcAlgorithm.CreateDecryptor(key, this.VECTOR_IV_64), CryptoStreamMode.Write);
                csStream.Write(input, 0, input.Length);
                csStream.FlushFinalBlock();


                // Output as 16 bit string
                outputString = convertor.GetString(outStream.ToArray());
                return outputString;
            }
            catch
            {
                throw;
            }
            finally
            {
                convertor = null;
                key = null;
                input = null;
                outStream = null;
                dcAlgorithm = null;
                csStream = null;
            }
        }
        /// <summary>
        /// Encrypt a string with the given key and return a 256+ bit encryption back.
        /// </summary>
        /// <param name="strKey">Encryption Key. (This has a limit of 24 characters. if it is 
        /// lesser than that a seed key will be appended to the key)</param>
        /// <param name="strString">String to Encrypt</param>
        /// <returns>string</returns>
        internal string Encrypt256(string strKey, string strString)
        {
            UTF8Encoding convertor = null;
            byte[] key = null;
            byte[] input = null;
            MemoryStream outStream = null;
            CryptoStream csStream = null;
            string outputString = "";
            SymmetricAlgorithm dcAlgorithm = null;

            try
            {
                key = this.GetByteKeys256(strKey);
                convertor = new UTF8Encoding();
                input = convertor.GetBytes(strString);


                // Encrypt the string
                outStream = new MemoryStream();
                // The derived key is 24 bytes, so this runs with a 192-bit key and 128-bit blocks.
                // Output from 1–15 bytes becomes 16 bytes (24 Base64 characters); exactly 16 bytes
                // becomes 32 bytes, because a full padding block is added.
                dcAlgorithm = new RijndaelManaged();
                csStream = new CryptoStream(outStream, dcAlgorithm.CreateEncryptor(key, this.VECTOR_IV_256), CryptoStreamMode.Write);
                csStream.Write(input, 0, input.Length);
                csStream.FlushFinalBlock();

                //Convert 8 bit to 16 bit strin
                outputString = Convert.ToBase64String(outStream.ToArray());

                return outputString;
            }
            catch
            {
                throw;
            }
            finally
            {
                convertor = null;
                key = null;
                input = null;
                outStream = null;
                dcAlgorithm = null;
                csStream = null;
            }

        }
        /// <summary>
        /// Decrypt a string with the given key and return a 256+ bit decryption back.
        /// </summary>
        /// <param name="strKey">Decryption Key. (This has a limit of 24 characters. if it is 
        /// lesser than that a seed key will be appended to the key)</param>
        /// <param name="strString">String to Decrypt</param>
        /// <returns>string</returns>
        internal string Decrypt256(string strKey, string strString)
        {
            UTF8Encoding convertor = null;
            byte[] key = null;
            byte[] input = null;
            MemoryStream outStream = null;
            CryptoStream csStream = null;
            string outputString = "";
            SymmetricAlgorithm dcAlgorithm = null;

            try
            {
                key = this.GetByteKeys256(strKey);
                convertor = new UTF8Encoding();
                input = Convert.FromBase64String(strString);

                // Decrypt the string
                outStream = new MemoryStream();
                dcAlgorithm = new RijndaelManaged();
                csStream = new CryptoStream(outStream, dcAlgorithm.CreateDecryptor(key, this.VECTOR_IV_256), CryptoStreamMode.Write);
                csStream.Write(input, 0, input.Length);
                csStream.FlushFinalBlock();

                //Convert 16 bit to 8 bit string
                outputString = convertor.GetString(outStream.ToArray());
                return outputString;
            }
            catch
            {
                throw;
            }
            finally
            {
                convertor = null;
                key = null;
                input = null;
                outStream = null;
                dcAlgorithm = null;
                csStream = null;
            }

        }
        /// <summary>
        /// Encrypt a string with the given key and return a 256+ bit encrypted Memory Stream back
        /// </summary>
        /// <param name="strKey">Encryption Key. (This has a limit of 24 characters. if it is 
        /// lesser than that a seed key will be appended to the key)</param>
        /// <param name="inputStream">Memory Stream to Encrypt</param>
        /// <returns>Memory Stream</returns>
        internal MemoryStream EncryptStream256(string strKey, Stream inputStream)
        {
            byte[] key = null;
            MemoryStream outStream = null;
            byte[] buffer = null;
            int bytesRead = 0;
            SymmetricAlgorithm dcAlgorithm = null;
            CryptoStream cStream = null;

            try
            {
                buffer = new byte[1000];
                key = this.GetByteKeys256(strKey);

                // Encrypt the string
                outStream = new MemoryStream();
                dcAlgorithm = new RijndaelManaged();
                cStream = new CryptoStream(outStream, dcAlgorithm.CreateEncryptor(key, this.VECTOR_IV_256), CryptoStreamMode.Write);
                // Rewinds the input, so the whole stream is processed whatever its current
                // position; the stream must be seekable.
                inputStream.Position = 0;

                while ((bytesRead = inputStream.Read(buffer, 0, 1000)) > 0)
                {
                    cStream.Write(buffer, 0, bytesRead);
                }
                cStream.FlushFinalBlock();
                outStream.Flush();

                // The CryptoStream is left open because closing it would also close outStream. The
                // returned stream sits at its end, so callers must rewind before reading; WriteTo
                // ignores position.
                return outStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                key = null;
                dcAlgorithm = null;
                cStream = null;
                buffer = null;
            }

        }
        /// <summary>
        /// Decrypt a string with the given key and return a 256+ bit Decrypted Memory Stream back
        /// </summary>
        /// <param name="strKey">Decryption Key. (This has a limit of 24 characters. if it is 
        /// lesser than that a seed key will be appended to the key)</param>
        /// <param name="inputStream">Memory Stream to Decrypt</param>
        /// <returns>Memory Stream</returns>
        internal MemoryStream DecryptStream256(string strKey, Stream inputStream)
        {
            byte[] key = null;
            byte[] buffer = null;
            int bytesRead = 0;
            CryptoStream cStream = null;
            MemoryStream outStream = null;
            SymmetricAlgorithm dcAlgorithm = null;

            try
            {
                buffer = new byte[1000];
                key = this.GetByteKeys256(strKey);

                // Decrypt the string
                outStream = new MemoryStream();
                dcAlgorithm = new RijndaelManaged();
                cStream = new CryptoStream(outStream, dcAlgorithm.CreateDecryptor(key, this.VECTOR_IV_256), CryptoStreamMode.Write);
                inputStream.Position = 0;

                while ((bytesRead = inputStream.Read(buffer, 0, 1000)) > 0)
                {
                    cStream.Write(buffer, 0, bytesRead);
                }

                cStream.FlushFinalBlock();
                outStream.Flush();
                return outStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                dcAlgorithm = null;
                cStream = null;
                key = null;
                buffer = null;
            }

        }

        /// <summary>
        /// Return a Stream object
        /// </summary>
        /// <param name="fileName">File Name</param>
        /// <param name="fileMode">File Mode</param>
        /// <param name="fileAccess">File Accsess</param>
        /// <returns>Stream Object</returns>
        internal Stream OpenFile(string fileName, FileMode fileMode, FileAccess fileAccess)
        {
            Stream fileReadStream = null;
            FileInfo fileInputDetails = null;

            try
            { // Check if file to be opened exists or not
                fileInputDetails = new FileInfo(fileName);
                // Only FileMode.Open checks for existence first; other modes go straight to
                // FileStream.
                if (!fileInputDetails.Exists && fileMode == FileMode.Open)
                {
                    throw new System.Exception("System exception occured in Security. File does not exists.");
                }

                //Open File for reading
                fileReadStream = new FileStream(fileName, fileMode, fileAccess);
                return fileReadStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                fileInputDetails = null;
            }

        }
        /// <summary>
        /// Encrypt a file with a 256 Bit Encryption and write it to a new file
        /// </summary>
        /// <param name="strKey">Encryption key</param>
        /// <param name="fileNameInput">File to Read</param>
        /// <param name="fileNameOutput">File to Write</param>
        internal void EncryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream fileReadStream = null;
            Stream fileWriteStream = null;
            MemoryStream encryptStream;

            try
            {
                //Open files for reading and writing
                fileReadStream = this.OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                fileWriteStream = this.OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);

                //Encrypt the file stream
                encryptStream = this.EncryptStream256(strKey, fileReadStream);

                // The whole encrypted result is held in memory before it is written.
                encryptStream.WriteTo(fileWriteStream);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Both files are closed even on failure. The output file was already created or
                // truncated by then, so a failure leaves it partial.
                if (fileReadStream != null)
                {
                    fileReadStream.Close();
                }
                if (fileWriteStream != null)
                {
                    fileWriteStream.Close();
                }
                encryptStream = null;
            }
        }
        /// <summary>
        /// Decrypt a file with a 256 Bit decryption and write it to a new file
        /// </summary>
        /// <param name="strKey">Decryption key</param>
        /// <param name="fileNameInput">File to Read</param>
        /// <param name="fileNameOutput">File to Write</param>
        internal void DecryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            //Name of the stream to read from
            Stream fileReadStream = null;

            //Name of the stream to write to
            Stream fileWriteStream = null;

            //Memory Stream use to decrypt the read stream
            MemoryStream decryptStream;

            try
            {
                //Open files for reading and writing
                fileReadStream = this.OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                fileWriteStream = this.OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);

                //Decrypt the file stream
                decryptStream = this.DecryptStream256(strKey, fileReadStream);
                decryptStream.WriteTo(fileWriteStream);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fileReadStream != null)
                {
                    fileReadStream.Close();
                }
                if (fileWriteStream != null)
                {
                    fileWriteStream.Close();
                }
                decryptStream = null;
            }
        }
    }
}
