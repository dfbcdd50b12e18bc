/* The few libgdiplus and cairo calls that the native stand-ins make, declared here so that the build
 * needs only the run-time libraries (libgdiplus, libcairo2). Under libgdiplus an HDC from
 * Graphics.GetHdc() is the GpGraphics itself, whose second field is its cairo context. */
#include <stdint.h>

typedef struct _cairo cairo_t;
typedef struct _cairo_surface cairo_surface_t;
typedef struct { int backend; cairo_t *ct; } GpGraphicsHead;
/* libgdiplus fills more than the six public fields (palette, dpi, position...), hence the room after them. */
typedef struct { uint32_t Width, Height; int32_t Stride; int32_t PixelFormat; void *Scan0; uintptr_t Reserved; unsigned char Private[128]; } GdipBitmapData;

void cairo_save(cairo_t *cr);
void cairo_restore(cairo_t *cr);
void cairo_identity_matrix(cairo_t *cr);
void cairo_rectangle(cairo_t *cr, double x, double y, double width, double height);
void cairo_clip(cairo_t *cr);
void cairo_translate(cairo_t *cr, double tx, double ty);
void cairo_scale(cairo_t *cr, double sx, double sy);
void cairo_set_source_surface(cairo_t *cr, cairo_surface_t *surface, double x, double y);
void cairo_paint_with_alpha(cairo_t *cr, double alpha);
cairo_surface_t *cairo_get_target(cairo_t *cr);
cairo_surface_t *cairo_image_surface_create_for_data(unsigned char *data, int format, int width, int height, int stride);
void cairo_surface_destroy(cairo_surface_t *surface);

int GdipLoadImageFromFile(const uint16_t *filename, void **image);
int GdipGetImageWidth(void *image, uint32_t *width);
int GdipGetImageHeight(void *image, uint32_t *height);
int GdipBitmapLockBits(void *bitmap, const int *rect, uint32_t flags, int32_t format, GdipBitmapData *data);
int GdipBitmapUnlockBits(void *bitmap, GdipBitmapData *data);
int GdipDisposeImage(void *image);

/* Paints a surface of w x h pixels stretched onto (x, y, cx, cy) of the graphics behind hdc. */
static void paint_stretched(void *hdc, cairo_surface_t *src, double sx, double sy, double w, double h,
                            double x, double y, double cx, double cy, double alpha)
{
    cairo_t *ct = ((GpGraphicsHead *)hdc)->ct;
    if (w <= 0 || h <= 0)
        return;
    cairo_save(ct);
    cairo_identity_matrix(ct);
    cairo_rectangle(ct, x, y, cx, cy);
    cairo_clip(ct);
    cairo_translate(ct, x, y);
    cairo_scale(ct, cx / w, cy / h);
    cairo_set_source_surface(ct, src, -sx, -sy);
    cairo_paint_with_alpha(ct, alpha);
    cairo_restore(ct);
}
