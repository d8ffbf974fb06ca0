using System;
using Microsoft.Win32;
using System.Collections;
using System.Text;

namespace Quest.LogReader.SqlServer.Enterprise.License
{
	#region Class RegistryHelper
	/// <summary>
	/// Provides a more flexible registry helper class replacing Microsoft's default object.
	/// </summary>
	internal class RegistryHelper
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RegistryHelper()
		{
		}

		/// <summary>
		/// Gets the value associated with the specified name (<strong>ValueName</strong>),
        /// in the key <strong>Key</strong>.
		/// </summary>
		/// <param name="Key">The registry full path to the key from where to retrieve the value.</param>
		/// <param name="ValueName">The name of the value to retrieve.</param>
		/// <returns>The value associated with ValueName, or a null reference 
        /// (Nothing in Visual Basic) if ValueName is not found.</returns>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static Object GetValue( string Key,string ValueName)
		{
			RegistryKey objKey;
			Object returnValue;

			// open the parent key
			objKey = ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key));

			// check if successfull opening the key
			if(objKey == null)
			{
				// A missing key and an unknown hive name both raise ApplicationException, through
				// the same message resource.
				throw (new ApplicationException(Settings.GetString("Error_WrongRegKey",Key)));
			}

			// check whether there are any values, if so, retrieve the value and return
			if(objKey.ValueCount == 0)
			{
				// there are no values in this key, raise an application error with detail
				throw (new ApplicationException(Settings.GetString("Error_WrongRegValue",ValueName)));
			}
			// If the key has other values but not this one, null is returned rather than an
			// exception. The exception is raised only when the key holds no values at all.
			returnValue = objKey.GetValue(ValueName);
			objKey.Close();
			return returnValue;
		}

		/// <summary>
		/// Sets the specified value to the specified name (<strong>ValueName</strong>),
        /// in the key <strong>Key</strong>. Optionally, <strong>Key</strong>
        /// can be automatically created if it does not already exist.
		/// </summary>
		/// <param name="Key">The registry full path to the key where to set the value.</param>
		/// <param name="ValueName">The name of the value to set.</param>
		/// <param name="Value">The value to set on <strong>ValueName</strong>.</param>
		/// <param name="CreateKey">A Boolean that indicates whether to automatically
        /// create the <strong>Key</strong> if it does not already exist.</param>
		/// <remarks>Provide the fully qualified path for the <strong>Key</strong>.</remarks>
		public static void SetValue( string Key,string ValueName,object Value,bool CreateKey)
		{
			RegistryKey objKey;
			RegistryKey objSubKey;

			// open the parent key
			objKey		= ConvertStringToRegistryKey(baseKey(Key));
			// Write access is required for SetValue below; a read-only handle would make it fail.
			objSubKey	= ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key),true);

			if(objSubKey == null)
			{
				if(CreateKey)
				{
					objKey.CreateSubKey(subKey(Key));
					objKey.Close();
					// CreateSubKey's result is not kept, so the new key is reopened writable by
					// path.
					objSubKey = ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key),true);
				}
			}

			// set the value and close the key
			objSubKey.SetValue(ValueName,Value);
			objSubKey.Close();
		}

		/// <summary>
		/// Sets the specified value to the specified name (<strong>ValueName</strong>), in
        /// the key <strong>Key</strong>.
		/// </summary>
		/// <param name="Key">The registry full path to the key where to set the value.</param>
		/// <param name="ValueName">The name of the value to set.</param>
		/// <param name="Value">The value to set on ValueName.</param>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static void SetValue( string Key,string ValueName,object Value)
		{
			// Without key creation, Key must already exist.
			SetValue(Key,ValueName,Value,false);
		}

		/// <summary>
		/// Creates a new subkey or opens an existing subkey, based on <strong>Key</strong>.
		/// </summary>
		/// <param name="Key">The registry full path to the key to create or open.</param>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static void CreateKey( string Key )
		{
			RegistryKey objKey;
			objKey = ConvertStringToRegistryKey(baseKey(Key));
			objKey.CreateSubKey(subKey(Key));
		}

		/// <summary>
		/// Deletes the specified key.
		/// </summary>
		/// <param name="Key">The registry full path to the key to delete.</param>
		/// <param name="IsDeleteSubTree">Indicates whether to delete subkeys.</param>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static void DeleteKey( string Key ,bool IsDeleteSubTree)
		{
			RegistryKey objKey;
			objKey = ConvertStringToRegistryKey(baseKey(Key));
			if(IsDeleteSubTree)
			{
				objKey.DeleteSubKeyTree(subKey(Key));

			}
			else
			{
				// Without the tree option, the library throws InvalidOperationException if the key
				// still has subkeys.
				objKey.DeleteSubKey(subKey(Key));
			}
			objKey.Close();

		}

		/// <summary>
		/// Deletes the specified value from the specified key.
		/// </summary>
		/// <param name="Key">The registry full path to the key which contains the value to delete.</param>
		/// <param name="ValueName">The name of the value to be deleted.</param>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static void DeleteValue ( string Key , string ValueName)
		{
			RegistryKey objKey;
			objKey = ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key),true);
			objKey.DeleteValue(ValueName);
			objKey.Close();
		}

		/// <summary>
		/// 	Clears the specified key: removes all subkeys and values.
		/// </summary>
		/// <param name="Key">The registry full path to the key to be removed.</param>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static void ClearKey(string Key)
		{		
			string[] arSubKeys;
			int iIndex;

			// Subkeys are removed before values, and each deletion reopens its key from the root
			// by full path. The key named by Key itself remains, empty.
			arSubKeys = GetSubKeyNames(Key);
			for(iIndex=0 ; iIndex < arSubKeys.Length ; iIndex++)
			{
				// Adding the char separator builds the child's full path, e.g.
				// "HKEY_CURRENT_USER\Software\App" plus "\Child".
				DeleteKey(Key  +'\\'+arSubKeys[iIndex],true);
			}
		
			string[] arValues;
			arValues = GetValueNames(Key);
			for(iIndex=0 ; iIndex < arValues.Length ; iIndex++)
			{
				DeleteValue(Key,arValues[iIndex]);
			}
		}

		/// <summary>
		/// Determines whether the specified key exists in the Hive.
		/// </summary>
		/// <param name="Key">The full path to the Key to locate.</param>
		/// <returns>True if the key is found, otherwise False.</returns>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static bool KeyExists(string Key)
		{
			RegistryKey objKey;
			// OpenSubKey returns null for a missing key, so only an opened key needs closing.
			objKey = ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key),false);
			if (objKey != null)
			{
				objKey.Close();
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Gets all subkey names for the specified key.
		/// </summary>
		/// <param name="Key">The key from which to get the subkey names.</param>
		/// <returns>A string array containing all the subkey names.</returns>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static string[] GetSubKeyNames(string Key)
		{
			RegistryKey objKey;
			string[] returnValue;
		
			objKey = ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key),false);
			returnValue = objKey.GetSubKeyNames();
			objKey.Close();

			return returnValue;
		}

		/// <summary>
		/// Gets the top level value names for the specified key.
		/// </summary>
		/// <param name="Key">The key from which to get the value names.</param>
		/// <returns>A string array containing all the value names (but not their values themselves).</returns>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		public static string[] GetValueNames(string Key)
		{
			RegistryKey objKey;
			string[] returnValue;
		
			objKey = ConvertStringToRegistryKey(baseKey(Key)).OpenSubKey(subKey(Key),false);
			returnValue = objKey.GetValueNames();
			objKey.Close();

			return returnValue;
		}

		/// <summary>
		/// Gets the base key from a fully specified key, eg. HKEY_LOCAL_MACHINE (from HKEY_LOCAL_MACHINE\SOFTWARE\MyKey).
		/// </summary>
		/// <param name="Key">The full value of the key to get the base key from.</param>
		/// <returns>A string containing the base key name.</returns>
		/// <remarks>Provide the fully qualified path for the Key.</remarks>
		private static string baseKey(string Key)
		{
			// The path must contain a backslash. For a bare hive name IndexOf returns -1 and
			// Substring throws ArgumentOutOfRangeException.
			return Key.Trim().Substring(0,Key.IndexOf("\\"));
		}
		/// <summary>
		/// Gets the sub key portion a fully specified registry path (e.g SOFTWARE\MyKey from HKEY_LOCAL_MACHINE\SOFTWARE\MyKey).
		/// </summary>
		/// <param name="Key">The full value of the registry path.</param>
		/// <returns>A string containing the subkey.</returns>
		/// <remarks>Didn't find this in the .NET classes. Bizarre.</remarks>
		private static string subKey(string Key)
		{
			string baseKey = Key.Trim().Substring(0,Key.IndexOf("\\"));

			// The + 1 skips the separator. "HKEY_LOCAL_MACHINE\SOFTWARE\MyKey" gives a base of 18
			// characters and "SOFTWARE\MyKey" here.
			return Key.Trim().Substring(baseKey.Length + 1);
		}

		/// <summary>
		/// Returns a RegistryKey object from a string (well, from the base key portion of a string anyway).
		/// </summary>
		/// <param name="BaseKey">The base key to translate (e.g. HKEY_LOCAL_MACHINE)</param>
		/// <returns>A RegistryKey object.</returns>
		private static RegistryKey ConvertStringToRegistryKey(string BaseKey)
		{
			RegistryKey rk;
			// Hive names match case-insensitively. Abbreviations such as HKLM are not accepted and
			// fall to the default case.
			switch(BaseKey.ToUpper())
			{
				case "HKEY_CLASSES_ROOT":
					rk = Registry.ClassesRoot; 
					break;
				case "HKEY_CURRENT_CONFIG":
					rk = Registry.CurrentConfig; 
					break;
				case "HKEY_CURRENT_USER":
					rk = Registry.CurrentUser ; 
					break;
				case "HKEY_DYN_DATA":
					rk = Registry.DynData; 
					break;
				case "HKEY_LOCAL_MACHINE":
					rk = Registry.LocalMachine; 
					break;
				case "HKEY_PERFORMANCE_DATA":
					rk = Registry.PerformanceData; 
					break;
				case "HKEY_USERS":
					rk = Registry.Users; 
					break;
				default:
					throw (new ApplicationException(Settings.GetString("Error_WrongRegKey",BaseKey)));
			}
			return rk;
		}
	}
	#endregion
}
namespace Quest.LogReader.SqlServer.Enterprise.License
{
    #region Class TeaEncryption

    /// <summary>
    /// Provides information about exceptions in class TeaEncryption.
    /// </summary>
    public class TeaEncryptionException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="msg">Message with the exception description.</param>
        public TeaEncryptionException(string msg) : base(msg)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="msg">Message with the exception description.</param>
        /// <param name="e">Inner exception.</param>
        public TeaEncryptionException(string msg, Exception e) : base(msg, e)
        {
        }
    }

    /// <summary>
    /// Provides simple encryption/decryption.
    /// </summary>
    /// <remarks>
    /// The implementation is based on <strong>Tiny Encryption Algorithm (TEA)</strong>.
    /// </remarks>
    public class TeaEncryption
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TeaEncryption()
        {
        }

        /// <summary>
        /// Encrypts text and get encrypted text in hex string.
        /// </summary>
        /// <param name="strdata">String text to encrypt.</param>
        /// <param name="key">Encryption key.</param>
        /// <param name="encData">Encrypted text in hex string.</param>
        /// <returns>Success.</returns>
        public bool Encrypt(string strdata, string key, ref string encData)
        {
            // Longer keys are refused before any work, and encData is left untouched. Only the
            // first 16 characters would be used anyway.
            if (key.Length >= 254)
                return false;

            // Only k[0] to k[3] are ever filled or read, because every round indexes the key with
            // & 3.
            uint[] k = new uint[254];
            FormatKey(key, k);

            //make it an even number of characters
            if ((strdata.Length % 2) != 0)
                strdata += '\0';

            char[] chardata = strdata.ToCharArray();
            //array to hold encrypted data. each block of 2 characters is encrypted in 8 bytes
            ArrayList encryptedNum = new ArrayList();

            //2 characters of data encoded to 8 characters (4 from v[0] and 4 from v[1])
            UInt32[] v = new UInt32[2];
            // Reading i + 1 is in range because the text was padded to an even length above.
            for (int i = 0; i < chardata.Length; i += 2)
            {
                char a = chardata[i];
                v[0] = (UInt32)a;
                a = chardata[i + 1];
                v[1] = (UInt32)a;
                code(v, k);

                char[] arr = new char[4];
                ConvertUIntToString(v[0], arr, 4);
                for (int j = 0; j < 4; j++)
                    encryptedNum.Add(arr[j]);
                ConvertUIntToString(v[1], arr, 4);
                for (int l = 0; l < 4; l++)
                    encryptedNum.Add(arr[l]);
            }

            encData = "";
            for (int i = 0; i < encryptedNum.Count; i++)
            {
                // Each char holds a byte value, so "x2" gives exactly two lowercase hex digits.
                // Two input characters become 8 bytes and 16 hex digits, so "abc", padded to
                // "abc\0", encrypts to 32 hex digits.
                ushort val = Convert.ToUInt16(encryptedNum[i]);
                string hex = val.ToString("x2");
                encData += hex;
            }

            return true;
        }

        /// <summary>
        /// Decrypts hex string to normal string.
        /// </summary>
        /// <param name="encdata">Encrypted text.</param>
        /// <param name="key">Decryption key.</param>
        /// <param name="data">Text.</param>
        /// <returns>Success.</returns>
        public bool Decrypt(string encdata, string key, ref string data)
        {
            if (key.Length >= 254)
                return false;

            ArrayList dataArray = new ArrayList();

            for (int i = 0; i < encdata.Length; i += 2)
            {
                string two_chars = encdata.Substring(i, 2);
                try
                {
                    // Each pair of hex digits is one byte, in either letter case. Non-hex input is
                    // reported as TeaEncryptionException with the inner parse error attached.
                    int j = int.Parse(two_chars, System.Globalization.NumberStyles.HexNumber);
                    dataArray.Add(j);
                }
                catch (Exception ex)
                {
                    throw new TeaEncryptionException(Settings.GetString("Error_DecryptError"), ex);
                }
            }

            // Empty input returns success before data is blanked, so the caller's string keeps its
            // previous value.
            if (dataArray.Count == 0)
                return true;

            uint[] k = new uint[254];
            FormatKey(key, k);

            // expected length of decrypted data
            int num = (((dataArray.Count / 8) * 2) + 2);

            // size of encrypted array
            int c = dataArray.Count;

            // loop through datastrings limited by next 8 char substrings in dataArray
            UInt32[] v = new UInt32[2];
            // blank the data passed in
            data = "";

            for (int i = 0; i < c; i += 8)
            {
                try
                {
                    char[] arr = new char[4];
                    // decrypt in order
                    arr[0] = Convert.ToChar(dataArray[i]);
                    // If the byte count is not a multiple of 8, these indexes run past the end and
                    // the failure is rethrown as TeaEncryptionException.
                    arr[1] = Convert.ToChar(dataArray[i + 1]);
                    arr[2] = Convert.ToChar(dataArray[i + 2]);
                    arr[3] = Convert.ToChar(dataArray[i + 3]);
                    v[0] = ConvertStringToUInt(arr);

                    char[] arr2 = new char[4];
                    arr2[0] = Convert.ToChar(dataArray[i + 4]);
                    arr2[1] = Convert.ToChar(dataArray[i + 5]);
                    arr2[2] = Convert.ToChar(dataArray[i + 6]);
                    arr2[3] = Convert.ToChar(dataArray[i + 7]);
                    v[1] = ConvertStringToUInt(arr2);
                }
                catch (Exception ex)
                {
                    throw new TeaEncryptionException(Settings.GetString("Error_DecryptError"), ex);
                }

                decode(v, k);

                // convert back to character and put into data
                if (v[0] > 0)
                    data += (char)v[0];
                if (v[1] > 0)
                    data += (char)v[1];
            }

            return true;
        }

        /// <summary>
        /// This function encodes the encryption.
        /// </summary>
        /// <param name="v">A 2-block array with data for encryption.</param>
        /// <param name="k">Encryption key.</param>
        private void code(uint[] v, uint[] k)
        {
            UInt32 y = v[0];
            UInt32 z = v[1];

            UInt32 sum = 0;
            UInt32 delta = 0x9e3779b9;
            UInt32 n = 32;

            while (n-- > 0)
            {
                //should handle overflow
                y += (z << 4 ^ z >> 5) + z ^ sum + k[sum & 3];
                sum += delta;
                z += (y << 4 ^ y >> 5) + y ^ sum + k[sum >> 11 & 3];

            }

            v[0] = y;
            v[1] = z;
        }

        /// <summary>
        /// This function decodes the result of encryption.
        /// </summary>
        /// <param name="v">A 2-block array with encrypted data.</param>
        /// <param name="k">Encryption key.</param>
        private void decode(uint[] v, uint[] k)
        {
            UInt32 n = 32;
            UInt32 sum;
            UInt32 y = v[0];
            UInt32 z = v[1];
            UInt32 delta = 0x9e3779b9;

            // Decoding starts from the sum that 32 encode rounds reach: 32 * delta, which is delta
            // << 5 after wrapping to 32 bits.
            sum = delta << 5;
            while (n-- > 0)
            {
                // This undoes the encode round in reverse order: z first, then sum, then y. Each
                // line must mirror its encode counterpart term for term.
                z -= (y << 4 ^ y >> 5) + y ^ sum + k[sum >> 11 & 3];
                sum -= delta;
                y -= (z << 4 ^ z >> 5) + z ^ sum + k[sum & 3];
            }

            v[0] = y;
            v[1] = z;
        }

        /// <summary>
        /// Formats the key to be appropriate for this algorithm.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="formattedKey">Formatted key.</param>
        /// <returns>Success.</returns>
        /// <remarks>So, converts the string to an array of UInt32.</remarks>
        private bool FormatKey(string key, uint[] formattedKey)
        {
            int length = key.Length;
            if (length == 0)
                return false;

            // pad with spaces up to 16 chars, then trim to 16 chars (max size)
            int spacesToPad = length < 16 ? 16 - length : 0;
            for (int i = 0; i < spacesToPad; i++)
            {
                key += ' ';
            }
            // Keys are padded with spaces and cut to 16 characters. So "secret" becomes "secret"
            // plus ten spaces, and keys that differ only after the 16th character, or only by
            // trailing spaces up to 16, give the same key.
            key = key.Substring(0, 16);

            // get the "new" length
            length = key.Length;

            // now convert the key back into four 4 byte [u]ints
            int k = 0;
            for (int i = 0; i < length; i += 4)
            {
                // grab 4 characters, convert them to a 4-byte number
                formattedKey[k++] = ConvertStringToUInt(key.Substring(i, 4).ToCharArray());
            }

            return true;
        }

        /// <summary>
        /// Converts UInt32 to string.
        /// </summary>
        /// <param name="input">Input value of type UInt32.</param>
        /// <param name="array">Array to convert to.</param>
        /// <param name="arraySize">The size of input array.</param>
        private void ConvertUIntToString(UInt32 input, char[] array, Int64 arraySize)
        {
            if (arraySize < 4 || array.Length == 0)
            {
                throw new TeaEncryptionException(Settings.GetString("Error_DecryptError"));
            }
            // Little-endian byte order, the inverse of ConvertStringToUInt, so each output char
            // holds a value from 0 to 255.
            array[0] = (char)(input & 0xFF);
            array[1] = (char)((input >> 8) & 0xFF);
            array[2] = (char)((input >> 16) & 0xFF);
            array[3] = (char)((input >> 24) & 0xFF);
        }

        /// <summary>
        /// Converts string to UInt32.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>UInt32 value.</returns>
        private UInt32 ConvertStringToUInt(char[] input)
        {
            if (input.Length == 0)
            {
                throw new TeaEncryptionException(Settings.GetString("Error_DecryptError"));
            }
            UInt32 ret;
            // Only the low byte of each character counts, stored little-endian, with input[0] as
            // the lowest byte. Key characters above 0xFF therefore lose their high byte. The input
            // needs at least four elements.
            ret = (UInt32)(input[0] & 0xFF);
            ret |= (UInt32)((input[1] << 8) & 0xFF00);
            ret |= (UInt32)((input[2] << 16) & 0xFF0000);
            ret |= (UInt32)((input[3] << 24) & 0xFF000000);
            return ret;
        }
    }

    #endregion
}
