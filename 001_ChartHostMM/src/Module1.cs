/*
 * Bridges raw native structs to managed Windows Forms objects for a hosted chart: OLE-style site
 * callbacks, forwarders to a managed chart control, printer page-setting getters, and small
 * string, vector and tree helpers. Every struct is addressed by fixed byte offsets, and pointers
 * inside them are read and written as 4-byte ints. Managed objects (the chart control wrapper,
 * PageSettings, the CLogging logger) live behind GCHandles whose IntPtr values sit in the first 4
 * bytes of a GCRoot struct. A handle must be allocated with its Alloc method before its Set or Get
 * method runs, and it is released with its Free method. Chart calls reach CDalviNia through
 * GetChartInterface, check the handle target and forward to CDalviNiaControl.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using RALBETEC;
using DalviNia;
using std;

internal unsafe partial class Module1
{
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* @new(uint p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* LocalFree(void* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HDC__* GetWindowDC(HWND__* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HWND__* SetCapture(HWND__* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int InvalidateRgn(HWND__* p0, HRGN__* p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetClientRect(HWND__* p0, tagRECT* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void delete(void* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HWND__* GetCapture();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ScrollDC(HDC__* p0, int p1, int p2, tagRECT* p3, tagRECT* p4, HRGN__* p5, tagRECT* p6);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SetRect(tagRECT* p0, int p1, int p2, int p3, int p4);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int InvalidateRect(HWND__* p0, tagRECT* p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetWindowLongW(HWND__* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void OleUninitialize();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ReleaseDC(HWND__* p0, HDC__* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int RedrawWindow(HWND__* p0, tagRECT* p1, HRGN__* p2, uint p3);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint SetBoundsRect(HDC__* p0, tagRECT* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint strlen(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ReleaseCapture();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void CoUninitialize();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int memcmp(void* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* memmove(void* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ThrowBadAlloc();

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int CopyRect(tagRECT* p0, tagRECT* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* memcpy(void* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint wcslen(char* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int RegCloseKey(HKEY__* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int RegOpenKeyExW(HKEY__* p0, char* p1, uint p2, uint p3, HKEY__** p4);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int RegQueryValueExW(HKEY__* p0, char* p1, uint* p2, uint* p3, byte* p4, uint* p5);

	/// <summary>
	/// ThisCall passes the container as the native this pointer. The Tidy*, Clear* methods call it
	/// before freeing or emptying a vector's storage.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.ThisCall, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void OrphanAll(_Container_base0* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int EndPaint(HWND__* p0, tagPAINTSTRUCT* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int DestroyWindow(HWND__* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HWND__* GetParent(HWND__* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HICON__* LoadCursorW(HINSTANCE__* p0, char* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HDC__* BeginPaint(HWND__* p0, tagPAINTSTRUCT* p1);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetClassInfoW(HINSTANCE__* p0, char* p1, tagWNDCLASSW* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* memset(void* p0, int p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SetWindowLongW(HWND__* p0, int p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern HWND__* CreateWindowExW(uint p0, char* p1, char* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern ushort RegisterClassW(tagWNDCLASSW* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SendMessageW(HWND__* p0, uint p1, uint p2, int p3);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int DefWindowProcW(HWND__* p0, uint p1, uint p2, int p3);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int MoveWindow(HWND__* p0, int p1, int p2, int p3, int p4, int p5);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void OutputDebugStringW(char* p0);

	[DllImport("", CallingConvention = CallingConvention.StdCall, EntryPoint = "", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Two-argument delete does nothing. The push-back and move helpers call it on their failure
	/// paths, so those paths release no memory.
	/// </summary>
	internal static void delete(void* memory, void* place)
	{
	}

	/// <summary>
	/// Copies the 4-byte window handle stored at offset 16 of the site into *phwnd and always
	/// reports 0. Only 4 bytes of the output are written.
	/// </summary>
	internal unsafe static int GetInPlaceWindow(InPlaceSiteBase* self, HWND__** phwnd)
	{
		*(int*)phwnd = *(int*)((byte*)self + 16);
		return 0;
	}

	/// <summary>
	/// Returns a fixed negative code; every other callback here that returns
	/// unchecked((int)2147500033u) gives the same value.
	/// </summary>
	internal unsafe static int ContextSensitiveHelp(InPlaceSiteBase* self, int enterMode)
	{
		return unchecked((int)2147500033u);
	}

	/// <summary>
	/// The activation callbacks below return 0 without changing any site state, so every activation
	/// request is accepted.
	/// </summary>
	internal unsafe static int CanInPlaceActivate(InPlaceSiteBase* self)
	{
		return 0;
	}

	internal unsafe static int OnInPlaceActivate(InPlaceSiteBase* self)
	{
		return 0;
	}

	internal unsafe static int OnUIActivate(InPlaceSiteBase* self)
	{
		return 0;
	}

	/// <summary>
	/// Scrolling is not done; the extent is ignored and 0 is reported.
	/// </summary>
	internal unsafe static int ScrollSite(InPlaceSiteBase* self, tagSIZE scrollExtent)
	{
		return 0;
	}

	/// <summary>
	/// Deactivation and undo callbacks all return the same fixed negative code and touch no state.
	/// </summary>
	internal unsafe static int OnUIDeactivate(InPlaceSiteBase* self, int undoable)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int OnInPlaceDeactivate(InPlaceSiteBase* self)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int DiscardUndoState(InPlaceSiteBase* self)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int DeactivateAndUndo(InPlaceSiteBase* self)
	{
		return unchecked((int)2147500033u);
	}

	/// <summary>
	/// Stores the new position rectangle in the site's own tagRECT at byte offset 25; CopyRect
	/// takes the destination first and the source second.
	/// </summary>
	internal unsafe static int SetPosRect(InPlaceSiteBase* self, tagRECT* lprcPosRect)
	{
		CopyRect((tagRECT*)((byte*)self + 25), lprcPosRect);
		return 0;
	}

	internal unsafe static int OnInPlaceActivateEx(InPlaceSiteBase* self, int* noRedraw, uint flags)
	{
		return 0;
	}

	internal unsafe static int OnInPlaceDeactivateEx(InPlaceSiteBase* self, int noRedraw)
	{
		return 0;
	}

	internal unsafe static int RequestUIActivate(InPlaceSiteBase* self)
	{
		return 0;
	}

	/// <summary>
	/// Returns 1 when the byte at offset 20 of the site is nonzero and 0 otherwise.
	/// </summary>
	internal unsafe static int GetSiteFlag(InPlaceSiteBase* self)
	{
		int result;
		if (*((byte*)self + 20) != 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// The result is inverted against the name: 0 when the window at offset 16 currently holds the
	/// mouse capture, 1 when it does not or when another window holds it.
	/// </summary>
	internal unsafe static int IsCaptured(InPlaceSiteBase* self)
	{
		int result;
		if (GetCapture() == (HWND__*)(*(int*)((byte*)self + 16)))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// A nonzero fCapture takes capture for the site window. A zero fCapture releases capture only
	/// if this window holds it, so a capture owned by another window is left alone. Always reports
	/// 0.
	/// </summary>
	internal unsafe static int SetCaptureState(InPlaceSiteBase* self, int fCapture)
	{
		if (fCapture != 0)
		{
			SetCapture((HWND__*)(*(int*)((byte*)self + 16)));
		}
		else if (GetCapture() == (HWND__*)(*(int*)((byte*)self + 16)))
		{
			ReleaseCapture();
		}
		return 0;
	}

	/// <summary>
	/// Both focus callbacks report 1 and never query or change focus; focus is neither tracked nor
	/// set here.
	/// </summary>
	internal unsafe static int GetSiteFocus(InPlaceSiteBase* self)
	{
		return 1;
	}

	internal unsafe static int SetSiteFocus(InPlaceSiteBase* self, int focus)
	{
		return 1;
	}

	/// <summary>
	/// Hands out a window DC for the site window at offset 16. Returns 1 when there is no window or
	/// GetWindowDC fails, leaving *phDC unwritten; otherwise returns 0 with the DC in *phDC. The
	/// caller must give the DC back through ReleaseSiteDC.
	/// </summary>
	internal unsafe static int GetSiteDC(InPlaceSiteBase* self, tagRECT* pRect, uint grfFlags, HDC__** phDC)
	{
		HWND__* hwnd = (HWND__*)(*(int*)((byte*)self + 16));
		if (hwnd != null)
		{
			// With bit 2 of grfFlags set, the given rectangle (or the whole window when pRect is
			// null) is redrawn before the DC is obtained.
			if ((grfFlags & 2) != 0)
			{
				RedrawWindow(hwnd, pRect, (HRGN__*)null, 257u);
			}
			HDC__* windowDC = GetWindowDC((HWND__*)(*(int*)((byte*)self + 16)));
			if (windowDC != null)
			{
				*phDC = windowDC;
				// With bit 1 of grfFlags set, the DC is returned at once and no bounds rectangle
				// is set, even when pRect is given.
				if ((grfFlags & 1u) != 0)
				{
					return 0;
				}
				if (pRect != null)
				{
					// Only reached when bit 1 is clear and pRect is non-null; records pRect as the
					// DC's bounds rectangle with the fixed flag 4.
					SetBoundsRect(windowDC, pRect, 4u);
				}
				return 0;
			}
		}
		return 1;
	}

	/// <summary>
	/// Releases a DC from GetSiteDC against the same window at offset 16; the ReleaseDC result is
	/// not checked and 0 is always reported.
	/// </summary>
	internal unsafe static int ReleaseSiteDC(InPlaceSiteBase* self, HDC__* hDC)
	{
		ReleaseDC((HWND__*)(*(int*)((byte*)self + 16)), hDC);
		return 0;
	}

	/// <summary>
	/// Marks pRect of the site window for repaint, erasing the background when fErase is nonzero; a
	/// null pRect covers the whole client area.
	/// </summary>
	internal unsafe static int InvalidateSiteRect(InPlaceSiteBase* self, tagRECT* pRect, int fErase)
	{
		InvalidateRect((HWND__*)(*(int*)((byte*)self + 16)), pRect, fErase);
		return 0;
	}

	/// <summary>
	/// Invalidates the given region, or the whole client area when hRGN is null, since
	/// InvalidateRect with a null rectangle covers all of it.
	/// </summary>
	internal unsafe static int InvalidateSiteRegion(InPlaceSiteBase* self, HRGN__* hRGN, int fErase)
	{
		if (hRGN != null)
		{
			InvalidateRgn((HWND__*)(*(int*)((byte*)self + 16)), hRGN, fErase);
		}
		else
		{
			InvalidateRect((HWND__*)(*(int*)((byte*)self + 16)), (tagRECT*)null, fErase);
		}
		return 0;
	}

	internal unsafe static int AdjustSiteRect(InPlaceSiteBase* self, tagRECT* rect)
	{
		return 0;
	}

	/// <summary>
	/// Returns 0 for messages the site wants to handle and 1 for all others. Tracing the branches,
	/// 0 comes back for 256, 257, 259, 261–263, 269–271, 512–521, 641–646, 648, 656 and 657; every
	/// other value, including all below 256, gives 1. lParam, wParam and lResult are not used.
	/// </summary>
	internal unsafe static int FilterSiteMessage(InPlaceSiteBase* self, uint msg, uint wParam, int lParam, int* lResult)
	{
		if (msg <= 521)
		{
			if (msg >= 512)
			{
				return 0;
			}
			if (msg < 256)
			{
				return 1;
			}
			if (msg <= 257 || msg == 259)
			{
				return 0;
			}
			if (msg <= 260)
			{
				return 1;
			}
			if (msg <= 263)
			{
				return 0;
			}
			if (msg <= 268)
			{
				return 1;
			}
			if (msg <= 271)
			{
				return 0;
			}
			return 1;
		}
		// msg - 656 is unsigned, so values below 656 wrap to a huge number and count as greater
		// than 1. With msg > 646 only 648, 656 (difference 0) and 657 (difference 1) escape the
		// return of 1.
		if (msg < 641 || (msg > 646 && msg != 648 && msg - 656 > 1))
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Menu, status-text and modeless callbacks accept every call and do nothing.
	/// </summary>
	internal unsafe static int InsertMenus(InPlaceSiteBase* self, HMENU__* sharedMenu, tagOleMenuGroupWidths* menuWidths)
	{
		return 0;
	}

	internal unsafe static int SetMenu(InPlaceSiteBase* self, HMENU__* sharedMenu, void* oleMenu, HWND__* activeObject)
	{
		return 0;
	}

	internal unsafe static int RemoveMenus(InPlaceSiteBase* self, HMENU__* sharedMenu)
	{
		return 0;
	}

	internal unsafe static int SetStatusText(InPlaceSiteBase* self, char* statusText)
	{
		return 0;
	}

	internal unsafe static int EnableModeless(InPlaceSiteBase* self, int enable)
	{
		return 0;
	}

	/// <summary>
	/// Reports 1 for every message, so no frame accelerator is ever consumed here.
	/// </summary>
	internal unsafe static int TranslateFrameAccelerator(InPlaceSiteBase* self, tagMSG* message, ushort commandId)
	{
		return 1;
	}

	/// <summary>
	/// Border negotiation is refused: both border queries return the same fixed negative code.
	/// </summary>
	internal unsafe static int GetBorder(InPlaceSiteBase* self, tagRECT* border)
	{
		return unchecked((int)2147746209u);
	}

	internal unsafe static int RequestBorderSpace(InPlaceSiteBase* self, tagRECT* borderWidths)
	{
		return unchecked((int)2147746209u);
	}

	/// <summary>
	/// A null border-widths pointer is accepted with 0; any non-null request gets a fixed negative
	/// code and no border space is set.
	/// </summary>
	internal unsafe static int SetBorderSpace(InPlaceSiteBase* self, tagRECT* pborderwidths)
	{
		int result;
		if (0 != (long)pborderwidths)
		{
			result = unchecked((int)2147745805u);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Control-info changes are acknowledged with 0; the methods that follow, except OnSiteFocus,
	/// return the shared fixed negative code and never write their output pointers.
	/// </summary>
	internal unsafe static int OnControlInfoChanged(InPlaceSiteBase* self)
	{
		return 0;
	}

	internal unsafe static int LockInPlaceActive(InPlaceSiteBase* self, int locked)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int GetExtendedControl(InPlaceSiteBase* self, IDispatch** dispatch)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int TransformCoords(InPlaceSiteBase* self, _POINTL* himetric, tagPOINTF* container, uint flags)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int TranslateSiteAccelerator(InPlaceSiteBase* self, tagMSG* message, uint modifiers)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int OnSiteFocus(InPlaceSiteBase* self, int gotFocus)
	{
		return 0;
	}

	internal unsafe static int ShowPropertyFrame(InPlaceSiteBase* self)
	{
		return unchecked((int)2147500033u);
	}

	/// <summary>
	/// Client-site callbacks: save and show are accepted with 0; moniker, container, show-window
	/// and layout requests return the shared fixed code and leave output pointers untouched.
	/// </summary>
	internal unsafe static int SaveObject(ClientSiteBase* self)
	{
		return 0;
	}

	internal unsafe static int GetMoniker(ClientSiteBase* self, uint assign, uint whichMoniker, IMoniker** moniker)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int GetContainer(ClientSiteBase* self, IOleContainer** container)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int ShowObject(ClientSiteBase* self)
	{
		return 0;
	}

	internal unsafe static int OnShowWindow(ClientSiteBase* self, int show)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int RequestNewObjectLayout(ClientSiteBase* self)
	{
		return unchecked((int)2147500033u);
	}

	/// <summary>
	/// All four dispatch entries of the event sink return the same fixed code, so no events or type
	/// information are delivered through it.
	/// </summary>
	internal unsafe static int GetTypeInfoCount(ObjectEventSinkBase* self, uint* count)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int GetTypeInfo(ObjectEventSinkBase* self, uint index, uint locale, ITypeInfo** typeInfo)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int GetIDsOfNames(ObjectEventSinkBase* self, _GUID* riid, char** names, uint count, uint locale, int* dispIds)
	{
		return unchecked((int)2147500033u);
	}

	internal unsafe static int Invoke(ObjectEventSinkBase* self, int dispId, _GUID* riid, uint locale, ushort flags, tagDISPPARAMS* parameters, tagVARIANT* result, tagEXCEPINFO* exceptionInfo, uint* argumentError)
	{
		return unchecked((int)2147500033u);
	}

	/// <summary>
	/// No event sink table exists; callers always get null.
	/// </summary>
	internal unsafe static void** GetEventSinkTable(ObjectEventSinkBase* self)
	{
		return null;
	}

	internal unsafe static InPlaceSiteBase* CreateInPlaceSite(ObjectBase* self)
	{
		InPlaceSiteBase* ptr = (InPlaceSiteBase*)@new(45u);
		bool flag = false;
		InPlaceSiteBase* result;
		try
		{
			// A null block skips construction; flag is set so the finally block does not free it.
			if (ptr != null)
			{
				result = ConstructInPlaceSite(ptr, (IUnknown*)self, *(int*)((byte*)self + 53), *((byte*)self + 57) != 0);
				flag = true;
			}
			else
			{
				result = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(ptr);
			}
		}
		return result;
	}

	internal unsafe static void OnObjectDestroy(ObjectBase* self)
	{
	}

	internal unsafe static void AttachObjectControl(ObjectBase* self, Control pControl)
	{
	}

	/// <summary>
	/// The reference count lives at byte offset 49. Example: a stored 2 becomes 3 and 3 is
	/// returned.
	/// </summary>
	internal unsafe static uint IncrementRefCount(ObjectBase* self)
	{
		uint result = (uint)(*(int*)((byte*)self + 49) + 1);
		*(int*)((byte*)self + 49) = (int)result;
		return result;
	}

	/// <summary>
	/// Creates the chart window under hParentWnd with the fixed 1000 argument; the style parameters
	/// are ignored.
	/// </summary>
	internal unsafe static HWND__* DoCreateRenleNix(HWND__* hParentWnd, uint dwExStyles, uint dwStyles)
	{
		return CreateChartWindow(hParentWnd, 1000);
	}

	/// <summary>
	/// Finds the chart interface for a window through GetChartInterface; a null window or missing
	/// chart gives null.
	/// </summary>
	internal unsafe static IDalviNia* DoGetRenleNixInterface(HWND__* hWnd)
	{
		return GetChartInterface(hWnd);
	}

	/// <summary>
	/// Builds a new string as a copy of _Right. Size (offset 16) and capacity (offset 20) are
	/// zeroed and ResetString makes it an empty inline string before AssignString copies every
	/// character (count uint.MaxValue).
	/// </summary>
	[SpecialName]
	internal unsafe static NativeString* ConstructStringCopy(NativeString* self, NativeString* _Right)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		ResetString(self, false, 0u);
		AssignString(self, _Right, 0u, uint.MaxValue);
		return self;
	}

	/// <summary>
	/// Frees any heap buffer and leaves an empty inline string; the struct itself is not freed.
	/// </summary>
	internal unsafe static void ReleaseString(NativeString* self)
	{
		ResetString(self, true, 0u);
	}

	/// <summary>
	/// Frees the GCHandle whose IntPtr is stored in the first 4 bytes and zeroes that slot. The
	/// slot must hold a live handle from AllocGCHandle, and a second call after zeroing would pass
	/// a zero IntPtr to GCHandle.FromIntPtr.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGCHandle(GCRootLogging* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Points an allocated handle at t, replacing any earlier target so it can be collected.
	/// Returns self for chaining.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static GCRootLogging* SetGCHandleTarget(GCRootLogging* self, CLogging t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Target = t;
		return self;
	}

	/// <summary>
	/// Returns the CLogging held by the handle, or null when no target has been set since
	/// AllocGCHandle.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CLogging GetGCHandleTarget(GCRootLogging* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		return (CLogging)gCHandle.Target;
	}

	/// <summary>
	/// NativeString layout: bytes 0–15 hold either up to seven inline chars plus a terminator or,
	/// when capacity (offset 20) is 8 or more, a heap pointer at offset 0; size is at offset 16.
	/// With _Built set and a heap buffer present, the first _Newsize chars are copied back into the
	/// inline area and the heap block is freed. The struct then always becomes inline with capacity
	/// 7, size _Newsize and a zero terminator at index _Newsize.
	/// </summary>
	internal unsafe static void ResetString(NativeString* self, [MarshalAs(UnmanagedType.U1)] bool _Built, uint _Newsize)
	{
		// When _Built is false, capacity is not read, so this branch is skipped and nothing is
		// freed.
		if (_Built && 8u <= (uint)(*(int*)((byte*)self + 20)))
		{
			char* ptr = (char*)(*(int*)self);
			if (0 < _Newsize && _Newsize != 0)
			{
				// Copies _Newsize chars (2 bytes each) from the heap buffer over the start of the
				// struct, i.e. into the inline area that held the pointer.
				memcpy(self, ptr, _Newsize * 2);
			}
			delete(ptr);
		}
		*(int*)((byte*)self + 20) = 7;
		*(int*)((byte*)self + 16) = (int)_Newsize;
		*(short*)(_Newsize * 2 + (byte*)self) = 0;
	}

	internal unsafe static char* AllocWChars(NativeCharAllocator* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (2147483647u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 2);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (char*)ptr;
	}

	/// <summary>
	/// Maps each System.Drawing.Printing.PaperKind to the enPaperKind member of the same name.
	/// </summary>
	internal unsafe static enPaperKind.PaperKind ConvertPaperKind(PaperKind* kind)
	{
		switch (*kind)
		{
			case PaperKind.Custom:
				return enPaperKind.PaperKind.Custom;
			case PaperKind.Letter:
				return enPaperKind.PaperKind.Letter;
			case PaperKind.LetterSmall:
				return enPaperKind.PaperKind.LetterSmall;
			case PaperKind.Tabloid:
				return enPaperKind.PaperKind.Tabloid;
			case PaperKind.Ledger:
				return enPaperKind.PaperKind.Ledger;
			case PaperKind.Legal:
				return enPaperKind.PaperKind.Legal;
			case PaperKind.Statement:
				return enPaperKind.PaperKind.Statement;
			case PaperKind.Executive:
				return enPaperKind.PaperKind.Executive;
			case PaperKind.A3:
				return enPaperKind.PaperKind.A3;
			case PaperKind.A4:
				return enPaperKind.PaperKind.A4;
			case PaperKind.A4Small:
				return enPaperKind.PaperKind.A4Small;
			case PaperKind.A5:
				return enPaperKind.PaperKind.A5;
			case PaperKind.B4:
				return enPaperKind.PaperKind.B4;
			case PaperKind.B5:
				return enPaperKind.PaperKind.B5;
			case PaperKind.Folio:
				return enPaperKind.PaperKind.Folio;
			case PaperKind.Quarto:
				return enPaperKind.PaperKind.Quarto;
			case PaperKind.Standard10x14:
				return enPaperKind.PaperKind.Standard10x14;
			case PaperKind.Standard11x17:
				return enPaperKind.PaperKind.Standard11x17;
			case PaperKind.Note:
				return enPaperKind.PaperKind.Note;
			case PaperKind.Number9Envelope:
				return enPaperKind.PaperKind.Number9Envelope;
			case PaperKind.Number10Envelope:
				return enPaperKind.PaperKind.Number10Envelope;
			case PaperKind.Number11Envelope:
				return enPaperKind.PaperKind.Number11Envelope;
			case PaperKind.Number12Envelope:
				return enPaperKind.PaperKind.Number12Envelope;
			case PaperKind.Number14Envelope:
				return enPaperKind.PaperKind.Number14Envelope;
			case PaperKind.CSheet:
				return enPaperKind.PaperKind.CSheet;
			case PaperKind.DSheet:
				return enPaperKind.PaperKind.DSheet;
			case PaperKind.ESheet:
				return enPaperKind.PaperKind.ESheet;
			case PaperKind.DLEnvelope:
				return enPaperKind.PaperKind.DLEnvelope;
			case PaperKind.C5Envelope:
				return enPaperKind.PaperKind.C5Envelope;
			case PaperKind.C3Envelope:
				return enPaperKind.PaperKind.C3Envelope;
			case PaperKind.C4Envelope:
				return enPaperKind.PaperKind.C4Envelope;
			case PaperKind.C6Envelope:
				return enPaperKind.PaperKind.C6Envelope;
			case PaperKind.C65Envelope:
				return enPaperKind.PaperKind.C65Envelope;
			case PaperKind.B4Envelope:
				return enPaperKind.PaperKind.B4Envelope;
			case PaperKind.B5Envelope:
				return enPaperKind.PaperKind.B5Envelope;
			case PaperKind.B6Envelope:
				return enPaperKind.PaperKind.B6Envelope;
			case PaperKind.ItalyEnvelope:
				return enPaperKind.PaperKind.ItalyEnvelope;
			case PaperKind.MonarchEnvelope:
				return enPaperKind.PaperKind.MonarchEnvelope;
			case PaperKind.PersonalEnvelope:
				return enPaperKind.PaperKind.PersonalEnvelope;
			case PaperKind.USStandardFanfold:
				return enPaperKind.PaperKind.USStandardFanfold;
			case PaperKind.GermanStandardFanfold:
				return enPaperKind.PaperKind.GermanStandardFanfold;
			case PaperKind.GermanLegalFanfold:
				return enPaperKind.PaperKind.GermanLegalFanfold;
			case PaperKind.IsoB4:
				return enPaperKind.PaperKind.IsoB4;
			case PaperKind.JapanesePostcard:
				return enPaperKind.PaperKind.JapanesePostcard;
			case PaperKind.Standard9x11:
				return enPaperKind.PaperKind.Standard9x11;
			case PaperKind.Standard10x11:
				return enPaperKind.PaperKind.Standard10x11;
			case PaperKind.Standard15x11:
				return enPaperKind.PaperKind.Standard15x11;
			case PaperKind.InviteEnvelope:
				return enPaperKind.PaperKind.InviteEnvelope;
			case PaperKind.LetterExtra:
				return enPaperKind.PaperKind.LetterExtra;
			case PaperKind.LegalExtra:
				return enPaperKind.PaperKind.LegalExtra;
			case PaperKind.TabloidExtra:
				return enPaperKind.PaperKind.TabloidExtra;
			case PaperKind.A4Extra:
				return enPaperKind.PaperKind.A4Extra;
			case PaperKind.LetterTransverse:
				return enPaperKind.PaperKind.LetterTransverse;
			case PaperKind.A4Transverse:
				return enPaperKind.PaperKind.A4Transverse;
			case PaperKind.LetterExtraTransverse:
				return enPaperKind.PaperKind.LetterExtraTransverse;
			case PaperKind.APlus:
				return enPaperKind.PaperKind.APlus;
			case PaperKind.BPlus:
				return enPaperKind.PaperKind.BPlus;
			case PaperKind.LetterPlus:
				return enPaperKind.PaperKind.LetterPlus;
			case PaperKind.A4Plus:
				return enPaperKind.PaperKind.A4Plus;
			case PaperKind.A5Transverse:
				return enPaperKind.PaperKind.A5Transverse;
			case PaperKind.B5Transverse:
				return enPaperKind.PaperKind.B5Transverse;
			case PaperKind.A3Extra:
				return enPaperKind.PaperKind.A3Extra;
			case PaperKind.A5Extra:
				return enPaperKind.PaperKind.A5Extra;
			case PaperKind.B5Extra:
				return enPaperKind.PaperKind.B5Extra;
			case PaperKind.A2:
				return enPaperKind.PaperKind.A2;
			case PaperKind.A3Transverse:
				return enPaperKind.PaperKind.A3Transverse;
			case PaperKind.A3ExtraTransverse:
				return enPaperKind.PaperKind.A3ExtraTransverse;
			case PaperKind.JapaneseDoublePostcard:
				return enPaperKind.PaperKind.JapaneseDoublePostcard;
			case PaperKind.A6:
				return enPaperKind.PaperKind.A6;
			case PaperKind.JapaneseEnvelopeKakuNumber2:
				return enPaperKind.PaperKind.JapaneseEnvelopeKakuNumber2;
			case PaperKind.JapaneseEnvelopeKakuNumber3:
				return enPaperKind.PaperKind.JapaneseEnvelopeKakuNumber3;
			case PaperKind.JapaneseEnvelopeChouNumber3:
				return enPaperKind.PaperKind.JapaneseEnvelopeChouNumber3;
			case PaperKind.JapaneseEnvelopeChouNumber4:
				return enPaperKind.PaperKind.JapaneseEnvelopeChouNumber4;
			case PaperKind.LetterRotated:
				return enPaperKind.PaperKind.LetterRotated;
			case PaperKind.A3Rotated:
				return enPaperKind.PaperKind.A3Rotated;
			case PaperKind.A4Rotated:
				return enPaperKind.PaperKind.A4Rotated;
			case PaperKind.A5Rotated:
				return enPaperKind.PaperKind.A5Rotated;
			case PaperKind.B4JisRotated:
				return enPaperKind.PaperKind.B4JisRotated;
			case PaperKind.B5JisRotated:
				return enPaperKind.PaperKind.B5JisRotated;
			case PaperKind.JapanesePostcardRotated:
				return enPaperKind.PaperKind.JapanesePostcardRotated;
			case PaperKind.JapaneseDoublePostcardRotated:
				return enPaperKind.PaperKind.JapaneseDoublePostcardRotated;
			case PaperKind.A6Rotated:
				return enPaperKind.PaperKind.A6Rotated;
			case PaperKind.JapaneseEnvelopeKakuNumber2Rotated:
				return enPaperKind.PaperKind.JapaneseEnvelopeKakuNumber2Rotated;
			case PaperKind.JapaneseEnvelopeKakuNumber3Rotated:
				return enPaperKind.PaperKind.JapaneseEnvelopeKakuNumber3Rotated;
			case PaperKind.JapaneseEnvelopeChouNumber3Rotated:
				return enPaperKind.PaperKind.JapaneseEnvelopeChouNumber3Rotated;
			case PaperKind.JapaneseEnvelopeChouNumber4Rotated:
				return enPaperKind.PaperKind.JapaneseEnvelopeChouNumber4Rotated;
			case PaperKind.B6Jis:
				return enPaperKind.PaperKind.B6Jis;
			case PaperKind.B6JisRotated:
				return enPaperKind.PaperKind.B6JisRotated;
			case PaperKind.Standard12x11:
				return enPaperKind.PaperKind.Standard12x11;
			case PaperKind.JapaneseEnvelopeYouNumber4:
				return enPaperKind.PaperKind.JapaneseEnvelopeYouNumber4;
			case PaperKind.JapaneseEnvelopeYouNumber4Rotated:
				return enPaperKind.PaperKind.JapaneseEnvelopeYouNumber4Rotated;
			case PaperKind.Prc16K:
				return enPaperKind.PaperKind.Prc16K;
			case PaperKind.Prc32K:
				return enPaperKind.PaperKind.Prc32K;
			case PaperKind.Prc32KBig:
				return enPaperKind.PaperKind.Prc32KBig;
			case PaperKind.PrcEnvelopeNumber1:
				return enPaperKind.PaperKind.PrcEnvelopeNumber1;
			case PaperKind.PrcEnvelopeNumber2:
				return enPaperKind.PaperKind.PrcEnvelopeNumber2;
			case PaperKind.PrcEnvelopeNumber3:
				return enPaperKind.PaperKind.PrcEnvelopeNumber3;
			case PaperKind.PrcEnvelopeNumber4:
				return enPaperKind.PaperKind.PrcEnvelopeNumber4;
			case PaperKind.PrcEnvelopeNumber5:
				return enPaperKind.PaperKind.PrcEnvelopeNumber5;
			case PaperKind.PrcEnvelopeNumber6:
				return enPaperKind.PaperKind.PrcEnvelopeNumber6;
			case PaperKind.PrcEnvelopeNumber7:
				return enPaperKind.PaperKind.PrcEnvelopeNumber7;
			case PaperKind.PrcEnvelopeNumber8:
				return enPaperKind.PaperKind.PrcEnvelopeNumber8;
			case PaperKind.PrcEnvelopeNumber9:
				return enPaperKind.PaperKind.PrcEnvelopeNumber9;
			case PaperKind.PrcEnvelopeNumber10:
				return enPaperKind.PaperKind.PrcEnvelopeNumber10;
			case PaperKind.Prc16KRotated:
				return enPaperKind.PaperKind.Prc16KRotated;
			case PaperKind.Prc32KRotated:
				return enPaperKind.PaperKind.Prc32KRotated;
			case PaperKind.Prc32KBigRotated:
				return enPaperKind.PaperKind.Prc32KBigRotated;
			case PaperKind.PrcEnvelopeNumber1Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber1Rotated;
			case PaperKind.PrcEnvelopeNumber2Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber2Rotated;
			case PaperKind.PrcEnvelopeNumber3Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber3Rotated;
			case PaperKind.PrcEnvelopeNumber4Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber4Rotated;
			case PaperKind.PrcEnvelopeNumber5Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber5Rotated;
			case PaperKind.PrcEnvelopeNumber6Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber6Rotated;
			case PaperKind.PrcEnvelopeNumber7Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber7Rotated;
			case PaperKind.PrcEnvelopeNumber8Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber8Rotated;
			case PaperKind.PrcEnvelopeNumber9Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber9Rotated;
			case PaperKind.PrcEnvelopeNumber10Rotated:
				return enPaperKind.PaperKind.PrcEnvelopeNumber10Rotated;
		}
		// Any value with no case, including raw printer-specific kinds, comes back as A4.
		return enPaperKind.PaperKind.A4;
	}

	/// <summary>
	/// Maps PaperSourceKind to the same-named enPaperSourceKind member; values with no case fall
	/// back to AutomaticFeed.
	/// </summary>
	internal unsafe static enPaperSourceKind.PaperSourceKind ConvertPaperSourceKind(PaperSourceKind* kind)
	{
		switch (*kind)
		{
			case PaperSourceKind.Upper:
				return enPaperSourceKind.PaperSourceKind.Upper;
			case PaperSourceKind.Lower:
				return enPaperSourceKind.PaperSourceKind.Lower;
			case PaperSourceKind.Middle:
				return enPaperSourceKind.PaperSourceKind.Middle;
			case PaperSourceKind.Manual:
				return enPaperSourceKind.PaperSourceKind.Manual;
			case PaperSourceKind.Envelope:
				return enPaperSourceKind.PaperSourceKind.Envelope;
			case PaperSourceKind.ManualFeed:
				return enPaperSourceKind.PaperSourceKind.ManualFeed;
			case PaperSourceKind.AutomaticFeed:
				return enPaperSourceKind.PaperSourceKind.AutomaticFeed;
			case PaperSourceKind.TractorFeed:
				return enPaperSourceKind.PaperSourceKind.TractorFeed;
			case PaperSourceKind.SmallFormat:
				return enPaperSourceKind.PaperSourceKind.SmallFormat;
			case PaperSourceKind.LargeFormat:
				return enPaperSourceKind.PaperSourceKind.LargeFormat;
			case PaperSourceKind.LargeCapacity:
				return enPaperSourceKind.PaperSourceKind.LargeCapacity;
			case PaperSourceKind.Cassette:
				return enPaperSourceKind.PaperSourceKind.Cassette;
			case PaperSourceKind.FormSource:
				return enPaperSourceKind.PaperSourceKind.FormSource;
			case PaperSourceKind.Custom:
				return enPaperSourceKind.PaperSourceKind.Custom;
		}
		return enPaperSourceKind.PaperSourceKind.AutomaticFeed;
	}

	/// <summary>
	/// Maps PrinterResolutionKind to the same-named member; unlisted values become Medium.
	/// </summary>
	internal unsafe static enPrinterResolutionKind.PrinterResolutionKind ConvertPrinterResolutionKind(PrinterResolutionKind* kind)
	{
		switch (*kind)
		{
			case PrinterResolutionKind.High:
				return enPrinterResolutionKind.PrinterResolutionKind.High;
			case PrinterResolutionKind.Medium:
				return enPrinterResolutionKind.PrinterResolutionKind.Medium;
			case PrinterResolutionKind.Low:
				return enPrinterResolutionKind.PrinterResolutionKind.Low;
			case PrinterResolutionKind.Draft:
				return enPrinterResolutionKind.PrinterResolutionKind.Draft;
			case PrinterResolutionKind.Custom:
				return enPrinterResolutionKind.PrinterResolutionKind.Custom;
		}
		return enPrinterResolutionKind.PrinterResolutionKind.Medium;
	}

	/// <summary>
	/// Reverse of ConvertPrinterResolutionKind. Medium has no case of its own and reaches the final
	/// return, which yields Medium as well, as does any other value.
	/// </summary>
	internal unsafe static PrinterResolutionKind ToPrinterResolutionKind(enPrinterResolutionKind.PrinterResolutionKind* kind)
	{
		switch (*kind)
		{
			case enPrinterResolutionKind.PrinterResolutionKind.Custom:
				return PrinterResolutionKind.Custom;
			case enPrinterResolutionKind.PrinterResolutionKind.Draft:
				return PrinterResolutionKind.Draft;
			case enPrinterResolutionKind.PrinterResolutionKind.High:
				return PrinterResolutionKind.High;
			case enPrinterResolutionKind.PrinterResolutionKind.Low:
				return PrinterResolutionKind.Low;
		}
		return PrinterResolutionKind.Medium;
	}

	/// <summary>
	/// Duplex values map by name; anything unknown becomes Default.
	/// </summary>
	internal unsafe static enDuplex.Duplex ConvertDuplex(Duplex* duplex)
	{
		switch (*duplex)
		{
			case Duplex.Default:
				return enDuplex.Duplex.Default;
			case Duplex.Simplex:
				return enDuplex.Duplex.Simplex;
			case Duplex.Vertical:
				return enDuplex.Duplex.Vertical;
			case Duplex.Horizontal:
				return enDuplex.Duplex.Horizontal;
		}
		return enDuplex.Duplex.Default;
	}

	/// <summary>
	/// Reverse mapping to System.Drawing.Printing.Duplex, with Default for unknown input.
	/// </summary>
	internal unsafe static Duplex ToDuplex(enDuplex.Duplex* duplex)
	{
		switch (*duplex)
		{
			case enDuplex.Duplex.Default:
				return Duplex.Default;
			case enDuplex.Duplex.Horizontal:
				return Duplex.Horizontal;
			case enDuplex.Duplex.Simplex:
				return Duplex.Simplex;
			case enDuplex.Duplex.Vertical:
				return Duplex.Vertical;
		}
		return Duplex.Default;
	}

	/// <summary>
	/// Print ranges map by name; anything unknown becomes AllPages, both here and in ToPrintRange.
	/// </summary>
	internal unsafe static enPrintRange.PrintRange ConvertPrintRange(PrintRange* range)
	{
		switch (*range)
		{
			case PrintRange.AllPages:
				return enPrintRange.PrintRange.AllPages;
			case PrintRange.Selection:
				return enPrintRange.PrintRange.Selection;
			case PrintRange.SomePages:
				return enPrintRange.PrintRange.SomePages;
			case PrintRange.CurrentPage:
				return enPrintRange.PrintRange.CurrentPage;
		}
		return enPrintRange.PrintRange.AllPages;
	}

	internal unsafe static PrintRange ToPrintRange(enPrintRange.PrintRange* range)
	{
		switch (*range)
		{
			case enPrintRange.PrintRange.AllPages:
				return PrintRange.AllPages;
			case enPrintRange.PrintRange.CurrentPage:
				return PrintRange.CurrentPage;
			case enPrintRange.PrintRange.Selection:
				return PrintRange.Selection;
			case enPrintRange.PrintRange.SomePages:
				return PrintRange.SomePages;
		}
		return PrintRange.AllPages;
	}

	/// <summary>
	/// Builds a string from a zero-terminated wide string. _Ptr must be non-null because its first
	/// char is read.
	/// </summary>
	internal unsafe static NativeString* ConstructStringFromChars(NativeString* self, char* _Ptr)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		ResetString(self, false, 0u);
		uint string_length;
		// An empty input skips wcslen and assigns zero characters.
		if (*(ushort*)_Ptr == 0)
		{
			string_length = 0u;
		}
		else
		{
			string_length = wcslen(_Ptr);
		}
		AssignString(self, _Ptr, string_length);
		return self;
	}

	/// <summary>
	/// True when _Ptr lies inside the string's characters, from the data start up to but not
	/// including data + size * 2 bytes; the terminator is outside. Example: inline "abc" (size 3)
	/// covers self to self + 6 bytes. Null gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPointerInString(NativeString* self, char* _Ptr)
	{
		if (_Ptr != null)
		{
			char* ptr;
			// Capacity 8 or more means the characters are on the heap and offset 0 holds their
			// address; otherwise they start at self.
			if (8u <= (uint)(*(int*)((byte*)self + 20)))
			{
				ptr = (char*)(*(int*)self);
			}
			else
			{
				ptr = (char*)self;
			}
			if ((nuint)_Ptr >= (nuint)ptr)
			{
				char* ptr2;
				if (8u <= (uint)(*(int*)((byte*)self + 20)))
				{
					ptr2 = (char*)(*(int*)self);
				}
				else
				{
					ptr2 = (char*)self;
				}
				if ((nuint)(*(int*)((byte*)self + 16) * 2 + (byte*)ptr2) > (nuint)_Ptr)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Allocates a GCHandle with no target and stores its IntPtr as a 4-byte int at self, which the
	/// Set, Get and Free logging helpers read back.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static GCRootLogging* AllocGCHandle(GCRootLogging* self)
	{
		IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)self = (int)intPtr.ToPointer();
		return self;
	}

	/// <summary>
	/// Notification record: the sending window is at offset 4 and the notification code at offset
	/// 8.
	/// </summary>
	internal unsafe static HWND__* GetNotifyWindow(COMHOST_NOTIFY* self)
	{
		return (HWND__*)(*(int*)((byte*)self + 4));
	}

	internal unsafe static uint GetNotifyCode(COMHOST_NOTIFY* self)
	{
		return (uint)(*(int*)((byte*)self + 8));
	}

	/// <summary>
	/// Switches the id to index mode: byte 1 becomes 1, the index goes to offset 26, byte 0 is
	/// cleared, and a non-empty name (size at offset 18, the string's size field since the string
	/// starts at offset 2) is erased.
	/// </summary>
	internal unsafe static ChartElementID* SetElementIndex(ChartElementID* self, int val)
	{
		*((byte*)self + 1) = 1;
		*(int*)((byte*)self + 26) = val;
		*(sbyte*)self = 0;
		if (*(int*)((byte*)self + 18) != 0)
		{
			EraseString((NativeString*)((byte*)self + 2));
		}
		return self;
	}

	/// <summary>
	/// Frees the name string at offset 2 and leaves it empty; the mode bytes and index are kept.
	/// </summary>
	internal unsafe static void ResetElementName(ChartElementID* self)
	{
		ResetString((NativeString*)((byte*)self + 2), true, 0u);
	}

	/// <summary>
	/// Wraps pControl in a CDalviNiaControl, stores it in the chart's GCHandle at offset 36 and
	/// subscribes the object's event interface at offset 62 with Advise. The handle must already be
	/// allocated. The cast throws InvalidCastException when pControl is not
	/// ComponentArt.Charting.WinChart.
	/// </summary>
	internal unsafe static void AttachChartControl(CDalviNia* self, Control pControl)
	{
		ComponentArt.Charting.WinChart chart = (ComponentArt.Charting.WinChart)pControl;
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		SetChartControlTarget(control, new CDalviNiaControl(chart));
		// A null self leaves events null, but the handle read at self + 36 would already have
		// failed for null, so self must be valid.
		IDalviNiaEvents* events = null;
		if (self != null)
		{
			events = (IDalviNiaEvents*)((byte*)self + 62);
		}
		GetChartControl(control).Advise(events);
	}

	internal unsafe static void ReleaseChart(CDalviNia* self)
	{
	}

	internal unsafe static void ResetChart(CDalviNia* self)
	{
	}

	/// <summary>
	/// Reads the window's long value at index -21 and treats it as the chart object's address; the
	/// IDalviNia interface lies 58 bytes into it. A null window or a zero stored value gives null.
	/// </summary>
	internal unsafe static IDalviNia* GetChartInterface(HWND__* hWnd)
	{
		if (hWnd == null)
		{
			return null;
		}
		byte* chart = (byte*)GetWindowLongW(hWnd, -21);
		if (chart == null)
		{
			return null;
		}
		return (IDalviNia*)(chart + 58);
	}

	/// <summary>
	/// Each chart setter below follows this pattern: read the handle at offset 36, return false
	/// when it has no target (no control attached yet), otherwise return the control's own result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartTitle(CDalviNia* self, NativeString* title)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetTitle(title);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartQuality(CDalviNia* self, int qualityKind, double value)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetQuality(qualityKind, value);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFastRendering(CDalviNia* self, [MarshalAs(UnmanagedType.U1)] bool fastRendering)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetFastRendering(fastRendering);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartMainStyle(CDalviNia* self, enChartStyles.ChartStyles style)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetMainStyle(style);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartCompositionKind(CDalviNia* self, enChartCompositeKind.ChartCompositeKind kind)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetMainCompositionKind(kind);
	}

	/// <summary>
	/// The three SetChartSharedAxis overloads differ only in the native container passed for the
	/// axis values: int series, double series or string axis data.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSharedAxis(CDalviNia* self, enAxis.Axis axis, NativeAxisSeries* values)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetSharedAxis(axis, values);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSharedAxis(CDalviNia* self, enAxis.Axis axis, NativeDataSeries* values)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetSharedAxis(axis, values);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSharedAxis(CDalviNia* self, enAxis.Axis axis, NativeAxisData* values)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetSharedAxis(axis, values);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartView(CDalviNia* self, double viewX, double viewY, double viewZ)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetView(viewX, viewY, viewZ);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartPalette(CDalviNia* self, enChartPalette.ChartPalette palette)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetPalette(palette);
	}

	/// <summary>
	/// Selects a palette by element id instead of by the enChartPalette value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartPalette(CDalviNia* self, ChartElementID* paletteName)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetPalette(paletteName);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ShowChartLegend(CDalviNia* self, [MarshalAs(UnmanagedType.U1)] bool show)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).ShowLegend(show);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ChangeChartSeriesDPProperty(CDalviNia* self, DPPropVal* val, ChartSeriesID* SeriesID, int ItemIndex)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).ChangeSeriesDPProperty(val, SeriesID, ItemIndex);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartPieLabelPosition(CDalviNia* self, enPieLabelPosKind.PieLabelPosKind position)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetPieLabelPosition(position);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSeriesStylesRelativeHeight(CDalviNia* self, enChartStyles.ChartStyles style, double height)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetSeriesSylesRelativeHeight(style, height);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSeriesStylesLineStyle(CDalviNia* self, enChartStyles.ChartStyles style, enLineStyle.LineStyle lineStyle)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetSeriesSylesLineStyle(style, lineStyle);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartLabelExpression(CDalviNia* self, ChartSeriesID* SeriesID, int LabelIndex, NativeString* Expression)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetLabelExpression(SeriesID, LabelIndex, Expression);
	}

	/// <summary>
	/// Unlike the other forwarders, the redraw runs even when no control is attached; the returned
	/// value is false in that case.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool DataBindChart(CDalviNia* self)
	{
		bool flag = false;
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			flag = GetChartControl(control).DataBind();
		}
		// Reads a window handle 5 bytes before self and, when non-zero, redraws the whole window
		// with flag 1 so the bound data shows.
		uint num = *(uint*)((byte*)self - 5);
		if (num != 0)
		{
			RedrawWindow((HWND__*)num, null, (HRGN__*)null, 1u);
		}
		return flag;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ClearChartData(CDalviNia* self)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).ClearData();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PrintChart(CDalviNia* self)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).Print();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartAxisAnnotationRotate(CDalviNia* self, enAxisAnnotation.AxisAnnotation annotation, [MarshalAs(UnmanagedType.U1)] bool bRotate, enAtAxis.AtAxis atAxis)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetAxisAnnotationRotate(annotation, bRotate, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartAxisAnnotationTitle(CDalviNia* self, enAxisAnnotation.AxisAnnotation annotation, NativeString* szTitle, enAtAxis.AtAxis atAxis)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetAxisAnnotationTitle(annotation, szTitle, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartAxisAnnotationFormat(CDalviNia* self, enAxisAnnotation.AxisAnnotation annotation, NativeString* szFormat, enAtAxis.AtAxis atAxis)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetAxisAnnotationFormat(annotation, szFormat, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartAxisAnnotationRotationAngle(CDalviNia* self, enAxisAnnotation.AxisAnnotation annotation, double degrees, enAtAxis.AtAxis atAxis)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetAxisAnnotationRotationAngle(annotation, degrees, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartViewKind(CDalviNia* self, enProjectionKind.ProjectionKind kind)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetViewKind(kind);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartView2DLightingOff(CDalviNia* self, [MarshalAs(UnmanagedType.U1)] bool lightingOff)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetView2DLightingOff(lightingOff);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartViewMargins(CDalviNia* self, double left, double top, double right, double bottom)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetViewMargins(left, top, right, bottom);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartViewDirection(CDalviNia* self, double x, double y, double z)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetViewDirection(x, y, z);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ResizeChartMarginsToFitLabels(CDalviNia* self, [MarshalAs(UnmanagedType.U1)] bool resize)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).ResizeMarginsToFitLabels(resize);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSeriesLabelStyle(CDalviNia* self, ChartSeriesID* series, ChartElementID* element, int labelIndex)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetSeriesLabelStyle(series, element, labelIndex);
	}

	/// <summary>
	/// Same check and forward as the others, with the handle address computed inline twice.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFontAnnotation(CDalviNia* self, ChartElementID* font, enAxisAnnotation.AxisAnnotation annotation, enAtAxis.AtAxis atAxis, int labelIndex)
	{
		if (GetChartControlTarget((GCRootChartControl*)((byte*)self + 36)) == null)
		{
			return false;
		}
		return GetChartControl((GCRootChartControl*)((byte*)self + 36)).SetFontAnnotation(font, annotation, atAxis, labelIndex);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFontAnnotationLabels(CDalviNia* self, ChartElementID* font, enAxisAnnotation.AxisAnnotation annotation, enAtAxis.AtAxis atAxis)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetFontAnnotationLabels(font, annotation, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFontAnnotationLabel(CDalviNia* self, int labelIndex, NativeString* fontName, double size, enFontStyle.FontStyle style, enAxisAnnotation.AxisAnnotation annotation, enAtAxis.AtAxis atAxis)
	{
		if (GetChartControlTarget((GCRootChartControl*)((byte*)self + 36)) == null)
		{
			return false;
		}
		return GetChartControl((GCRootChartControl*)((byte*)self + 36)).SetFontAnnotationLabel(labelIndex, fontName, size, style, annotation, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFontTitle(CDalviNia* self, NativeString* fontName, double size, enFontStyle.FontStyle style, int option)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetFontTitle(fontName, size, style, option);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFontLegend(CDalviNia* self, NativeString* fontName, double size, enFontStyle.FontStyle style)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetFontLegend(fontName, size, style);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetChartPalette(CDalviNia* self, ChartElementID* id, enPaletteColorProp.PaletteColorProp prop, CustomPalette* customPal)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).GetPalette(id, prop, customPal);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartColorAnnotationLabel(CDalviNia* self, enColorKind.ColorKind kind, int labelIndex, uint color, enAxisAnnotation.AxisAnnotation annotation, enAtAxis.AtAxis atAxis)
	{
		if (GetChartControlTarget((GCRootChartControl*)((byte*)self + 36)) == null)
		{
			return false;
		}
		return GetChartControl((GCRootChartControl*)((byte*)self + 36)).SetColorAnnotationLabel(kind, labelIndex, color, annotation, atAxis);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartColor(CDalviNia* self, enColorKind.ColorKind kind, uint color)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetColor(kind, color);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartFrameKind(CDalviNia* self, enChartFrameKind.ChartFrameKind kind)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetFrameKind(kind);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartLegendPosition(CDalviNia* self, enLegendPosition.LegendPosition pos)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetLegendPosition(pos);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartLegendLayout(CDalviNia* self, enLegendLayout.LegendLayout layout)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).SetLegendLayout(layout);
	}

	/// <summary>
	/// The LoadChartTemplateMemory overloads load a template from a char buffer with explicit
	/// length, a NativeString, or a wide or byte template container; all return false when no
	/// control is attached.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LoadChartTemplateMemory(CDalviNia* self, char* str, int nLength)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).LoadTemplateMemory(str, nLength);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LoadChartTemplateMemory(CDalviNia* self, NativeString* str)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).LoadTemplateMemory(str);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LoadChartTemplateMemory(CDalviNia* self, NativeWideTemplateText* str)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).LoadTemplateMemory(str);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LoadChartTemplateMemory(CDalviNia* self, NativeTemplateText* str)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).LoadTemplateMemory(str);
	}

	/// <summary>
	/// Writes the current template into the byte container str, returning false when no control is
	/// attached.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StoreChartTemplateMemory(CDalviNia* self, NativeTemplateText* str)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).StoreTemplateMemory(str);
	}

	/// <summary>
	/// Returns -1 instead of false when no control is attached, so -1 marks that case.
	/// </summary>
	internal unsafe static int GetChartInsertionIndex(CDalviNia* self, ChartSeriesID* id)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return -1;
		}
		return GetChartControl(control).GetInsertionIndex(id);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetChartSeriesName(CDalviNia* self, ChartSeriesID* id, NativeString* name)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) == null)
		{
			return false;
		}
		return GetChartControl(control).GetSeriesName(id, name);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ChangeChartSeriesDPLabelStyleProp(CDalviNia* self, ChartSeriesID* SeriesID, enDPLabelStyleProp.DPLabelStyleProp prop, DPLabelStyle* labelStyle, int index, [MarshalAs(UnmanagedType.U1)] bool bCreate)
	{
		if (GetChartControlTarget((GCRootChartControl*)((byte*)self + 36)) == null)
		{
			return false;
		}
		return GetChartControl((GCRootChartControl*)((byte*)self + 36)).ChangeSeriesDPLabelStyleProp(SeriesID, prop, labelStyle, index, bCreate);
	}

	/// <summary>
	/// Stores a native callback for one of seven event slots (0 to 6). Slot n is the 4-byte int at
	/// chart + 8 + 4 * n; for example event 3 writes at offset 20. Returns true once stored.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartEventHandler(CDalviNia* chart, enEvents.Event eventId, void* pFn)
	{
		// The unsigned comparison also rejects negative event ids, since they convert to large
		// values.
		if (7u <= (uint)eventId)
		{
			return false;
		}
		byte* ptr = (byte*)chart;
		*(int*)((uint)eventId * 4 + ptr + 8) = (int)pFn;
		return true;
	}

	/// <summary>
	/// Passes bInvalidate to the control's Update; with no control attached nothing happens.
	/// </summary>
	internal unsafe static void UpdateChart(CDalviNia* self, [MarshalAs(UnmanagedType.U1)] bool bInvalidate)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			GetChartControl(control).Update(bInvalidate);
		}
	}

	/// <summary>
	/// Forwards when a control is attached but always returns false, whether or not the call ran;
	/// SetChartLegendItemsInColumn, SetChartLegendItemsInRow, PrintChartWithDialog and
	/// SetChartSeriesCoordinateValue do the same.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartLabelStyleName(CDalviNia* self, ChartSeriesID* SeriesID, int LabelIndex, ChartElementID* LabelStyle)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			GetChartControl(control).SetLabelStyleName(SeriesID, LabelIndex, LabelStyle);
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PrintChartWithDialog(CDalviNia* self)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			GetChartControl(control).PrintWithDialog();
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartLegendItemsInColumn(CDalviNia* self, int val)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			GetChartControl(control).SetLegendNumberOfItemsInColumn(val);
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartLegendItemsInRow(CDalviNia* self, int val)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			GetChartControl(control).SetLegendNumberOfItemsInRow(val);
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetChartSeriesCoordinateValue(CDalviNia* self, ChartSeriesID* SeriesID, enSeriesCoordprop.SeriesCoordprop prop, DataValue* value)
	{
		GCRootChartControl* control = (GCRootChartControl*)((byte*)self + 36);
		if (GetChartControlTarget(control) != null)
		{
			GetChartControl(control).SetSeriesCoordinateValue(SeriesID, prop, value);
		}
		return false;
	}

	/// <summary>
	/// Builds an empty inline string: size and capacity are zeroed, then ResetString without _Built
	/// sets capacity 7, size 0 and the terminator without freeing anything.
	/// </summary>
	internal unsafe static NativeString* ConstructString(NativeString* self)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		ResetString(self, false, 0u);
		return self;
	}

	/// <summary>
	/// Skips self-assignment; otherwise AssignString copies every character of _Right.
	/// </summary>
	internal unsafe static NativeString* AssignStringCopy(NativeString* self, NativeString* _Right)
	{
		if (self != _Right)
		{
			AssignString(self, _Right, 0u, uint.MaxValue);
		}
		return self;
	}

	/// <summary>
	/// Frees the vector's storage through TidyUIntVector; the struct itself stays in place.
	/// </summary>
	internal unsafe static void DestroyUIntVector(NativeUIntVector* self)
	{
		TidyUIntVector(self);
	}

	/// <summary>
	/// Appends *_Val to a vector laid out as first (offset 0), last (offset 4) and end-of-capacity
	/// (offset 8), each a 4-byte pointer. Growth may move the storage, so when _Val points into the
	/// vector its index is saved first and the element is re-read from the new storage.
	/// </summary>
	internal unsafe static void PushBackUIntVector(NativeUIntVector* self, uint* _Val)
	{
		uint last = (uint)(*(int*)((byte*)self + 4));
		// _Val counts as inside the vector when first <= _Val < last.
		if ((nuint)_Val < last && (uint)(*(int*)self) <= (nuint)_Val)
		{
			// Byte distance divided by 4 gives the element index; for example _Val at first + 8 is
			// index 2.
			nint index = (nint)_Val - *(int*)self >> 2;
			// Storage is full when last equals end, so one more slot is requested before writing.
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowUIntVector(self, 1u);
			}
			uint* source = (uint*)(index * 4 + *(int*)self);
			uint* target = (uint*)(*(int*)((byte*)self + 4));
			bool flag = false;
			try
			{
				if (target != null)
				{
					*target = *source;
				}
				flag = true;
			}
			finally
			{
				// On failure the empty two-argument delete runs and last is not advanced.
				if (!flag)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
		}
		else
		{
			// Value outside the vector: read it directly after growing, since growth cannot move
			// it.
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowUIntVector(self, 1u);
			}
			uint* target = (uint*)(*(int*)((byte*)self + 4));
			if (target != null)
			{
				*target = *_Val;
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
		}
	}

	/// <summary>
	/// Allocates an empty GCHandle and stores its IntPtr as a 4-byte int, ready for
	/// SetChartControlTarget.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static GCRootChartControl* AllocChartControlHandle(GCRootChartControl* self)
	{
		IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)self = (int)intPtr.ToPointer();
		return self;
	}

	/// <summary>
	/// Frees the chart-control handle and zeroes the slot; later Get calls on this slot must not
	/// happen.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeChartControlHandle(GCRootChartControl* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Points the handle at the managed chart wrapper, keeping it alive while the native chart
	/// holds the handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static GCRootChartControl* SetChartControlTarget(GCRootChartControl* self, CDalviNiaControl t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Target = t;
		return self;
	}

	/// <summary>
	/// Returns the attached CDalviNiaControl, or null when none has been set; the forwarders use
	/// this as their check.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CDalviNiaControl GetChartControlTarget(GCRootChartControl* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		return (CDalviNiaControl)gCHandle.Target;
	}

	/// <summary>
	/// Identical to GetChartControlTarget; the forwarders call it after the null check to make the
	/// actual call.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CDalviNiaControl GetChartControl(GCRootChartControl* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		return (CDalviNiaControl)gCHandle.Target;
	}

	/// <summary>
	/// Frees the double vector's storage through TidyDataSeries.
	/// </summary>
	internal unsafe static void DestroyDataSeries(NativeDataSeries* self)
	{
		TidyDataSeries(self);
	}

	/// <summary>
	/// Same as PushBackUIntVector for 8-byte doubles: an index into the vector is found by shifting
	/// the byte distance right by 3, and last advances by 8.
	/// </summary>
	internal unsafe static void PushBackDataSeries(NativeDataSeries* self, double* _Val)
	{
		uint last = (uint)(*(int*)((byte*)self + 4));
		if ((nuint)_Val < last && (uint)(*(int*)self) <= (nuint)_Val)
		{
			nint index = (nint)_Val - *(int*)self >> 3;
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowDataSeries(self, 1u);
			}
			double* source = (double*)(index * 8 + *(int*)self);
			double* target = (double*)(*(int*)((byte*)self + 4));
			bool flag = false;
			try
			{
				if (target != null)
				{
					*target = *source;
				}
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 8;
		}
		else
		{
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowDataSeries(self, 1u);
			}
			double* target = (double*)(*(int*)((byte*)self + 4));
			if (target != null)
			{
				*target = *_Val;
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 8;
		}
	}

	/// <summary>
	/// Only when storage exists: iterators are orphaned, the block is freed and all three pointers
	/// become 0, so an empty vector is left unchanged.
	/// </summary>
	internal unsafe static void TidyUIntVector(NativeUIntVector* self)
	{
		if (*(int*)self != 0)
		{
			OrphanAll((_Container_base0*)self);
			delete((void*)(*(int*)self));
			*(int*)self = 0;
			*(int*)((byte*)self + 4) = 0;
			*(int*)((byte*)self + 8) = 0;
		}
	}

	internal unsafe static void TidyDataSeries(NativeDataSeries* self)
	{
		if (*(int*)self != 0)
		{
			OrphanAll((_Container_base0*)self);
			delete((void*)(*(int*)self));
			*(int*)self = 0;
			*(int*)((byte*)self + 4) = 0;
			*(int*)((byte*)self + 8) = 0;
		}
	}

	/// <summary>
	/// Capacity in elements is (end - first) / 4; the proposed new capacity is 1.5 times that. When
	/// capacity + capacity / 2 would pass 1073741823 (the largest count whose byte size fits in 32
	/// bits), the proposal becomes 0. The larger of the proposal and _Count is returned. Examples:
	/// capacity 10 with _Count 1 gives 15; capacity 0 or 1 with _Count 1 gives 1.
	/// </summary>
	internal unsafe static uint GetGrowthCount(NativeUIntVector* self, uint _Count)
	{
		uint num = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
		uint num2 = num >> 1;
		uint num3;
		if (1073741823u - num2 < num)
		{
			num3 = 0u;
		}
		else
		{
			num3 = num2 + num;
		}
		uint result = num3;
		uint num4;
		if (num3 >= _Count)
		{
			num4 = result;
		}
		else
		{
			num4 = _Count;
		}
		result = num4;
		return result;
	}

	/// <summary>
	/// Same growth rule for 8-byte doubles, capped at 536870911 elements; capacity 4 with _Count 1
	/// gives 6.
	/// </summary>
	internal unsafe static uint GetDataSeriesGrowthCount(NativeDataSeries* self, uint _Count)
	{
		uint num = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 3);
		uint num2 = num >> 1;
		uint num3;
		if (536870911u - num2 < num)
		{
			num3 = 0u;
		}
		else
		{
			num3 = num2 + num;
		}
		uint result = num3;
		uint num4;
		if (num3 >= _Count)
		{
			num4 = result;
		}
		else
		{
			num4 = _Count;
		}
		result = num4;
		return result;
	}

	internal unsafe static uint* AllocUInts(NativeUIntAllocator* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (1073741823u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 4);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (uint*)ptr;
	}

	/// <summary>
	/// Same for doubles with an 8-byte element and a limit of 536870911.
	/// </summary>
	internal unsafe static double* AllocDoubles(NativeDoubleAllocator* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (536870911u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 8);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (double*)ptr;
	}

	/// <summary>
	/// Copies every field of an element id: byte 1, the name string at offset 2, the index at
	/// offset 26 and byte 0. The name goes through AssignStringCopy, so copying onto itself leaves
	/// the name alone.
	/// </summary>
	internal unsafe static ChartElementID* CopyElementId(ChartElementID* self, ChartElementID* Right)
	{
		*((byte*)self + 1) = *((byte*)Right + 1);
		AssignStringCopy((NativeString*)((byte*)self + 2), (NativeString*)((byte*)Right + 2));
		*(int*)((byte*)self + 26) = *(int*)((byte*)Right + 26);
		*(byte*)self = *(byte*)Right;
		return self;
	}

	/// <summary>
	/// Valid only when byte 0 is clear. With byte 1 set (index mode) the index at offset 26 must be
	/// 0 or more; with byte 1 clear the name, whose size sits at offset 18, must be non-empty.
	/// Example: index mode with index -1 is invalid.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsElementIdValid(ChartElementID* self)
	{
		if (*(byte*)self == 0)
		{
			byte b = *((byte*)self + 1);
			if (b == 0 || *(int*)((byte*)self + 26) >= 0)
			{
				if (b != 0 || *(int*)((byte*)self + 18) != 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A series id is two 30-byte element ids, at offsets 0 and 30, copied one after the other.
	/// </summary>
	internal unsafe static ChartSeriesID* CopySeriesId(ChartSeriesID* self, ChartSeriesID* Right)
	{
		CopyElementId((ChartElementID*)self, (ChartElementID*)Right);
		CopyElementId((ChartElementID*)((byte*)self + 30), (ChartElementID*)((byte*)Right + 30));
		return self;
	}

	/// <summary>
	/// The logger's GCHandle is in its first 4 bytes. Byte 5 requests that the log be opened first;
	/// byte 4, when set, means logging is off.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsErrorLogging(CNativeErrLogger* self)
	{
		// Opens the log once on first use, then clears the request byte so later calls skip it.
		if (*((byte*)self + 5) != 0)
		{
			OpenErrorLog(self);
			*((sbyte*)self + 5) = 0;
		}
		if (*((byte*)self + 4) != 0)
		{
			return false;
		}
		// With no CLogging target, calling IsLogging on null throws NullReferenceException, which
		// is caught and treated as not logging.
		try
		{
			return GetGCHandleTarget((GCRootLogging*)self).IsLogging();
		}
		catch (NullReferenceException)
		{
		}
		return false;
	}

	/// <summary>
	/// Creates a CLogging from the bool at offset 6, the uint at offset 7 and the int at offset 11,
	/// stores it in the handle, clears byte 4 to enable logging, then opens the log and writes
	/// system info. The handle must already be allocated.
	/// </summary>
	internal unsafe static void OpenErrorLog(CNativeErrLogger* self)
	{
		SetGCHandleTarget((GCRootLogging*)self, new CLogging(*((byte*)self + 6) != 0, (uint)(*(int*)((byte*)self + 7)), *(int*)((byte*)self + 11)));
		*((sbyte*)self + 4) = 0;
		// The target has to be set before these calls; OpenLog runs before ReportSystemInfo.
		GetGCHandleTarget((GCRootLogging*)self).OpenLog();
		GetGCHandleTarget((GCRootLogging*)self).ReportSystemInfo();
	}

	/// <summary>
	/// Builds an empty string and then takes over _Right's contents through MoveString, leaving
	/// _Right empty.
	/// </summary>
	internal unsafe static NativeString* ConstructStringMove(NativeString* self, NativeString* _Right)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		ResetString(self, false, 0u);
		MoveString(self, _Right);
		return self;
	}

	/// <summary>
	/// Same as PushBackUIntVector, except the outside-vector path also guards the write with a
	/// try/finally.
	/// </summary>
	internal unsafe static void EmplaceBackUIntVector(NativeUIntVector* self, uint* _Val)
	{
		uint last = (uint)(*(int*)((byte*)self + 4));
		if ((nuint)_Val < last && (uint)(*(int*)self) <= (nuint)_Val)
		{
			nint index = (nint)_Val - *(int*)self >> 2;
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowUIntVector(self, 1u);
			}
			uint* source = (uint*)(index * 4 + *(int*)self);
			uint* target = (uint*)(*(int*)((byte*)self + 4));
			bool flag = false;
			try
			{
				if (target != null)
				{
					*target = *source;
				}
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
		}
		else
		{
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowUIntVector(self, 1u);
			}
			uint* target = (uint*)(*(int*)((byte*)self + 4));
			bool flag2 = false;
			try
			{
				if (target != null)
				{
					*target = *_Val;
				}
				flag2 = true;
			}
			finally
			{
				if (!flag2)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
		}
	}

	/// <summary>
	/// Empties the vector by setting last to first; capacity and storage are kept, and iterators
	/// are orphaned first.
	/// </summary>
	internal unsafe static void ClearUIntVector(NativeUIntVector* self)
	{
		OrphanAll((_Container_base0*)self);
		*(int*)((byte*)self + 4) = *(int*)self;
	}

	/// <summary>
	/// Appends a NativeString to a vector of 24-byte strings by moving it in. When _Val is an
	/// element of this vector its index is saved before growth and that element is moved from, so
	/// it is left empty.
	/// </summary>
	internal unsafe static void PushBackAxisData(NativeAxisData* self, NativeString* _Val)
	{
		uint last = (uint)(*(int*)((byte*)self + 4));
		if ((nuint)_Val < last && (uint)(*(int*)self) <= (nuint)_Val)
		{
			// Example: _Val 48 bytes past first is index 2.
			nint index = ((nint)_Val - *(int*)self) / 24;
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowAxisData(self, 1u);
			}
			NativeString* source = (NativeString*)(index * 24 + *(int*)self);
			NativeString* target = (NativeString*)(*(int*)((byte*)self + 4));
			bool flag = false;
			try
			{
				if (target != null)
				{
					// Moves rather than copies, so the source element is reset to an empty inline
					// string.
					ConstructStringMove(target, source);
				}
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 24;
		}
		else
		{
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowAxisData(self, 1u);
			}
			NativeString* target = (NativeString*)(*(int*)((byte*)self + 4));
			bool flag2 = false;
			try
			{
				if (target != null)
				{
					ConstructStringMove(target, _Val);
				}
				flag2 = true;
			}
			finally
			{
				if (!flag2)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 24;
		}
	}

	/// <summary>
	/// Frees the string vector through TidyAxisData; the elements' own buffers are not visibly
	/// released here.
	/// </summary>
	internal unsafe static void DestroyAxisData(NativeAxisData* self)
	{
		TidyAxisData(self);
	}

	/// <summary>
	/// Frees the int vector's storage through TidyAxisSeries.
	/// </summary>
	internal unsafe static void DestroyAxisSeries(NativeAxisSeries* self)
	{
		TidyAxisSeries(self);
	}

	/// <summary>
	/// Same as PushBackUIntVector for 4-byte ints.
	/// </summary>
	internal unsafe static void PushBackAxisSeries(NativeAxisSeries* self, int* _Val)
	{
		uint last = (uint)(*(int*)((byte*)self + 4));
		if ((nuint)_Val < last && (uint)(*(int*)self) <= (nuint)_Val)
		{
			nint index = (nint)_Val - *(int*)self >> 2;
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowAxisSeries(self, 1u);
			}
			int* source = (int*)(index * 4 + *(int*)self);
			int* target = (int*)(*(int*)((byte*)self + 4));
			bool flag = false;
			try
			{
				if (target != null)
				{
					*target = *source;
				}
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
		}
		else
		{
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowAxisSeries(self, 1u);
			}
			int* target = (int*)(*(int*)((byte*)self + 4));
			if (target != null)
			{
				*target = *_Val;
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
		}
	}

	/// <summary>
	/// Appends one byte. The saved position is a plain byte offset since elements are 1 byte wide,
	/// and last advances by 1.
	/// </summary>
	internal unsafe static void PushBackTemplateText(NativeTemplateText* self, byte* _Val)
	{
		uint last = (uint)(*(int*)((byte*)self + 4));
		if ((nuint)_Val < last && (uint)(*(int*)self) <= (nuint)_Val)
		{
			uint offset = (uint)(int)((nint)_Val - *(int*)self);
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowTemplateText(self, 1u);
			}
			byte* source = (byte*)(*(int*)self + (int)offset);
			byte* target = (byte*)(*(int*)((byte*)self + 4));
			bool flag = false;
			try
			{
				if (target != null)
				{
					*target = *source;
				}
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 1;
		}
		else
		{
			if ((int)last == *(int*)((byte*)self + 8))
			{
				GrowTemplateText(self, 1u);
			}
			byte* target = (byte*)(*(int*)((byte*)self + 4));
			bool flag2 = false;
			try
			{
				if (target != null)
				{
					*target = *_Val;
				}
				flag2 = true;
			}
			finally
			{
				if (!flag2)
				{
					delete(target, target);
				}
			}
			*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 1;
		}
	}

	/// <summary>
	/// Moves _Right into self. An inline source copies size + 1 chars, terminator included (for
	/// "abc", 4 chars or 8 bytes). A heap source hands its pointer to self and clears it in _Right,
	/// so the buffer has one owner. Size and capacity are then copied, and _Right is reset to an
	/// empty inline string.
	/// </summary>
	internal unsafe static void MoveString(NativeString* self, NativeString* _Right)
	{
		// Capacity below 8 means the characters are inline in _Right.
		if ((uint)(*(int*)((byte*)_Right + 20)) < 8u)
		{
			uint num = (uint)(*(int*)((byte*)_Right + 16) + 1);
			if (num != 0)
			{
				memmove(self, _Right, num * 2);
			}
		}
		else
		{
			// Pointer takeover path: self gets _Right's heap address, and _Right's pointer slot is
			// zeroed so the final ResetString cannot free it.
			char** ptr = (char**)self;
			bool flag = false;
			try
			{
				if (self != null)
				{
					*(int*)self = *(int*)_Right;
				}
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					delete(ptr, self);
				}
			}
			*(int*)_Right = 0;
		}
		*(int*)((byte*)self + 16) = *(int*)((byte*)_Right + 16);
		*(int*)((byte*)self + 20) = *(int*)((byte*)_Right + 20);
		// _Right's capacity is not 8 or more after its pointer is zeroed only because ResetString
		// runs with _Built false, which skips the free and writes capacity 7.
		ResetString(_Right, false, 0u);
	}

	/// <summary>
	/// Same as TidyUIntVector for the int vector.
	/// </summary>
	internal unsafe static void TidyAxisSeries(NativeAxisSeries* self)
	{
		if (*(int*)self != 0)
		{
			OrphanAll((_Container_base0*)self);
			delete((void*)(*(int*)self));
			*(int*)self = 0;
			*(int*)((byte*)self + 4) = 0;
			*(int*)((byte*)self + 8) = 0;
		}
	}

	/// <summary>
	/// Growth for 24-byte strings: the capacity comes from dividing the byte span by 24, the cap is
	/// 178956970 elements, and the rule is otherwise the 1.5-times rule of GetGrowthCount.
	/// </summary>
	internal unsafe static uint GetAxisDataGrowthCount(NativeAxisData* self, uint _Count)
	{
		uint num = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 24);
		uint num2 = num >> 1;
		uint num3;
		if (178956970u - num2 < num)
		{
			num3 = 0u;
		}
		else
		{
			num3 = num2 + num;
		}
		uint result = num3;
		uint num4;
		if (num3 >= _Count)
		{
			num4 = result;
		}
		else
		{
			num4 = _Count;
		}
		result = num4;
		return result;
	}

	/// <summary>
	/// Growth for 4-byte ints, identical in numbers to GetGrowthCount.
	/// </summary>
	internal unsafe static uint GetAxisSeriesGrowthCount(NativeAxisSeries* self, uint _Count)
	{
		uint num = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
		uint num2 = num >> 1;
		uint num3;
		if (1073741823u - num2 < num)
		{
			num3 = 0u;
		}
		else
		{
			num3 = num2 + num;
		}
		uint result = num3;
		uint num4;
		if (num3 >= _Count)
		{
			num4 = result;
		}
		else
		{
			num4 = _Count;
		}
		result = num4;
		return result;
	}

	/// <summary>
	/// Byte elements need no division; the cap is uint.MaxValue. Example: capacity 100 with _Count
	/// 1 gives 150.
	/// </summary>
	internal unsafe static uint GetTemplateTextGrowthCount(NativeTemplateText* self, uint _Count)
	{
		uint num = (uint)(*(int*)((byte*)self + 8) - *(int*)self);
		uint num2 = num >> 1;
		uint num3;
		if (uint.MaxValue - num2 < num)
		{
			num3 = 0u;
		}
		else
		{
			num3 = num2 + num;
		}
		uint result = num3;
		uint num4;
		if (num3 >= _Count)
		{
			num4 = result;
		}
		else
		{
			num4 = _Count;
		}
		result = num4;
		return result;
	}

	/// <summary>
	/// Allocates _Count 24-byte strings; raw memory only, no string is constructed. Limit 178956970
	/// keeps _Count * 24 within 32 bits.
	/// </summary>
	internal unsafe static NativeString* AllocStrings(NativeStringAllocator* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeString*)ptr;
	}

	/// <summary>
	/// Allocates _Count ints with the same rules as AllocUInts.
	/// </summary>
	internal unsafe static int* AllocInts(NativeIntAllocator* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (1073741823u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 4);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (int*)ptr;
	}

	/// <summary>
	/// Frees each string's heap buffer from _First up to but not including _Last, stepping 24
	/// bytes; _Al is not used. An empty range does nothing.
	/// </summary>
	internal unsafe static void DestroyRange(NativeString* _First, NativeString* _Last, NativeStringAllocator* _Al)
	{
		if (_First != _Last)
		{
			NativeString* ptr = _First;
			do
			{
				ResetString(ptr, true, 0u);
				ptr = (NativeString*)((byte*)ptr + 24);
			}
			while (ptr != _Last);
		}
	}

	/// <summary>
	/// A paper-size item keeps its owner's address at offset 4 and an index at offset 8; the
	/// owner's PageSettings handle is at owner + 52. The value comes from that printer's PaperSizes
	/// collection at the index.
	/// </summary>
	internal unsafe static int GetPaperSizeHeight(CPaperSizeItem* self)
	{
		int index = *(int*)((byte*)self + 8);
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.PaperSizes[index].Height;
	}

	internal unsafe static int GetPaperSizeRawKind(CPaperSizeItem* self)
	{
		int index = *(int*)((byte*)self + 8);
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.PaperSizes[index].RawKind;
	}

	internal unsafe static int GetPaperSizeWidth(CPaperSizeItem* self)
	{
		int index = *(int*)((byte*)self + 8);
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.PaperSizes[index].Width;
	}

	/// <summary>
	/// Same lookup through the PaperSources collection.
	/// </summary>
	internal unsafe static int GetPaperSourceRawKind(CPaperSourceItem* self)
	{
		int index = *(int*)((byte*)self + 8);
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.PaperSources[index].RawKind;
	}

	/// <summary>
	/// Same lookup through PrinterResolutions, returning the horizontal value; the Y getter below
	/// returns the vertical one.
	/// </summary>
	internal unsafe static int GetPrinterResolutionX(CPrinterResolutionItem* self)
	{
		int index = *(int*)((byte*)self + 8);
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.PrinterResolutions[index].X;
	}

	internal unsafe static int GetPrinterResolutionY(CPrinterResolutionItem* self)
	{
		int index = *(int*)((byte*)self + 8);
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.PrinterResolutions[index].Y;
	}

	/// <summary>
	/// Copies the page Bounds into a tagRECT as left, top, right, bottom at offsets 0, 4, 8 and 12.
	/// Right and Bottom come from the Rectangle, so right = left + width. Bounds is read again for
	/// each field.
	/// </summary>
	internal unsafe static tagRECT* GetPageBounds(CPageSettings* self, tagRECT* result)
	{
		GCRootPageSettings* pPageSettings = (GCRootPageSettings*)((byte*)self + 52);
		Rectangle bounds = GetPageSettingsTarget(pPageSettings).Bounds;
		*(int*)result = bounds.Left;
		bounds = GetPageSettingsTarget(pPageSettings).Bounds;
		*(int*)((byte*)result + 4) = bounds.Top;
		bounds = GetPageSettingsTarget(pPageSettings).Bounds;
		*(int*)((byte*)result + 8) = bounds.Right;
		bounds = GetPageSettingsTarget(pPageSettings).Bounds;
		*(int*)((byte*)result + 12) = bounds.Bottom;
		return result;
	}

	/// <summary>
	/// Page-level getters here read the PageSettings through the handle at self + 52.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetPageColor(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 52)).Color;
	}

	internal unsafe static double GetHardMarginX(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 52)).HardMarginX;
	}

	internal unsafe static double GetHardMarginY(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 52)).HardMarginY;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLandscape(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 52)).Landscape;
	}

	/// <summary>
	/// Margins are written into the tagRECT in the same left, top, right, bottom order as
	/// GetPageBounds.
	/// </summary>
	internal unsafe static tagRECT* GetPageMargins(CPageSettings* self, tagRECT* result)
	{
		GCRootPageSettings* pPageSettings = (GCRootPageSettings*)((byte*)self + 52);
		*(int*)result = GetPageSettingsTarget(pPageSettings).Margins.Left;
		*(int*)((byte*)result + 4) = GetPageSettingsTarget(pPageSettings).Margins.Top;
		*(int*)((byte*)result + 8) = GetPageSettingsTarget(pPageSettings).Margins.Right;
		*(int*)((byte*)result + 12) = GetPageSettingsTarget(pPageSettings).Margins.Bottom;
		return result;
	}

	/// <summary>
	/// Interface pointers are fixed offsets into the object; GetPaperSizeInterface returns self +
	/// 4, and source, resolution and printer-settings use 8, 12 and 16. A null self gives null.
	/// </summary>
	internal unsafe static IPaperSize* GetPaperSizeInterface(CPageSettings* self)
	{
		nint result;
		if (self != null)
		{
			result = (nint)((byte*)self + 4);
		}
		else
		{
			result = 0;
		}
		return (IPaperSize*)result;
	}

	internal unsafe static IPaperSource* GetPaperSourceInterface(CPageSettings* self)
	{
		nint result;
		if (self != null)
		{
			result = (nint)((byte*)self + 8);
		}
		else
		{
			result = 0;
		}
		return (IPaperSource*)result;
	}

	/// <summary>
	/// Converts the float PrintableArea into a RECTF of four doubles at offsets 0, 8, 16 and 24 in
	/// left, top, right, bottom order.
	/// </summary>
	internal unsafe static RECTF* GetPrintableArea(CPageSettings* self, RECTF* result)
	{
		GCRootPageSettings* pPageSettings = (GCRootPageSettings*)((byte*)self + 52);
		RectangleF printableArea = GetPageSettingsTarget(pPageSettings).PrintableArea;
		RectangleF printableArea2 = GetPageSettingsTarget(pPageSettings).PrintableArea;
		RectangleF printableArea3 = GetPageSettingsTarget(pPageSettings).PrintableArea;
		RectangleF printableArea4 = GetPageSettingsTarget(pPageSettings).PrintableArea;
		double value = printableArea4.Left;
		double value2 = printableArea3.Top;
		double value3 = printableArea2.Right;
		double value4 = printableArea.Bottom;
		*(double*)result = value;
		*(double*)((byte*)result + 8) = value2;
		*(double*)((byte*)result + 16) = value3;
		*(double*)((byte*)result + 24) = value4;
		return result;
	}

	internal unsafe static IPrinterResolution* GetPrinterResolutionInterface(CPageSettings* self)
	{
		nint result;
		if (self != null)
		{
			result = (nint)((byte*)self + 12);
		}
		else
		{
			result = 0;
		}
		return (IPrinterResolution*)result;
	}

	internal unsafe static IPrinterSettings* GetPrinterSettingsInterface(CPageSettings* self)
	{
		nint result;
		if (self != null)
		{
			result = (nint)((byte*)self + 16);
		}
		else
		{
			result = 0;
		}
		return (IPrinterSettings*)result;
	}

	/// <summary>
	/// These default-paper getters read the handle at self + 48, not + 52, so self must address the
	/// part of the object this offset was laid out for.
	/// </summary>
	internal unsafe static int GetDefaultPaperHeight(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 48)).PaperSize.Height;
	}

	internal unsafe static int GetDefaultPaperRawKind(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 48)).PaperSize.RawKind;
	}

	internal unsafe static int GetDefaultPaperWidth(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 48)).PaperSize.Width;
	}

	/// <summary>
	/// Reads the handle at self + 44 and returns the current paper source's raw kind.
	/// </summary>
	internal unsafe static int GetDefaultPaperSourceKind(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 44)).PaperSource.RawKind;
	}

	/// <summary>
	/// Resolution getters read the handle at self + 40.
	/// </summary>
	internal unsafe static int GetDefaultResolutionX(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 40)).PrinterResolution.X;
	}

	internal unsafe static int GetDefaultResolutionY(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 40)).PrinterResolution.Y;
	}

	/// <summary>
	/// Printer-settings getters from here to GetToPage read the handle at self + 36 and query
	/// PageSettings.PrinterSettings.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanDuplex(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.CanDuplex;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsCollate(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.Collate;
	}

	internal unsafe static short GetCopies(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.Copies;
	}

	/// <summary>
	/// Returns null only when self - 16 is zero, i.e. self is the address 16; otherwise returns
	/// self + 4. The collection getters below use the same test with offsets 8, 12 and 16.
	/// </summary>
	internal unsafe static IDefaultPageSettings* GetDefaultPageSettingsInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self - 16 != 0)
		{
			result = (nint)((byte*)self + 4);
		}
		else
		{
			result = 0;
		}
		return (IDefaultPageSettings*)result;
	}

	internal unsafe static int GetFromPage(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.FromPage;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDefaultPrinter(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.IsDefaultPrinter;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPlotter(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.IsPlotter;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPrinterValid(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.IsValid;
	}

	internal unsafe static int GetLandscapeAngle(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.LandscapeAngle;
	}

	internal unsafe static int GetMaximumCopies(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.MaximumCopies;
	}

	internal unsafe static int GetMaximumPage(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.MaximumPage;
	}

	internal unsafe static int GetMinimumPage(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.MinimumPage;
	}

	internal unsafe static IPaperSizeCollection* GetPaperSizeCollectionInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self - 16 != 0)
		{
			result = (nint)((byte*)self + 8);
		}
		else
		{
			result = 0;
		}
		return (IPaperSizeCollection*)result;
	}

	internal unsafe static IPaperSourceCollection* GetPaperSourceCollectionInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self - 16 != 0)
		{
			result = (nint)((byte*)self + 12);
		}
		else
		{
			result = 0;
		}
		return (IPaperSourceCollection*)result;
	}

	internal unsafe static IPrinterResolutionCollection* GetPrinterResolutionCollectionInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self - 16 != 0)
		{
			result = (nint)((byte*)self + 16);
		}
		else
		{
			result = 0;
		}
		return (IPrinterResolutionCollection*)result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPrintToFile(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.PrintToFile;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SupportsColor(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.SupportsColor;
	}

	internal unsafe static int GetToPage(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 36)).PrinterSettings.ToPage;
	}

	/// <summary>
	/// Default-page getters read the handle at self + 32 and go through
	/// PrinterSettings.DefaultPageSettings; the rectangle is filled as in GetPageBounds.
	/// </summary>
	internal unsafe static tagRECT* GetDefaultBounds(CPageSettings* self, tagRECT* result)
	{
		GCRootPageSettings* pPageSettings = (GCRootPageSettings*)((byte*)self + 32);
		Rectangle bounds = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Bounds;
		*(int*)result = bounds.Left;
		bounds = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Bounds;
		*(int*)((byte*)result + 4) = bounds.Top;
		bounds = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Bounds;
		*(int*)((byte*)result + 8) = bounds.Right;
		bounds = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Bounds;
		*(int*)((byte*)result + 12) = bounds.Bottom;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetDefaultColor(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 32)).PrinterSettings.DefaultPageSettings.Color;
	}

	internal unsafe static double GetDefaultHardMarginX(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 32)).PrinterSettings.DefaultPageSettings.HardMarginX;
	}

	internal unsafe static double GetDefaultHardMarginY(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 32)).PrinterSettings.DefaultPageSettings.HardMarginY;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDefaultLandscape(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 32)).PrinterSettings.DefaultPageSettings.Landscape;
	}

	/// <summary>
	/// Default margins written left, top, right, bottom, as in GetPageMargins.
	/// </summary>
	internal unsafe static tagRECT* GetDefaultMargins(CPageSettings* self, tagRECT* result)
	{
		GCRootPageSettings* pPageSettings = (GCRootPageSettings*)((byte*)self + 32);
		*(int*)result = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Margins.Left;
		*(int*)((byte*)result + 4) = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Margins.Top;
		*(int*)((byte*)result + 8) = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Margins.Right;
		*(int*)((byte*)result + 12) = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.Margins.Bottom;
		return result;
	}

	/// <summary>
	/// Returns self + 16 with no null test.
	/// </summary>
	internal unsafe static IPaperSize* GetDefaultPaperSizeInterface(CPageSettings* self)
	{
		return (IPaperSize*)((byte*)self + 16);
	}

	/// <summary>
	/// Returns null only when self + 16 is zero; otherwise self + 20. The resolution getter below
	/// uses self + 24.
	/// </summary>
	internal unsafe static IPaperSource* GetDefaultPaperSourceInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self + 16 != 0)
		{
			result = (nint)((byte*)self + 20);
		}
		else
		{
			result = 0;
		}
		return (IPaperSource*)result;
	}

	internal unsafe static RECTF* GetDefaultPrintableArea(CPageSettings* self, RECTF* result)
	{
		GCRootPageSettings* pPageSettings = (GCRootPageSettings*)((byte*)self + 32);
		RectangleF printableArea = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.PrintableArea;
		RectangleF printableArea2 = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.PrintableArea;
		RectangleF printableArea3 = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.PrintableArea;
		RectangleF printableArea4 = GetPageSettingsTarget(pPageSettings).PrinterSettings.DefaultPageSettings.PrintableArea;
		double value = printableArea4.Left;
		double value2 = printableArea3.Top;
		double value3 = printableArea2.Right;
		double value4 = printableArea.Bottom;
		*(double*)result = value;
		*(double*)((byte*)result + 8) = value2;
		*(double*)((byte*)result + 16) = value3;
		*(double*)((byte*)result + 24) = value4;
		return result;
	}

	internal unsafe static IPrinterResolution* GetDefaultPrinterResolutionInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self + 16 != 0)
		{
			result = (nint)((byte*)self + 24);
		}
		else
		{
			result = 0;
		}
		return (IPrinterResolution*)result;
	}

	/// <summary>
	/// Returns self - 4 unless self - 20 is zero, in which case null.
	/// </summary>
	internal unsafe static IPrinterSettings* GetOwnerPrinterSettingsInterface(CPageSettings* self)
	{
		nint result;
		if ((long)self - 20 != 0)
		{
			result = (nint)((byte*)self - 4);
		}
		else
		{
			result = 0;
		}
		return (IPrinterSettings*)result;
	}

	/// <summary>
	/// Counts read the handle at self + 28, + 24 and + 20 for paper sizes, paper sources and
	/// resolutions.
	/// </summary>
	internal unsafe static int GetPaperSizeCount(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 28)).PrinterSettings.PaperSizes.Count;
	}

	internal unsafe static int GetPaperSourceCount(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 24)).PrinterSettings.PaperSources.Count;
	}

	internal unsafe static int GetPrinterResolutionCount(CPageSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)((byte*)self + 20)).PrinterSettings.PrinterResolutions.Count;
	}

	/// <summary>
	/// The default-settings part keeps owner addresses at offsets 12, 8 and 4 for paper size, paper
	/// source and resolution; each owner's PageSettings handle is at owner + 52.
	/// </summary>
	internal unsafe static int GetDefaultPaperHeightSetting(CPageSettings.CDefaultSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 12) + 52)).PrinterSettings.DefaultPageSettings.PaperSize.Height;
	}

	internal unsafe static int GetDefaultPaperRawKindSetting(CPageSettings.CDefaultSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 12) + 52)).PrinterSettings.DefaultPageSettings.PaperSize.RawKind;
	}

	internal unsafe static int GetDefaultPaperWidthSetting(CPageSettings.CDefaultSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 12) + 52)).PrinterSettings.DefaultPageSettings.PaperSize.Width;
	}

	internal unsafe static int GetDefaultPaperSourceSetting(CPageSettings.CDefaultSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 8) + 52)).PrinterSettings.DefaultPageSettings.PaperSource.RawKind;
	}

	internal unsafe static int GetDefaultResolutionXSetting(CPageSettings.CDefaultSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.DefaultPageSettings.PrinterResolution.X;
	}

	internal unsafe static int GetDefaultResolutionYSetting(CPageSettings.CDefaultSettings* self)
	{
		return GetPageSettingsTarget((GCRootPageSettings*)(*(int*)((byte*)self + 4) + 52)).PrinterSettings.DefaultPageSettings.PrinterResolution.Y;
	}

	/// <summary>
	/// Allocates an empty GCHandle for a PageSettings and stores its IntPtr in the first 4 bytes;
	/// it must exist before SetPageSettingsTarget.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static GCRootPageSettings* AllocPageSettingsHandle(GCRootPageSettings* self)
	{
		IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)self = (int)intPtr.ToPointer();
		return self;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot, after which no getter in this class may use it.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreePageSettingsHandle(GCRootPageSettings* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Points the handle at t, keeping that PageSettings alive for the native side.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static GCRootPageSettings* SetPageSettingsTarget(GCRootPageSettings* self, PageSettings t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		gCHandle.Target = t;
		return self;
	}

	/// <summary>
	/// Every page getter calls this; it returns null when no target has been set, and the caller's
	/// property access then throws NullReferenceException.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static PageSettings GetPageSettingsTarget(GCRootPageSettings* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(intPtr);
		return (PageSettings)gCHandle.Target;
	}

	/// <summary>
	/// Each node holder frees the pointer in its first 4 bytes.
	/// </summary>
	internal unsafe static void ReleaseNodeHolderA(NativeNodeHolderA* self)
	{
		delete((void*)(*(int*)self));
	}

	internal unsafe static void ReleaseNodeHolderB(NativeNodeHolderB* self)
	{
		delete((void*)(*(int*)self));
	}

	internal unsafe static void ReleaseNodeHolderC(NativeNodeHolderC* self)
	{
		delete((void*)(*(int*)self));
	}

	/// <summary>
	/// Frees a single node; self is unused.
	/// </summary>
	internal unsafe static void FreeNodeB(NativeNodeDeleterB* self, NativeTreeNodeB* _Pnode)
	{
		delete(_Pnode);
	}

	internal unsafe static void FreeNodeC(NativeNodeDeleterC* self, NativeTreeNodeC* _Pnode)
	{
		delete(_Pnode);
	}

	/// <summary>
	/// Only the node address is stored; the container argument is ignored.
	/// </summary>
	internal unsafe static NativeTreeIteratorA* InitTreeIteratorA(NativeTreeIteratorA* self, NativeTreeNodeA* _Pnode, NativeTreeContainerA* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal unsafe static NativeTreeIteratorB* InitTreeIteratorB(NativeTreeIteratorB* self, NativeTreeNodeB* _Pnode, NativeTreeContainerB* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal unsafe static NativeTreeIteratorC* InitTreeIteratorC(NativeTreeIteratorC* self, NativeTreeNodeC* _Pnode, NativeTreeContainerC* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	/// <summary>
	/// Frees a whole subtree. Node layout: link at offset 0 followed as the next node, link at
	/// offset 8 freed recursively, and a byte at offset 13 that is nonzero for the sentinel node.
	/// Recursion follows the offset-8 links and a loop walks the offset-0 chain, so a sentinel root
	/// frees nothing.
	/// </summary>
	internal unsafe static void DestroyTreeA(NativeTreeA* self, NativeTreeNodeA* _Rootnode)
	{
		NativeTreeNodeA* ptr = _Rootnode;
		if (*((sbyte*)_Rootnode + 13) == 0)
		{
			do
			{
				// The offset-8 subtree is freed before the current node, while the node's links
				// can still be read.
				DestroyTreeA(self, (NativeTreeNodeA*)(*(int*)((byte*)ptr + 8)));
				// The next node is read before delete, since the current node's memory is gone
				// afterwards.
				ptr = (NativeTreeNodeA*)(*(int*)ptr);
				delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*((sbyte*)ptr + 13) == 0);
		}
	}

	internal unsafe static void DestroyTreeB(NativeTreeB* self, NativeTreeNodeB* _Rootnode)
	{
		NativeTreeNodeB* ptr = _Rootnode;
		if (*((sbyte*)_Rootnode + 13) == 0)
		{
			do
			{
				DestroyTreeB(self, (NativeTreeNodeB*)(*(int*)((byte*)ptr + 8)));
				ptr = (NativeTreeNodeB*)(*(int*)ptr);
				delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*((sbyte*)ptr + 13) == 0);
		}
	}

	internal unsafe static void DestroyTreeC(NativeTreeC* self, NativeTreeNodeC* _Rootnode)
	{
		NativeTreeNodeC* ptr = _Rootnode;
		if (*((sbyte*)_Rootnode + 13) == 0)
		{
			do
			{
				DestroyTreeC(self, (NativeTreeNodeC*)(*(int*)((byte*)ptr + 8)));
				ptr = (NativeTreeNodeC*)(*(int*)ptr);
				delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*((sbyte*)ptr + 13) == 0);
		}
	}

	internal unsafe static NativeTreeNodeA* AllocNodesA(NativeNodeArrayAllocatorA* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeTreeNodeA*)ptr;
	}

	internal unsafe static NativeTreeNodeB* AllocNodesB(NativeNodeArrayAllocatorB* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeTreeNodeB*)ptr;
	}

	internal unsafe static NativeTreeNodeC* AllocNodesC(NativeNodeArrayAllocatorC* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeTreeNodeC*)ptr;
	}

	/// <summary>
	/// typeTag is never read; only its pointer type picks the node type returned.
	/// </summary>
	internal unsafe static NativeTreeNodeA* AllocTreeNodesA(uint _Count, NativeTreeNodeA* typeTag)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeTreeNodeA*)ptr;
	}

	internal unsafe static NativeTreeNodeB* AllocTreeNodesB(uint _Count, NativeTreeNodeB* typeTag)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeTreeNodeB*)ptr;
	}

	internal unsafe static NativeTreeNodeC* AllocTreeNodesC(uint _Count, NativeTreeNodeC* typeTag)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (178956970u < _Count)
			{
				ThrowBadAlloc();
				return null;
			}
			ptr = @new(_Count * 24);
			if (ptr == null)
			{
				ThrowBadAlloc();
				return null;
			}
		}
		return (NativeTreeNodeC*)ptr;
	}

	/// <summary>
	/// Frees one node with the native delete; self is not used.
	/// </summary>
	internal unsafe static void ReleaseNodeA(NativeNodeAllocatorA* self, NativeTreeNodeA* _Pnode)
	{
		delete(_Pnode);
	}

	internal unsafe static void ReleaseNodeB(NativeNodeAllocatorB* self, NativeTreeNodeB* _Pnode)
	{
		delete(_Pnode);
	}

	internal unsafe static void ReleaseNodeC(NativeNodeAllocatorC* self, NativeTreeNodeC* _Pnode)
	{
		delete(_Pnode);
	}
}
