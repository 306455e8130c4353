/*
 * Encrypts strings and decrypts byte arrays with Triple DES, decrypts files with Rijndael keyed by
 * a string, and builds one merged configuration document from encrypted files and plain override
 * files. GetOrderedConfigFiles picks the base file and its numbered parts in order.
 * DecryptAndUpdateIP then reads the override files into a dictionary and decrypts each encrypted
 * file through the private Decrypt, which tries the current key before the old one. It rewrites
 * the matching config lines as it goes. Encrypt, UnicodeEncrypt and Decrypt(byte[]) share
 * m_EncryptionKey and m_EncryptionIV, so their output only round-trips through this class.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace BaseCampCommon
{
	public class Encryption
	{
        /// <summary>
        /// Used only after decryption with APPLICATION_ENCRYPTION_KEY has thrown; see the private
        /// Decrypt.
        /// </summary>
        private const string APPLICATION_ENCRYPTION_KEY_OLD = "PLACEHOLDER_KEY0";

        /// <summary>
        /// Its ASCII bytes serve as both the Rijndael key and IV, and the IV must match the 16-byte
        /// block, so the string must be exactly 16 ASCII characters or CreateDecryptor throws.
        /// </summary>
        private const string APPLICATION_ENCRYPTION_KEY = "PLACEHOLDER_KEY1";

		/// <summary>
		/// A 24-byte array, which TripleDES takes as a three-part key. Nothing in the class assigns
		/// it or the IV below, so every instance encrypts and decrypts alike.
		/// </summary>
		private byte[] m_EncryptionKey = new byte[]    
		{ 
			1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24
		};

		private byte[] m_EncryptionIV = new byte[]    
		{ 
			24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1
		};

		/// <summary>
		/// Each char is written as one byte, so only chars 0 to 255 are accepted: "é" (U+00E9)
		/// becomes byte 0xE9, but "€" (U+20AC) makes Convert.ToByte throw OverflowException. A null
		/// Data throws at ToCharArray.
		/// </summary>
		public byte[] Encrypt(string Data)
		{
			TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider();
			char[] bytData = Data.ToCharArray();
			MemoryStream objMemoryStream = new MemoryStream();

			CryptoStream objCStream = new CryptoStream(objMemoryStream,
				TDES.CreateEncryptor(m_EncryptionKey, m_EncryptionIV),
				CryptoStreamMode.Write);

			for (int i = 0; i < Data.Length; i++)
			{
				objCStream.WriteByte((Convert.ToByte(bytData[i])));
			}
			// FlushFinalBlock pads and writes the last 8-byte block; with the default PKCS7
			// padding, 5 chars give 8 bytes and 8 chars give 16.
			objCStream.FlushFinalBlock();
			objMemoryStream.Flush();  

			byte[] encryptedData = objMemoryStream.ToArray();
			objCStream.Close();
			return encryptedData;
		}

        //if include byte order mark is set to true it will add 
        //3 bytes at the start of the data those are UNICOD byte order markers
        //equivalent to xEF, xBB, xBF
        public byte[] UnicodeEncrypt(string Data) { return UnicodeEncrypt(Data, false); }
        /// <summary>
        /// UTF-8 accepts every char, unlike Encrypt; "€" becomes three bytes before encryption. For
        /// ASCII-only text without the mark, the output equals Encrypt's.
        /// </summary>
        public byte[] UnicodeEncrypt(string Data, bool IncludeByteOrderMark)
        {
            TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider();
            char[] bytData = Data.ToCharArray();
            MemoryStream objMemoryStream = new MemoryStream();

            CryptoStream objCStream = new CryptoStream(objMemoryStream,
                TDES.CreateEncryptor(m_EncryptionKey, m_EncryptionIV),
                CryptoStreamMode.Write);
            if (IncludeByteOrderMark)
            {
                byte[] preamble = UTF8Encoding.UTF8.GetPreamble();
                objCStream.Write(preamble, 0, preamble.Length);
            }

            byte[] unicodeBytes = UTF8Encoding.UTF8.GetBytes(Data);
            objCStream.Write(unicodeBytes, 0, unicodeBytes.Length);

            objCStream.FlushFinalBlock();
            objMemoryStream.Flush();  
            byte[] encryptedData = objMemoryStream.ToArray();
            objCStream.Close();
            return encryptedData;
        }

		/// <summary>
		/// Reverses Encrypt and UnicodeEncrypt but returns raw bytes, so the caller must decode
		/// them to match: one byte per char for Encrypt, or UTF-8, possibly with the mark, for
		/// UnicodeEncrypt. Null or empty input returns null, not an empty array.
		/// </summary>
		public byte[] Decrypt(byte[] Data)
		{
			// Create a new TripleDESCryptoServiceProvider.
			if (Data != null && Data.Length != 0)
			{
				TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider();

				// Create a MemoryStream.
				MemoryStream objMemoryStream = new MemoryStream();

				// Create a CryptoStream using the MemoryStream and the passed key and initialization vector (IV).
				CryptoStream objCStream = new CryptoStream(objMemoryStream,
					TDES.CreateDecryptor(
					m_EncryptionKey, m_EncryptionIV),
					CryptoStreamMode.Write);

				// Write the byte array to the crypto stream and flush it.
                for (int i = 0; i < Data.Length; i++)
                {
                    objCStream.WriteByte(Data[i]);
                }
				// Padding is checked and stripped here; a wrong key or a length that is not a
				// multiple of 8 normally throws CryptographicException at this point.
				objCStream.FlushFinalBlock();

				// Get an array of bytes from the MemoryStream that holds the decrypted data.
				byte[] ret = objMemoryStream.ToArray();

				// Close the streams.
				objMemoryStream.Flush();
				objCStream.Close();

				// Return the decrypted data as a byte array.
				return ret;
			}
			else
				return null;
		}

        /// <summary>
        /// Any exception from the first attempt, including a missing file, triggers the retry with
        /// the old key. If that also fails, a plain Exception naming the path is thrown and the
        /// original exceptions are discarded.
        /// </summary>
        private string Decrypt(string FilePath)
        {
            string decyrptedResult = string.Empty;
            try
            {
                decyrptedResult = this.Decrypt(FilePath, APPLICATION_ENCRYPTION_KEY);
            }
            catch
            {
                try
                {
                    decyrptedResult = this.Decrypt(FilePath, APPLICATION_ENCRYPTION_KEY_OLD);
                }
                catch
                {
                    throw new Exception("Unable to decrypt " + FilePath);
                }
            }
            return decyrptedResult;
        }

        /// <summary>
        /// Decrypt a file and returns string.
        /// </summary>
        /// <param name="FileName">The file to be decrypted</param>
        /// <param name="EncryptionKey">The password with which to decrypt</param>
        /// <returns>plain string translation</returns>
        public string Decrypt(string FileName, string EncryptionKey)
        {
            // Rijndael runs with its defaults (CBC, PKCS7, 128-bit block), and the key bytes
            // double as the IV. A wrong key usually fails on padding during ReadToEnd; if it
            // happens to pass, the garbled text is caught by the U+FFFD check below, so the
            // caller's fallback still fires.
            FileStream fsread = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            RijndaelManaged RM = new RijndaelManaged();

            byte[] key = Encoding.ASCII.GetBytes(EncryptionKey);
            CryptoStream objCStream = new CryptoStream(fsread, RM.CreateDecryptor(key, key), CryptoStreamMode.Read);
            StreamReader objReader = new StreamReader(objCStream);

            string result;
            try
            {
                result = objReader.ReadToEnd();
            }
            catch
            {
                // The catch rethrows unchanged; the finally closes the streams on success and on
                // failure alike.
                throw;
            }
            finally
            {
                fsread.Close();
                objCStream.Close();
                objReader.Close();
            }

            // U+FFFD is what StreamReader's decoder substitutes for invalid byte sequences, so
            // plaintext that really contains that character is rejected too.
            string invalidChar = Char.ConvertFromUtf32(0xFFFD);

            if (result.Contains(invalidChar))
                throw new Exception("Invalid characters were found.");

            return result;
        }


        /// <summary>
        /// Decrypts the encrypted configuration files and applies the values from the unencrypted override files.
        /// </summary>
        /// <param name="EncryptedFiles">The encrypted configuration files</param>
        /// <param name="UnEncyptedFiles">The unencrypted override files</param>
        /// <returns>merged decrypted configuration string</returns>
        public string DecryptAndUpdateIP(List<FileInfo> EncryptedFiles, List<FileInfo> UnEncyptedFiles)
        {
            // Output has no line breaks: each kept line is trimmed and appended directly. Only
            // lines that are exactly one <config key="value"/> element are treated as settings.
            StringBuilder sb = new StringBuilder();
            sb.Append("<CONFIGURATION>");

            var regExCongigSection = new System.Text.RegularExpressions.Regex("(<CONFIGURATION>)|(</CONFIGURATION>)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Anchored to the whole trimmed line and case-sensitive on "config". <config
            // Db="a;b"/> gives key Db and value a;b, and the key group may be empty. Extra
            // attributes or two elements on one line do not match.
            var regExKeyValueSection = new System.Text.RegularExpressions.Regex("^<config\\s*(\\w*)=\"([^\"]*)\"\\s*/>$");
            int regExKeyValueSection_Key = 1;
            int regExKeyValueSection_Value = 2;
            var dictionaryKeyValuePairs = new System.Collections.Generic.Dictionary<string, string>();
            var usedKeys = new List<string>();

            foreach (FileInfo unEncryptedFileTarget in UnEncyptedFiles)
            {
                FileStream streamUnencyptedFileTarget = unEncryptedFileTarget.OpenRead();
                System.IO.StreamReader reader = new System.IO.StreamReader(streamUnencyptedFileTarget);

                while (reader.Peek() > -1)
                {
                    string lineRead = reader.ReadLine().Trim();
                    System.Text.RegularExpressions.Match matchOverride = regExKeyValueSection.Match(lineRead);

                    if (matchOverride.Success)
                    {
                        if (dictionaryKeyValuePairs.ContainsKey(matchOverride.Groups[regExKeyValueSection_Key].Value))
                        {
                            // Later override files replace earlier ones, and within one file the
                            // last line for a key wins.
                            dictionaryKeyValuePairs[matchOverride.Groups[regExKeyValueSection_Key].Value] = matchOverride.Groups[regExKeyValueSection_Value].Value;
                        }
                        else
                        {
                            dictionaryKeyValuePairs.Add(matchOverride.Groups[regExKeyValueSection_Key].Value, matchOverride.Groups[regExKeyValueSection_Value].Value);
                        }
                    }
                }

                reader.Close();
            }

            foreach (FileInfo encryptedFileTarget in EncryptedFiles)
            {
                string decryptedStringResult = this.Decrypt(encryptedFileTarget.FullName);
                // ASCII re-encoding turns every non-ASCII char of the decrypted text into '?'.
                var memoryStream = new System.IO.MemoryStream(Encoding.ASCII.GetBytes(decryptedStringResult));
                var streamReader = new System.IO.StreamReader(memoryStream);

                while (streamReader.Peek() > -1)
                {
                    string lineRead = streamReader.ReadLine().Trim();
                    // Drops any line containing either wrapper tag, in any case, so the output has
                    // only the single outer pair added by this method.
                    if (regExCongigSection.IsMatch(lineRead))
                    {
                        continue;
                    }

                    System.Text.RegularExpressions.Match matchOverride = regExKeyValueSection.Match(lineRead);

                    if (matchOverride.Success && dictionaryKeyValuePairs.ContainsKey(matchOverride.Groups[regExKeyValueSection_Key].Value))
                    {
                        //Check to see if the value has an environment. If so force it to replace
                        if (matchOverride.Groups[regExKeyValueSection_Value].Value.Contains(";"))
                        {
                            // The override value replaces only the part before the first ';'. An
                            // encrypted line <config Db="old;Env=Prod"/> with override Db="new"
                            // becomes <config Db="new;Env=Prod"/>.
                            int idx = matchOverride.Groups[regExKeyValueSection_Value].Value.IndexOf(';');
                            sb.Append("<config ");
                            sb.Append(matchOverride.Groups[regExKeyValueSection_Key].Value);
                            sb.Append("=\"");
                            sb.Append(dictionaryKeyValuePairs[matchOverride.Groups[regExKeyValueSection_Key].Value]);
                            sb.Append(matchOverride.Groups[regExKeyValueSection_Value].Value.Substring(idx));
                            sb.Append("\"/>");
                            usedKeys.Add(matchOverride.Groups[regExKeyValueSection_Key].Value);
                        }
                        else
                        {
                            // The line is dropped and its key is not recorded as used, so the
                            // closing loop appends the override value as given.
                            continue;
                        }
                    }
                    else
                    {
                        // Non-setting lines and settings without an override are copied verbatim;
                        // a blank line appends nothing.
                        sb.Append(lineRead);
                    }
                }
                streamReader.Close();
            }

            //go through any additional entries
            foreach (string key in dictionaryKeyValuePairs.Keys)
            {
                // Keys already written with a preserved ';' suffix are skipped. Each remaining
                // override is appended once, including keys absent from every encrypted file.
                if (usedKeys.Contains(key))
                {
                    continue;
                }
                sb.Append("<config ");
                sb.Append(key);
                sb.Append("=\"");
                sb.Append(dictionaryKeyValuePairs[key]);
                sb.Append("\"/>");
            }

            sb.Append("</CONFIGURATION>");
            return sb.ToString();
        }

        /// <summary>
        /// Caps the numbered parts at 1 through 10; a part numbered 11 or higher is never picked
        /// up.
        /// </summary>
        private static readonly int MAX_SPLITS_FOR_CONFIG_FILES = 10;

        public static List<FileInfo> GetOrderedConfigFiles(FileInfo[] oPossibleEncFiles, string sFileNamePrefix, string sFileNameSuffix)
        {
            // An empty array throws before any name is compared; a null array throws
            // NullReferenceException.
            if (oPossibleEncFiles.Length == 0)
            {
                throw new FileNotFoundException("No configuration files found of the pattern " + sFileNamePrefix + sFileNameSuffix);
            }

            List<FileInfo> oOrderedConfigFiles = new List<FileInfo>();

            for (int i = 0; i < oPossibleEncFiles.Length; i++)
            {
                // Only the prefix and the names are lowercased, so the suffix must already be
                // lowercase to match. With prefix "app" and suffix ".xml", the file "App.XML"
                // matches.
                if (oPossibleEncFiles[i].Name.ToLowerInvariant() == sFileNamePrefix.ToLowerInvariant() + sFileNameSuffix)
                {
                    oOrderedConfigFiles.Add(oPossibleEncFiles[i]);
                    break; //only one file of this name and we have found it!
                }
            }

            if (oOrderedConfigFiles.Count == 0)
            {
                // The first file's directory is used in the message, since no file matched.
                throw new FileNotFoundException("File not found: " + oPossibleEncFiles[0].DirectoryName + "\\" + sFileNamePrefix + sFileNameSuffix);
            }

            //then try and pick up the other xml override files
            for (int i = 1; i <= Encryption.MAX_SPLITS_FOR_CONFIG_FILES; i++)
            {
                for (int j = 0; j < oPossibleEncFiles.Length; j++)
                {
                    // The trailing dot keeps "app.1." from matching "app.10.xml", and the suffix
                    // is not checked, so "app.1.bak" also qualifies. Gaps are skipped: app.1 and
                    // app.3 give three files in all.
                    if (oPossibleEncFiles[j].Name.ToLowerInvariant().StartsWith(sFileNamePrefix.ToLowerInvariant() + "." + i.ToString() + "."))
                    {
                        oOrderedConfigFiles.Add(oPossibleEncFiles[j]);
                        break; //only one of each file number so if we have this file number we've found it!
                    }
                }
            }

            return oOrderedConfigFiles;
        }
	}
}
