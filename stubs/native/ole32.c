/* Stand-in for ole32.dll of Windows CE, built as libole32.so: CoCreateInstance gives the imaging
 * factory, whose CreateImageFromFile loads a PNG or JPEG through libgdiplus, and whose images draw
 * themselves stretched into a RECT on the graphics behind an HDC. Vtables follow IImagingFactory and
 * IImage of TeldaRia.cs; methods declared there without PreserveSig return an HRESULT and take one
 * more out-pointer for their uint result. */
#include <stdlib.h>
#include <string.h>
#include "gdi.h"

#define S_OK 0
#define E_FAIL ((int)0x80004005)
#define E_NOTIMPL ((int)0x80004001)
#define E_POINTER ((int)0x80004003)
#define PixelFormat32bppPARGB 0x000E200B

typedef struct { int left, top, right, bottom; } RECT;
typedef struct ComObject { void **vtbl; int refs; void *bitmap; uint32_t width, height; } ComObject;

static int QueryInterface(ComObject *self, const void *iid, void **out)
{
    *out = self;
    self->refs++;
    return S_OK;
}

static uint32_t AddRef(ComObject *self) { return ++self->refs; }

static uint32_t Release(ComObject *self)
{
    if (--self->refs > 0)
        return self->refs;
    if (self->bitmap)
        GdipDisposeImage(self->bitmap);
    free(self);
    return 0;
}

static int NotImplemented(ComObject *self) { return E_NOTIMPL; }

/* IImage::Draw(hdc, dstRect, srcRect): the whole image, stretched into the RECT. */
static int Draw(ComObject *self, void *hdc, RECT *dst, void *src, uint32_t *result)
{
    GdipBitmapData data;
    int rect[4] = { 0, 0, (int)self->width, (int)self->height };
    if (!hdc || !dst)
        return E_POINTER;
    if (GdipBitmapLockBits(self->bitmap, rect, 1, PixelFormat32bppPARGB, &data) != 0)
        return E_FAIL;
    cairo_surface_t *surface = cairo_image_surface_create_for_data(data.Scan0, 0, data.Width, data.Height, data.Stride);
    paint_stretched(hdc, surface, 0, 0, self->width, self->height, dst->left, dst->top,
                    dst->right - dst->left, dst->bottom - dst->top, 1.0);
    cairo_surface_destroy(surface);
    GdipBitmapUnlockBits(self->bitmap, &data);
    if (result)
        *result = S_OK;
    return S_OK;
}

static void *image_vtbl[] = { QueryInterface, AddRef, Release, NotImplemented, NotImplemented, NotImplemented,
                              Draw, NotImplemented, NotImplemented };

/* IImagingFactory::CreateImageFromFile(path, out image): a missing or unreadable file fails. */
static int CreateImageFromFile(ComObject *self, const uint16_t *path, ComObject **image)
{
    uint16_t buffer[4096];
    void *bitmap = NULL;
    int i;
    if (!path || !image)
        return E_POINTER;
    for (i = 0; path[i] && i < 4095; i++)
        buffer[i] = path[i] == '\\' ? '/' : path[i];
    buffer[i] = 0;
    if (GdipLoadImageFromFile(buffer, &bitmap) != 0 || !bitmap)
        return E_FAIL;
    ComObject *img = calloc(1, sizeof(ComObject));
    img->vtbl = image_vtbl;
    img->refs = 1;
    img->bitmap = bitmap;
    GdipGetImageWidth(bitmap, &img->width);
    GdipGetImageHeight(bitmap, &img->height);
    *image = img;
    return S_OK;
}

static void *factory_vtbl[] = { QueryInterface, AddRef, Release, NotImplemented, CreateImageFromFile };

/* Only the imaging factory, CLSID 327ABDA8-072B-11D3-9D7B-0000F81EF32E, is registered. */
int CoCreateInstance(const void *clsid, void *outer, uint32_t context, const void *iid, void **out)
{
    static const unsigned char factory_clsid[16] = { 0xA8, 0xBD, 0x7A, 0x32, 0x2B, 0x07, 0xD3, 0x11,
                                                     0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E };
    if (memcmp(clsid, factory_clsid, 16) != 0)
        return (int)0x80040154; /* REGDB_E_CLASSNOTREG */
    ComObject *factory = calloc(1, sizeof(ComObject));
    factory->vtbl = factory_vtbl;
    factory->refs = 1;
    *out = factory;
    return S_OK;
}
