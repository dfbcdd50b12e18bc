/*
 * Declares the shared types the panels use: the panel ids passed to MainForm.ShowPanel and
 * compared with MainForm.m_PanelNumber, the picker delegate behind KRadioControl.OnPickField,
 * byte-sized blend settings, and COM interop declarations for the Windows CE imaging API through
 * which the panels load skin PNGs as IImage. The interop interfaces and structs work only while
 * their member order and field sizes match the native vtables and layouts.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace TeldaRia
{
    public enum SourceConstantAlpha : byte
    {
        Transparent = 0x00,
        Opaque = 0xFF
    }

    public enum AlphaFormat : byte
    {
        AC_SRC_ALPHA = 0x01
    }
    public enum BlendOperation : byte
    {
        AC_SRC_OVER
    }
    public enum BlendFlags : byte
    {
        Zero = 0
    }
    /// <summary>
    /// Four one-byte fields in the order of the native BLENDFUNCTION; the byte-based enums above
    /// cast into them without loss.
    /// </summary>
    public struct BlendFunction
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }

    public enum MessageType
    {
        Task = 0
    }


    public enum ActionType
    {
        ProposalSubject = 0,
        ProposalBody = 1,
        Accept = 2,
        Decline = 3,
        Tentative = 4
    }

    /// <summary>
    /// Values are cast to int and compared with MainForm.m_PanelNumber, so they must stay distinct;
    /// CategoriesPanel enables its input panel only when that number equals Categories.
    /// </summary>
    public enum PanelName
    {        
        Main = 0,
        TaskList = 1,
        SetDate = 2,
        SetOptionsTask = 3,
        Repeat = 4,
        Categories = 5,
        Alarm = 6,
        Note = 7,
        Options = 8,
        Contacts = 9,
        DialogSend = 10,
        NumberSIP = 11,
		SortMenu = 12,
		FilterMenu = 13
    }

	public enum BufferDisposalFlag
	{
		BufferDisposalFlagNone = 0x00000000,
		BufferDisposalFlagGlobalFree = 0x00000001,
		BufferDisposalFlagCoTaskMemFree = 0x00000002,
		BufferDisposalFlagUnmapView = 0x00000003
	}

	public enum InterpolationHint
	{
		InterpolationHintDefault = 0,
		InterpolationHintNearestNeighbor,
		InterpolationHintBilinear,
		InterpolationHintAveraging,
		InterpolationHintBicubic
	}

	/// <summary>
	/// Field order and sizes mirror the native image info layout, with the four UInt32 values
	/// holding its 16-byte format GUID inline.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
    public struct ImageInfo
    {
        public UInt32 GuidPart1;
        public UInt32 GuidPart2;
        public UInt32 GuidPart3;
        public UInt32 GuidPart4;
        public PixelFormatID pixelFormat;
        public UInt32 Width;
        public UInt32 Height;
        public UInt32 TileWidth;
        public UInt32 TileHeight;
        public Double Xdpi;
        public Double Ydpi;
        public UInt32 Flags;
    }

	/// <summary>
	/// Methods are listed in native vtable order. Calls go to a slot by position, so inserting or
	/// reordering members would call the wrong native method.
	/// </summary>
	[ComImport]
	[Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IImage   	                        
	{
		UInt32 GetPhysicalDimension(out Size size);
		UInt32 GetImageInfo(out ImageInfo info);
		UInt32 SetImageFlags(UInt32 flags);

		/// <summary>
		/// Rectangle is passed by reference as four ints, so callers put the right and bottom edges
		/// in Width and Height.
		/// </summary>
		UInt32 Draw(
            IntPtr hdc,                 //[in]HDC to draw to
			ref Rectangle dstRect,      //[in] Pointer to a RECT: its four values are the left, top, right and bottom edges of the area to be drawn into
            IntPtr NULL);
						
		UInt32 PushIntoSink();
		UInt32 GetThumbnail(UInt32 thumbWidth, UInt32 thumbHeight, out IImage thumbImage);
	}


	/// <summary>
	/// The imaging factory of Windows CE. Only CreateImageFromFile is called; the methods follow
	/// the vtable order, like IImage.
	/// </summary>
	[ComImport]
	[Guid("327ABDA7-072B-11D3-9D7B-0000F81EF32E")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IImagingFactory
	{
		void CreateImageFromStream();
		void CreateImageFromFile([MarshalAs(UnmanagedType.LPWStr)] string filename, out IImage image);
	}

	/// <summary>
	/// Four bytes wide, so the native layouts of ImageInfo and BitmapData hold.
	/// </summary>
	public enum PixelFormatID : int
	{
		PixelFormatUndefined = 0
	}

	[StructLayout(LayoutKind.Sequential)]
   	public struct BitmapData
	{
		public UInt32 Width;
		public UInt32 Height;
		public Int32 Stride;
		public PixelFormatID PixelFormat;
		public IntPtr Scan0;
		public IntPtr Reserved;

	}

	[ComImport]
	[Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IBitmapImage
    {
        UInt32 GetSize(out Size size);
		UInt32 GetPixelFormatID(out PixelFormatID pixelFormat);
        /// <summary>
        /// LockBits fills lockedBitmapData with the Stride and Scan0 of the locked rectangle;
        /// UnlockBits is given that same BitmapData back.
        /// </summary>
        UInt32 LockBits(ref Rectangle rect, UInt32 flags, PixelFormatID pixelFormat, out BitmapData lockedBitmapData);
        UInt32 UnlockBits(ref BitmapData lockedBitmapData);
        UInt32 GetPalette();
        UInt32 SetPalette();
    }

	/// <summary>
	/// Used by KRadioControl.OnPickField; in CategoriesPanel the sender is the picked index as a
	/// boxed int.
	/// </summary>
	public delegate void PickerEventHandler(Object sender);
    public delegate void TaskStatusEventHandler(params Object[] sender);       
}
