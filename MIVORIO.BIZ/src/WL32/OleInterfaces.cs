/*
 * Declares late-bound COM wrappers, one per record kind. Every interface is IDispatch-only, so
 * each call goes through IDispatch::Invoke with its DispId, and the .NET method names and
 * declaration order do not matter. Access works like a cursor: position with ReadFirstRec or
 * FindRecord, advance with ReadNextRec or FindNextRecord while they return true, and read fields
 * of the current record by index. GetTFeld returns strings, GetNFeld numbers and GetDFeld DateTime
 * values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WL32
{
    #region Interface Wrappers

	/// <summary>
	/// The Guid must equal the interface ID that the COM server registers, or a cast to this
	/// interface fails.
	/// </summary>
	[Guid("33923785-7d3e-11d2-8a12-000001419476")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOleKinder
	{
		/// <summary>
		/// objPers is marshalled as IDispatch, so it must be a COM automation object, and strName
		/// goes as a BSTR.
		/// </summary>
		[DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool FindRecord([MarshalAs(UnmanagedType.IDispatch)] object objPers, [MarshalAs(UnmanagedType.BStr)] string strName);
		[DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool FindNextRecord();
		[DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTFeld(short iIndex);
		/// <summary>
		/// The DispIds here are 3, 5, 6 and 8. Each must equal the server's number for that member,
		/// because a wrong number calls a different member or fails at run time.
		/// </summary>
		[DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        DateTime GetDFeld(short iIndex);
	}

	[Guid("1c237662-43bc-11d1-ab97-0040051994ad")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOlePers
	{
		[DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ReadFirstRec(short iSortierung);
		[DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ReadNextRec(short iSortierung);
		/// <summary>
		/// UnmanagedType.Struct sends SuchBegriff as a VARIANT, so the search value can be a string
		/// or a number. iIndex is a 16-bit short.
		/// </summary>
		[DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool FindRecord([MarshalAs(UnmanagedType.Struct)] object SuchBegriff, short iIndex);
		[DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTFeld(short iIndex);
		[DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double GetNFeld(short iIndex);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        DateTime GetDFeld(short iIndex);
	}

	[Guid("b52096c2-10b8-11d2-acef-0040051994ad")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOleNationalitaet
	{
		/// <summary>
		/// Here GetTFeld is DispId 3 and ReadFirstRec is 4, unlike in IOlePers, because DispIds
		/// belong to each interface and are never shared.
		/// </summary>
		[DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTFeld(short iIndex);
		[DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ReadFirstRec(short iIndex);
		[DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ReadNextRec(short iIndex);
	}

	[Guid("8d760dd2-4ea0-11d1-abad-0040051994ad")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOleLohnart
	{
		[DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool FindRecord(int LoaSchluessel);
		[DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTFeld(short Index);
		[DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ReadFirstRec(short iIndex);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ReadNextRec(short iIndex);
        /// <summary>
        /// Unlike IOlePers.GetNFeld, this one returns an int, and GetEigenschaft below returns a
        /// bool for each index.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetNFeld(short iIndex);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetEigenschaft(short iIndex);
	}

	[Guid("302a7383-0458-11d3-b34c-0080c82be173")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOleFirma
	{
		/// <summary>
		/// This interface can read only text fields and offers no way to move between records.
		/// </summary>
		[DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTFeld(short iFeld);
	}

	[Guid("e50bd632-4b84-11d1-aba9-0040051994ad")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IOleJahr
	{
		/// <summary>
		/// IOleJahr offers only a lookup by an IDispatch object plus an int key, and numeric field
		/// reads.
		/// </summary>
		[DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool FindRecord([MarshalAs(UnmanagedType.IDispatch)] object objPers, int LoaSchluessel);
		[DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        double GetNFeld(short iIndex);
	}

    #endregion
}
