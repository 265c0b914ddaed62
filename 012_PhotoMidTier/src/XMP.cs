/*
 * Wraps a native XMP library, loaded from xmp.dll with the cdecl calling convention, to read and
 * write IPTC metadata in image files. A caller opens a file to get a handle, passes that handle to
 * the read, set, append and delete wrappers, and then closes it with CloseXMPFile. The native
 * functions signal success by returning 1, and the wrappers turn that into bool results or into
 * empty and null values. Strings cross the boundary as ANSI, so property values are re-encoded to
 * and from UTF-8 around each call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using PhotoGlobals;


namespace PhotoMidTier
{
	/// <summary>
	/// Summary description for XMP.
	/// </summary>
	class XMP
	{
	/// <summary>
	/// This is a bare file name, so the library is located by the normal DLL search at the first
	/// call into any of these imports.
	/// </summary>
	private const string dllPath = @"xmp.dll"; 

	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _OpenXMPFile([MarshalAs(UnmanagedType.LPStr)]string file, out System.IntPtr result);

	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern void _CloseXMPFile(System.IntPtr file);

	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _ReadIPTCProperty
	   (System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string propName, 
	   out System.IntPtr result);

	[DllImport(dllPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _CountArrayItems
	   (
	   System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string propName); 


	[DllImport(dllPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _ReadIPTCArrayProperty
	   (
	   System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string propName, 
	   int indx,
	   out System.IntPtr propValue);

	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _SetIPTCProperty
	   (System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string propName, 
	   [MarshalAs(UnmanagedType.LPStr)]string propValue);

	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _AppendIPTCArray
	   (System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string arrName, 
	   [MarshalAs(UnmanagedType.LPStr)]string propValue);
 
	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _AppendIPTCSeqArray
	   (System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string arrName, 
	   [MarshalAs(UnmanagedType.LPStr)]string propValue);


	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _AppendIPTCAltArray
	   (System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string arrName, 
	   [MarshalAs(UnmanagedType.LPStr)]string propValue);

	[DllImport(dllPath, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern int _DeleteIPTCProperty
	   (System.IntPtr file, 
	   [MarshalAs(UnmanagedType.LPStr)]string schemaNS, 
	   [MarshalAs(UnmanagedType.LPStr)]string propName);



	// functions
	public static IntPtr OpenXMPFile(string fileName)
	{
		IntPtr ret;
		// Any return other than 1 yields IntPtr.Zero, which must be checked before the handle is
		// used.
		if (_OpenXMPFile(fileName, out ret)==1) return ret; 
		else return IntPtr.Zero;
	}

	public static void CloseXMPFile(IntPtr file)
	{
		_CloseXMPFile(file);
	}

	public static string StrFromUtf8(string utf8)
	{
		// Takes the ANSI string the marshaller built from the native UTF-8 bytes, turns it back
		// into those bytes through the default code page, and decodes them as UTF-8.
		byte[] b1 = Encoding.Default.GetBytes(utf8);
		byte[] b2 = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, b1);
		return Encoding.Unicode.GetString(b2);
	}

	public static string StrFromPtr(IntPtr p)
	{
		return StrFromUtf8(Marshal.PtrToStringAnsi(p));
	}

	public static string Utf8FromStr(string s)
	{
		// Reverses StrFromUtf8: the UTF-8 bytes are dressed as default-code-page characters, so
		// the ANSI marshalling hands those UTF-8 bytes to the native side.
		byte[] b1 = Encoding.Unicode.GetBytes(s);
		byte[] b2 = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, b1);
		return Encoding.Default.GetString(b2);
	}


	public static string ReadIPTCProperty(IntPtr file, string schemaNS, string propName)
	{
		string strRtn = "";
		try
		{
			IntPtr ptr;
			// A return other than 1 leaves the empty string. Any exception is logged and also
			// returns the empty string.
			if (_ReadIPTCProperty(file, schemaNS, propName, out ptr)==1)
			{
				strRtn = StrFromPtr(ptr);
			}
		}
		catch (Exception e)
		{
			DBGLogging.Log("Exception in IPTCMetaData.ReadIPTCProperty().  Message: " + e.Message);

		}
		return strRtn;
		
	}

	public static string[] ReadIPTCPropertyArray(IntPtr file, string schemaNS, string propName)
	{
		string[] ary = null;

		// A count of zero or less returns null, not an empty array.
		int cnt = _CountArrayItems(file, schemaNS, propName);

		if (cnt>0) 
		{
			ary = new string[cnt];
			IntPtr ptr;
			for (int i=0; i<cnt;i++)
			{
				// The native index is one-based: for three items, indexes 1, 2 and 3 fill ary[0]
				// through ary[2].
				_ReadIPTCArrayProperty(file, schemaNS, propName, i+1, out ptr);
				ary[i] = StrFromPtr(ptr);
			}
		}

		return ary;
	
	}

	public static bool SetIPTCProperty(IntPtr file, string schemaNS, string propName, string propValue)
	{
		// Only the value is converted to UTF-8; the namespace and property name pass through as
		// plain ANSI.
		return _SetIPTCProperty(file, schemaNS, propName, Utf8FromStr(propValue))==1;
	}
	// The array type decides to which kind of array the values are appended
	public static bool SetIPTCArrayProperty(IntPtr file, string schemaNS, string arrName, string[] arrValues, int arrType)
	{
		// An empty array returns true with nothing appended, and a null array throws on Length.
		bool ret = true;

		if (arrValues.Length > 0)
		{ 
			for (int i=0; i<arrValues.Length; i++)
			{
				string temp = Utf8FromStr(arrValues[i]);
				// Type 0 uses the plain append, 1 uses the Seq append, and any other value uses
				// the Alt append.
				switch (arrType)
				{
					case 0:
						// Because && short-circuits, once one append fails the later values are
						// never sent to the native side and the result stays false.
						ret = ret && (_AppendIPTCArray(file, schemaNS, arrName, temp)==1);
					break;

					case 1:
					ret = ret && (_AppendIPTCSeqArray(file, schemaNS, arrName, temp)==1);
					break;

					default:
						ret = ret && (_AppendIPTCAltArray(file, schemaNS, arrName, temp)==1);
						break;
				}
			}
		}

		return ret;
	}

	public static bool DeleteIPTCProperty(IntPtr file, string schemaNS, string propName)
	{
		return _DeleteIPTCProperty(file, schemaNS, propName)==1;
	}


	} // Class
} // Namespace
