/*
 * Declares the P/Invoke bindings to a native licensing library, together with the structures and
 * the return-code enum that those entry points exchange. Most entry points are exposed directly as
 * public static externs. Three of them (machine info, environment lookup and hashing) are reached
 * only through managed wrappers. Those wrappers check their input or allocate fixed-size
 * StringBuilder buffers, then turn the filled buffers into strings. The key-check entry points all
 * take the same leading arguments: key and customer as ANSI strings, a product number, an out
 * version and an int passed by reference.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Quest.LogReader.SqlServer.Enterprise.License
{
    #region Structures and enums
    /// <summary>
    /// Sequential layout makes the marshaler lay the fields out in declaration order, so the order
    /// here must match the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct license_machine_info_element_t
	{
        public uint id;
        public uint flags;
        public int size;
        public byte[] data;
	};

    /// <summary>
    /// The members take consecutive values from 0, so each one must sit at the same position as the
    /// matching native return code; inserting or reordering a member shifts every code after it.
    /// </summary>
    public enum LicenceReturnCode  
    {
        LICENSE_OK = 0,
        LICENSE_FAIL,
        LICENSE_BAD_PRODUCT,
        LICENSE_BAD_DATE,
        LICENSE_BAD_MACHINE,
        LICENSE_APP_USER_CONFLICT,
        LICENSE_BAD_CODE,
        LICENSE_BAD_TYPE,
        LICENSE_BAD_DATE_GET,
        LICENSE_BAD_READ,
        LICENSE_BAD_OPTIONS,
        LICENSE_BAD_DIR,
        LICENSE_SHORT_BUFFER,
        LICENSE_USER_CANCEL,
        LICENSE_NO_PRODUCT_INSTALLED,
        LICENSE_PRODUCT_UNAVAILABLE
    };

    /// <summary>
    /// With CharSet.Ansi, both string fields marshal as ANSI character pointers. The two flags are
    /// int rather than bool so that their width matches a native int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct license_code_info_t
    {
        
        public string Name;       
        public int Code;   
        public string Description;       
        public int IsNotFatal;       
        public int IndefiniteIsGood;       
    };
    #endregion

    public class CPAWrapper
    {
        #region License id constant
        public const int LICENSE_FROM_ENV = 0;
        #endregion
        public static string LICENSE_ENV_KEY
        {
            get
            {
                return "QUEST_LICENSE_KEY";
            }
        }
        public static string LICENSE_ENV_CUSTOMER
        { 
            get
            {
                return "QUEST_LICENSE_CUSTOMER";
            }
        }

       #region Imports

        /// <summary>
        /// Kept private so that callers must go through LicenseGetMachInfo, which enforces the
        /// array length.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OOO00O0O000OO0lIlIIlllIlIIIIl")]
        private static extern LicenceReturnCode m_LicenseGetMachInfo(license_machine_info_element_t[] elements);
        /// <summary>
        /// The native call receives the array with no length argument, so the element count is
        /// fixed at 7 here and any other length throws before the call. A null array throws
        /// NullReferenceException at the Length check.
        /// </summary>
        public static LicenceReturnCode LicenseGetMachInfo(license_machine_info_element_t[] elements)
        {
            if (elements.Length != 7)
            {
                throw new Exception("Count of array should be 7");
            }

            return m_LicenseGetMachInfo(elements);
        }
        
        /// <summary>
        /// Reads one numeric option, chosen by id, out of an encrypted key. LicenseCheck reads
        /// option 1 as its trial flags.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O000O00000OO000OIIlIllIIlllllIl")]
        public static extern LicenceReturnCode GetOption(string encrypted_key, int id, out int Value);
        
        /// <summary>
        /// Has the same signature as GetNext; both report the matched id, its value and a pos
        /// through out parameters.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OO0OOOOO000O0000IIIIlIIIlIIIIlI")]
        public static extern LicenceReturnCode GetFirst(string encrypted_key, int id, out int got_id, out int Value, out int pos);
        
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OOOO00OOO0000OOOllllllllIlIlIlI")]
        public static extern LicenceReturnCode GetNext(string encrypted_key, int id, out int got_id, out int Value, out int pos);
		
        /// <summary>
        /// The five LicenseCheck variants share one signature. The int d is passed by reference, so
        /// native code can both read it and write it back.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OOOOO00O000OO0lIIIIllllllIIIl")]
        public static extern LicenceReturnCode LicenseCheck0(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, ref int d );
		
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OOOOO000000OO0lIIIIlllIlIIIIl")]
        public static extern LicenceReturnCode LicenseCheck1(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, ref int d);
        
        
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OOO0O00O0000O0lIIIIllIlIllIIl")]
        public static extern LicenceReturnCode LicenseCheck2(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, ref int d);
        
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OOO0O00O0O0O00lIIlIllIlllIIIl")]
        public static extern LicenceReturnCode LicenseCheck3(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, ref int d);
        
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OO0OO0OO000OO0lIIIIlllllIIIIl")]
        public static extern LicenceReturnCode LicenseCheck4(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, ref int d);
  
        /// <summary>
        /// The AndErrorMsg variants add a caller-allocated StringBuilder and its length, and native
        /// code writes its message into that buffer. msg_len must not exceed the builder's
        /// capacity; LicenseCheck passes a builder of capacity 1024 together with 1024.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OOO0O0O00OOO00O0IlllIIlllIIlIll")]
        public static extern LicenceReturnCode LicenseCheckAndErrorMsg0(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, 
            StringBuilder msg, int msg_len, ref int d);

        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OOO0O0O00O0O00O0IlllIIlIlIIlIll")]
        public static extern LicenceReturnCode LicenseCheckAndErrorMsg1(
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, 
            StringBuilder msg, int msg_len, ref int d);

        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OOO0O0OO0O0O00O0IlllIIllIIllIll")]
        public static extern LicenceReturnCode LicenseCheckAndErrorMsg2(
             [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
             [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
             uint product_number, out uint product_version, 
             StringBuilder msg, int msg_len, ref int d);

        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OOO000O00OO000O0IllIlIlIlIlIIll")]
        public static extern LicenceReturnCode LicenseCheckAndErrorMsg3( 
            [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
            [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
            uint product_number, out uint product_version, 
            StringBuilder msg, int msg_len, ref int d);

        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OOOOO0OO0OOOO0O0IlIlIIlIlIllIll")]
        public static extern LicenceReturnCode LicenseCheckAndErrorMsg4(
           [MarshalAs(UnmanagedType.LPStr)] String encrypted_key, 
           [MarshalAs(UnmanagedType.LPStr)] String customer_name, 
           uint product_number, out uint product_version, 
           StringBuilder msg, int msg_len, ref int d);
        
        /// <summary>
        /// Fills a license_code_info_t for the given code through an out structure; the strings in
        /// it are marshaled as ANSI.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OO0OOO0OOO00OOOOllIlllIlIlIIllI")]
        public static extern LicenceReturnCode LicenseTranslateCode(
            LicenceReturnCode code, out license_code_info_t ci);
        
        /// <summary>
        /// Returns product number, version and period for a key. LicenseCheck subtracts
        /// LicenseCurrentDay from a nonzero period to get the days remaining.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OO0OOO0OOO000OO0llIIIIIlIlIIlII")]
        public static extern LicenceReturnCode LicenseInfo(
            string encrypted_key, out uint product_number,
            out uint product_version, out uint period);
        
        /// <summary>
        /// Private; reached only through LicenseGetEnv, which supplies the buffers.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0O0O000O0O0OO0OIlllIIlIIlIlIll")]
        private static extern LicenceReturnCode m_LicenseGetEnv( 
            StringBuilder key_buf, int buf_sz, 
            StringBuilder cust_buf, int cust_buf_sz,
            uint product_number);


        /// <summary>
        /// Allocates two buffers of capacity 256 and passes 256 as each size. Both are converted to
        /// strings whatever the return code, so on failure Key and Customer hold whatever native
        /// code wrote, or empty strings if it wrote nothing.
        /// </summary>
        public static LicenceReturnCode LicenseGetEnv(out string Key, out string Customer, uint ProductNumber)
        {
            StringBuilder keyBuf = new StringBuilder(256);
            StringBuilder custBuf = new StringBuilder(256);

            LicenceReturnCode ret = m_LicenseGetEnv(keyBuf, 256, custBuf, 256, ProductNumber);
            Key = keyBuf.ToString();
            Customer = custBuf.ToString();
            return ret;
        }
        
        /// <summary>
        /// LicenseCheck subtracts this value from the period returned by LicenseInfo, so both are
        /// counted on the same day scale.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "OO0OOOOO0O000OO0llIIllIIIlIllII")]
        public static extern uint LicenseCurrentDay();

        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0OOO00O0OO0O0O0lIlIIllIlIIIIIl")]
        public static extern uint LicenseGetChecksum(
            [MarshalAs(UnmanagedType.LPStr)] String String);

        /// <summary>
        /// Private; reached only through HashBuffer, which sizes the output buffer.
        /// </summary>
        [DllImport("Quest.LogReader.SqlServer.Resources.dll", EntryPoint = "O0O0000OO0O00O0OIllllIlIIlIlIIl")]
        private static extern int m_HashBuffer(
            string str, int len,
            StringBuilder outstr);
        
        /// <summary>
        /// Passes Buffer.Length, counted in characters, as len, and discards the int result. The
        /// output builder has capacity 16. A null Buffer throws NullReferenceException before the
        /// native call.
        /// </summary>
        public static string HashBuffer(string Buffer)
        {
            StringBuilder OutStr = new StringBuilder(16);
            m_HashBuffer(Buffer, Buffer.Length, OutStr);
            return OutStr.ToString();
        }
        #endregion

    };
}
