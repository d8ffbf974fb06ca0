/*
 * Validates a license key and site text through the native wrapper and keeps the outcome in
 * returnCode, message, trialFlags, period and serial. Keys are persisted to license.key under the
 * common application data directory, with the key on line one and the site on line two. An HKLM
 * subkey supplies the encoded install date used for system-date trials and holds a SHA-256 marker
 * for keys already found expired. ReadFromFile, SetLicense and CheckLicense each store key and
 * site and then run checkLicense; the properties only read the state that call leaves behind.
 * CurrentLicense is a lazily created shared instance, separate from any instance a caller creates
 * with new.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Quest.LogReader.SqlServer.Enterprise.License
{
    public class LicenseCheck
    {
        #region enum TrialType
        /// <summary>
        /// Bit values read from option 1 of the key into trialFlags. They are powers of two so they
        /// can combine, and each is tested with a mask in the Is* properties.
        /// </summary>
        public enum TrialType
        {
            Trial   = 1,
            SysDate = 2,
            Override = 4,
            TERM = 8
        }
        #endregion

        #region Constants
        private const uint productNumber = 170; 
        private const uint productVersion = 0; 
       
        /// <summary>
        /// Built once, when the type is initialized, from Settings.CommonAppDataDirectory. Every
        /// file read and write in this class uses this path.
        /// </summary>
        private static string licenseFileName = Settings.CommonAppDataDirectory + "\\" + "license.key";

        /// <summary>
        /// Number of days a system-date trial lasts, counted from the decoded install date.
        /// </summary>
        private const int c_trialLimit = 30; // 30 days
        #endregion

        #region Static fields
        protected static LicenseCheck currentLicense = null;
        #endregion
       
        #region Fields
        private string key;
        private string site;
        private int trialFlags;
        private uint period;
        /// <summary>
        /// The capacity of 1024 matches the msg_len passed to the native check. The builder is
        /// cleared before every rewrite so that messages do not pile up.
        /// </summary>
        private StringBuilder message = new StringBuilder(1024);
        private bool licenseSet = false;
        private string serial;
        /// <summary>
        /// Returned by LicenseConnectionCount and never reassigned in this class.
        /// </summary>
        int connectionCount = 5;  // default count of connections
        /// <summary>
        /// Starts at LICENSE_FAIL, so Unavailable is true and LicenseValid is false until a check
        /// has run.
        /// </summary>
        LicenceReturnCode returnCode = LicenceReturnCode.LICENSE_FAIL;
        public event EventHandler ValidLicenseEntered; 
        #endregion

        #region Properties

        #region Static properties
        /// <summary>
        /// The instance is created on first access with default state and holds no checked key
        /// until ReadFromFile or SetLicense is called on it.
        /// </summary>
        public static LicenseCheck CurrentLicense
        {
            get
            {
                if (currentLicense == null)
                {
                     currentLicense = new LicenseCheck();
                }
                return currentLicense;
            }
        }

    /// <summary>
    /// Uses a fresh instance, so only the registry install date matters. getSysDatePeriod catches
    /// its own errors and returns 0, so an expired or undecodable date gives daysLeft 0 together
    /// with LICENSE_OK. The catch here covers only what escapes that call.
    /// </summary>
    public static LicenceReturnCode GetLicenseStatus(ref int daysLeft)
    {
    	try
    	{
    		LicenseCheck lc = new LicenseCheck();
    		daysLeft = Convert.ToInt32(lc.getSysDatePeriod());
    		return LicenceReturnCode.LICENSE_OK;
    	}
    	catch
    	{
    			return LicenceReturnCode.LICENSE_BAD_DATE;
    	}
    }
        #endregion
    
        /// <summary>
        /// True only while returnCode is LICENSE_FAIL, that is before any check, or after a native
        /// failure or an exception in checkLicense.
        /// </summary>
        public bool Unavailable
        {
            get
            {
                return returnCode == LicenceReturnCode.LICENSE_FAIL;
            }
        }
        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE; the value-name properties below name entries inside it.
        /// </summary>
        public static string RegistryLicenseKey { get { return "Software\\Quest Software\\SQLLR\\"; } }
        public static string RegistryInstallDateValue { get { return "ProductCode"; } }
        public static string RegistryExpiredValue { get { return "LcxpTo"; } }
        public static string RegistryFirstExecuteValue { get { return "FirstExecute"; } }

        public LicenseCheck()
        {
        }

        #endregion


        #region Methods
        /// <summary>
        /// Returns the second line of the license file. The result is an empty string when the file
        /// is missing or the read throws, and null when the file has fewer than two lines, because
        /// ReadLine then returns null.
        /// </summary>
        internal static string LicenseGetSiteMessageFromFile()
        {
            string val = string.Empty;
            StreamReader sr = null;
            try
            {
                if (File.Exists(licenseFileName))
                {
                    sr = new StreamReader(licenseFileName);
                    sr.ReadLine();
                    val = sr.ReadLine();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                Settings.WriteLog(ex, false);
            }

            return val;
        }
      
    	/// <summary>
    	/// Returns the first line, with the same empty-string and null cases as the site reader.
    	/// </summary>
    	internal static string LicenseGetKeyFromFile()
		{
            string val = string.Empty;
			StreamReader sr = null;
            try
            {
                if (File.Exists(licenseFileName))
                {
                    sr = new StreamReader(licenseFileName);
                    val = sr.ReadLine();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                Settings.WriteLog(ex, false);
            }

            return val;
		}

        /// <summary>
        /// key and site are cleared first, so a missing file leaves nothing loaded. The method
        /// returns false for a missing file, an empty key, an exception, or a check that ends in
        /// LICENSE_FAIL or LICENSE_BAD_DATE. With an empty key, checkLicense is skipped and
        /// returnCode keeps its earlier value.
        /// </summary>
        public bool ReadFromFile()
        {
            bool ret = true;
            
            this.key = null;
            this.site = null;

            try
            {
                if (File.Exists(licenseFileName))
                {
                    StreamReader sr = new StreamReader(licenseFileName);
                    this.key = sr.ReadLine();
                    this.site = sr.ReadLine();
                    sr.Close();
                    
                    if (this.key == null || this.key == "")
                    {
                        ret = false;
                    }
                    else
                    {
                        checkLicense();
                    }
                    
                    // setKeyExpired hashes this.key, which checkLicense has already cut to the
                    // part before the first dash. That is the same form checkKeyWasExpired hashes
                    // later, so the stored marker matches on the next check.
                    if (returnCode == LicenceReturnCode.LICENSE_BAD_DATE)
                    {
                        setKeyExpired();
                        ret = false;
                    }

                    if (returnCode == LicenceReturnCode.LICENSE_FAIL)
                    {
                    	ret = false;
                    }
                    
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// licenseSet is set before the check, even if the check fails. The file is overwritten
        /// only when the check passes. It receives the key argument as passed, dash-separated parts
        /// included, while this.key holds the trimmed form. A write failure propagates to the
        /// caller.
        /// </summary>
        public void SetLicense(string key, string site)
        {
            licenseSet = true;

            this.key = key;
            this.site = site;

            checkLicense();
            
            if (LicenseValid)
            {
                try
                    {
                        StreamWriter sw = new StreamWriter(licenseFileName, false);
                        sw.WriteLine(key);
                        sw.WriteLine(site);
                        sw.Close();
                    }
                    catch (Exception exc)
                    {
                        throw exc;
                    }
                    
                    
            }
        }

        /// <summary>
        /// Runs the check without writing the file or setting licenseSet; the result equals
        /// LicenseValid afterwards.
        /// </summary>
        public bool CheckLicense(string key, string site)
        {
            this.key = key;
            this.site = site;
            return checkLicense();
        }

        /// <summary>
        /// Decodes the registry value by splitting it on '.' and using fields 1, 3 and 5, each
        /// offset by the fields decoded before it. For example, 48, 30 and 50 give year 24, month
        /// 30-24=6 and day 50-6-24=20, which becomes 20 June 2024. A missing value, too few fields,
        /// non-numeric text or an impossible date sets BAD_DATE and returns 0.
        /// </summary>
        internal uint getSysDatePeriod()
        {
            String firstExecute = null;
            int firstYear, firstMonth, firstDay;
            DateTime startDate;
            TimeSpan diff;
            try
            {
                    firstExecute = RegistryHelper.GetValue("HKEY_LOCAL_MACHINE\\" + RegistryLicenseKey, RegistryInstallDateValue).ToString();
                
                    String[] parts = firstExecute.Split(new char[] {'.'});
                    
                    firstYear  = Convert.ToInt32(parts[1]) / 2;
                    firstMonth = Convert.ToInt32(parts[3]) - firstYear;
                    firstDay   = Convert.ToInt32(parts[5]) - firstMonth - firstYear;
                    // Two-digit years 80 to 99 map to the 1900s and anything lower maps to the
                    // 2000s.
                    firstYear  += (firstYear >= 80) ? 1900 : 2000;
                    startDate = new DateTime(firstYear, firstMonth, firstDay);
                
                    diff = System.DateTime.Now.Subtract(startDate);
                
            }
            catch
            {
                returnCode = LicenceReturnCode.LICENSE_BAD_DATE;
                message.Remove(0, message.Length);
                message.Append(Settings.GetString("License_BadType"));
                return 0;
            }
            // Past 30 days the method sets BAD_DATE and returns 0. Otherwise it returns 30 minus
            // the whole days elapsed: 12.7 days gives 18, and exactly 30.0 days returns 0 without
            // setting BAD_DATE.
            if (diff.TotalDays > c_trialLimit)
            {
            	returnCode = LicenceReturnCode.LICENSE_BAD_DATE;
     		    message.Remove(0, message.Length);
            	message.Append(Settings.GetString("License_KeyExpired"));
            	return 0;
            }
            return (uint)(c_trialLimit - Math.Floor(diff.TotalDays));
        }

        /// <summary>
        /// When a dash appears after position 0, serial becomes the text between the first and last
        /// dash and key is cut before the first dash, so "ABC-123-X" gives serial "123" and key
        /// "ABC". With only one dash the Substring length is -1 and throws; serial becomes null and
        /// key stays whole. Because the trimmed key is stored back, running the check again on the
        /// same instance finds no dash and clears serial.
        /// </summary>
        private bool checkLicense()
        {
            int index = 0;
            if (key != null)
            {
                if ((index = key.IndexOf("-")) > 0)
                {
                    try
                    {
                        this.serial = key.Substring(index + 1, key.LastIndexOf("-") - index - 1);
                        key = key.Substring(0, index);
                    }
                    catch
                    {
                        this.serial = null;
                    }
                }
                else
                {
                    this.serial = null;
                }
    
                try
                {
                    this.trialFlags = 0;
                    this.period = 0;
                    int d = 8465;
                    uint product_number, product_version;
                    message.Remove(0, message.Length);
                    uint ver;
                    // Only the Msg0 variant is used. message is cleared just before it so that
                    // native code writes into an empty buffer of capacity 1024.
                    returnCode = CPAWrapper.LicenseCheckAndErrorMsg0(
                    key, site, productNumber, out ver, 
                    message, 1024, ref d);

                    // Flags are read before the outcome is decided; any exception leaves them at
                    // 0, which makes every trial property false.
                    try
                    {
                        CPAWrapper.GetOption(key, 1, out trialFlags);
                    }
                    catch 
                    {
                        trialFlags = 0;
                    }

                    // period is computed only for an OK or expired result and otherwise stays 0.
                    if (returnCode == 0 || IsExpired)
                    {
                        CPAWrapper.GetOption(key, 1, out trialFlags);

                        // The system-date path can itself set BAD_DATE. On the native path a
                        // period of 0 is left as is; when the current day exceeds the period, the
                        // uint subtraction wraps to a large value instead of going negative.
                        if (IsTrialSysDate)
                        {
                            this.period = getSysDatePeriod();
                        }
                        else
                        {
                            CPAWrapper.LicenseInfo(key, out product_number, out product_version, out period);
                            if (period != 0)
                            {
                                period -= CPAWrapper.LicenseCurrentDay();
                            }
                        }


                    	// If the native check accepted the key but the registry marker matches its
                    	// hash, the result is downgraded to BAD_DATE with the expired message.
                    	if (returnCode == 0 && checkKeyWasExpired())
						{
							message.Remove(0, message.Length);
     						message.Append(Settings.GetString("License_KeyExpired"));
							returnCode = LicenceReturnCode.LICENSE_BAD_DATE;
						} 
                    }
                }
                catch
                {
                    // Any exception, including a failure to load the native library, ends as
                    // LICENSE_FAIL with the corrupted-license message.
                    message.Remove(0, message.Length);
                    message.Append(Settings.GetString("License_Corrupted"));
                    returnCode = LicenceReturnCode.LICENSE_FAIL;
                }
            }

            return returnCode == LicenceReturnCode.LICENSE_OK;
        }
        
        /// <summary>
        /// Opens the subkey read-only and creates it if it is absent. It compares the stored bytes
        /// with the SHA-256 hash of the key's ASCII bytes, rendering both as ASCII strings, and
        /// returns true on a match. Any exception, such as denied access or a value that is not a
        /// byte array, gives false.
        /// </summary>
        private bool checkKeyWasExpired()
		{
			try
			{
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(RegistryLicenseKey);
                if (rk == null)
                {
                    rk = Registry.LocalMachine.CreateSubKey(RegistryLicenseKey);
                }
                object val = rk.GetValue(RegistryExpiredValue);
                if (val != null)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    byte[] inputBytes;
                        
                    System.Security.Cryptography.HashAlgorithm sha;
                    sha = new System.Security.Cryptography.SHA256Managed();

                    inputBytes = sha.ComputeHash(encoding.GetBytes(key));

                    if (encoding.GetString((byte[])val) == 
                        encoding.GetString(inputBytes))
                    {
						return true;
                    }
                }
                rk.Close();
			}
			catch
			{
			}
			return false;
		}
        
        /// <summary>
        /// Stores the SHA-256 hash of the current key's ASCII bytes as a binary value, which needs
        /// write access to HKEY_LOCAL_MACHINE. Failures, including a null key, are printed to the
        /// console and not rethrown, so the caller cannot tell whether the marker was written.
        /// </summary>
        internal void setKeyExpired()
        {
            try	
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(RegistryLicenseKey, true);
                if (rk == null)
                {
                    Registry.LocalMachine.CreateSubKey(RegistryLicenseKey);
                    rk = Registry.LocalMachine.OpenSubKey(RegistryLicenseKey, true);
                }
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] inputBytes;

                System.Security.Cryptography.HashAlgorithm sha;
                sha = new System.Security.Cryptography.SHA256Managed();

                inputBytes = sha.ComputeHash(encoding.GetBytes(key));
                rk.SetValue(RegistryExpiredValue, inputBytes);
                rk.Close();
            }
            catch(Exception e)
            {
				Console.WriteLine("{0}", e.Message);
            }
            
        }

        // Get string from Settings
        private string GetResStr(string key)
        {
            return Settings.GetString(key);
        }
        #endregion


        #region Public Properties
        public bool LicenseValid
        {
			get
            {
                return this.returnCode == LicenceReturnCode.LICENSE_OK;
            }
        }

        public uint Period
        {
			get
            {
                return this.period;
            }
        }

        public string ErrorMessage
        {
			get
            {
                return this.message.ToString();
            }
        }

        public string Key
        {
            get
            {
            return this.key;
            }
        }

        public string Site
        {
			get
            {
                return this.site;
            }
        }

        /// <summary>
        /// Fixed at 9999 whatever the key says; the connectionCount field is exposed separately
        /// through LicenseConnectionCount.
        /// </summary>
        public int ConnectionCount
        {
        get
        {
        return 9999; // means license for unlimited @ number of connections
        }
        }

        public int LicenseConnectionCount
        {
        get
        {
        return this.connectionCount;
        }
        }

        public bool LicenseSet
        {
            get
            {
                return this.licenseSet;
            }
        }

		public bool IsTrial
		{
			get
			{
				return (trialFlags & (int)TrialType.Trial) == (int)TrialType.Trial;
			}
		}
		
		/// <summary>
		/// Which bit means override depends on serial: with no serial it is 4, with a serial it is
		/// 2, and the Trial bit is also required. For example, flags 5 with no serial gives true.
		/// </summary>
		public bool IsTrialOverride
		{
            get
			{
				TrialType Trial = (serial == null) ? TrialType.Override : TrialType.SysDate;
				return IsTrial && ((trialFlags & (int)Trial) == (int)Trial);
			}
		}

		/// <summary>
		/// The mirror of IsTrialOverride: with no serial it tests bit 2, with a serial bit 4, and
		/// it does not require the Trial bit. Flags 2 with no serial therefore send checkLicense
		/// down the registry-date path.
		/// </summary>
		public bool IsTrialSysDate
		{
            get
			{
				TrialType Trial = (serial == null) ? TrialType.SysDate : TrialType.Override;
				return (trialFlags & (int)Trial) == (int)Trial;
			}
		}

        public bool IsTrialTERM
        {
            get
            {
                return (trialFlags & (int)TrialType.TERM) == (int)TrialType.TERM;
            }
        }

		public bool IsExpired
		{
            get
            {
                return returnCode == LicenceReturnCode.LICENSE_BAD_DATE;
            }
		}

        public string Serial
        {
            get
            {
                return serial;
            }
        }
        /// <summary>
        /// A non-trial key without TERM gives an empty string, and TERM gives days left. A trial
        /// kind whose own Period is positive gives trial days. Both day counts are formatted from
        /// CurrentLicense.Period, which differs from this.Period when this instance is not the
        /// shared one.
        /// </summary>
        public string RegistrationLineText
    	{
			get 
			{
		        string tStr = null;
		        if (! IsTrial && !IsTrialOverride && !IsTrialSysDate)
		        {
		        	if(!IsTrialTERM)
		        		tStr = string.Empty;
		            else
		            	tStr = Settings.GetString("License_DaysLeft", LicenseCheck.CurrentLicense.Period);
			    }
		        else if (this.Period > 0) 
		            tStr = Settings.GetString("License_DaysTrial", LicenseCheck.CurrentLicense.Period);
	            else 
		           tStr = Settings.GetString("License_Expired"); 
		           
		        return tStr;
			}
        }
        #endregion
    }
}
