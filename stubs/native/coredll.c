/* Stand-in for coredll.dll, the Windows CE system library, built as libcoredll.so beside the exe.
 * AlphaBlend really blends; the keyboard, window and LED calls are plain stand-ins for the phone
 * that return success and do nothing. */
#include "gdi.h"

typedef struct { unsigned char BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat; } BLENDFUNCTION;

/* Draws the source graphics' surface onto the destination with the constant alpha, stretching the
 * source rectangle onto the destination rectangle. */
int AlphaBlend(void *hdcDest, int xDest, int yDest, int cxDest, int cyDest, void *hdcSrc,
               int xSrc, int ySrc, int cxSrc, int cySrc, BLENDFUNCTION blend)
{
    if (!hdcDest || !hdcSrc)
        return 0;
    paint_stretched(hdcDest, cairo_get_target(((GpGraphicsHead *)hdcSrc)->ct), xSrc, ySrc, cxSrc, cySrc,
                    xDest, yDest, cxDest, cyDest, blend.SourceConstantAlpha / 255.0);
    return 1;
}

void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo) { }
void *GetDesktopWindow(void) { return (void *)1; }
int SetForegroundWindow(void *hWnd) { return 1; }
int NLedSetDevice(int nDeviceId, void *pInput) { return 1; }
