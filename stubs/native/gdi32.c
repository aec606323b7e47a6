/*
 * Stand-in for the parts of Windows' gdi32 (and kernel32's IsDBCSLeadByte) that Telrivia.SmaPri's DCText and
 * FontDrawing call, which Mono lacks. Mapped with Mono's dllmap in Telrivia.SmaPri.dll.config.
 *
 * On Mono the HDC that Graphics.GetHdc gives is the GpGraphics itself, busy while the HDC is out.
 * Every call that measures or draws hands the graphics back (GdipReleaseDC), does the work with
 * libgdiplus on that same graphics, and takes the HDC again (GdipGetDC). Fonts made by CreateFontW
 * keep the face, height, width, weight, italic, underline and strike-out of the call; the face is
 * looked up among the installed fonts (a face only in a private font collection falls back to the
 * generic sans-serif face). The other DC state (text colour, background, alignment, modes,
 * character extra) is kept per HDC and returned as GDI returns it.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR;
typedef int GpStatus;
typedef void *HDC;
typedef struct { float X, Y, Width, Height; } RectF;
typedef struct { int32_t cx, cy; } SIZE;
typedef struct { int32_t abcA; uint32_t abcB; int32_t abcC; } ABC;
typedef struct {
    int32_t tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth, tmMaxCharWidth,
        tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
    WCHAR tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar;
    uint8_t tmItalic, tmUnderlined, tmStruckOut, tmPitchAndFamily, tmCharSet;
} TEXTMETRICW;

GpStatus GdipGetDC(void *graphics, HDC *hdc);
GpStatus GdipReleaseDC(void *graphics, HDC hdc);
GpStatus GdipCreateFontFamilyFromName(const WCHAR *name, void *collection, void **family);
GpStatus GdipGetGenericFontFamilySansSerif(void **family);
GpStatus GdipDeleteFontFamily(void *family);
GpStatus GdipGetEmHeight(void *family, int style, uint16_t *value);
GpStatus GdipGetCellAscent(void *family, int style, uint16_t *value);
GpStatus GdipGetCellDescent(void *family, int style, uint16_t *value);
GpStatus GdipCreateFont(void *family, float emSize, int style, int unit, void **font);
GpStatus GdipDeleteFont(void *font);
GpStatus GdipCreateSolidFill(uint32_t argb, void **brush);
GpStatus GdipDeleteBrush(void *brush);
GpStatus GdipStringFormatGetGenericTypographic(void **format);
GpStatus GdipCloneStringFormat(void *format, void **clone);
GpStatus GdipSetStringFormatFlags(void *format, int flags);
GpStatus GdipDeleteStringFormat(void *format);
GpStatus GdipSetTextRenderingHint(void *graphics, int hint);
GpStatus GdipDrawString(void *graphics, const WCHAR *text, int length, void *font, const RectF *rect, void *format, void *brush);
GpStatus GdipMeasureString(void *graphics, const WCHAR *text, int length, void *font, const RectF *layout, void *format,
                           RectF *box, int *fitted, int *lines);
GpStatus GdipTranslateWorldTransform(void *graphics, float dx, float dy, int order);
GpStatus GdipScaleWorldTransform(void *graphics, float sx, float sy, int order);
GpStatus GdipResetWorldTransform(void *graphics);

#define UNIT_PIXEL 2
#define HINT_SINGLE_BIT_PER_PIXEL_GRID_FIT 1
#define MEASURE_TRAILING_SPACES 0x0800

typedef struct Font {
    int32_t height, width, weight;
    int italic, underline, strikeout;
    WCHAR face[32];
    struct Font *next;
} Font;

typedef struct Dc {
    HDC hdc;
    Font *font;
    int32_t textColor, bkColor, bkMode, mapMode, graphicsMode, charExtra;
    uint32_t align;
} Dc;

static pthread_mutex_t sLock = PTHREAD_MUTEX_INITIALIZER;
static Dc sDcs[64];
static Font *sFonts;

/* The state of a DC, made with GDI's defaults on first use. */
static Dc *dc_of(HDC hdc)
{
    Dc *free_slot = NULL;
    for (int i = 0; i < 64; i++) {
        if (sDcs[i].hdc == hdc)
            return &sDcs[i];
        if (sDcs[i].hdc == NULL && free_slot == NULL)
            free_slot = &sDcs[i];
    }
    if (free_slot == NULL)
        free_slot = &sDcs[0];
    memset(free_slot, 0, sizeof(Dc));
    free_slot->hdc = hdc;
    free_slot->bkColor = 0xFFFFFF;
    free_slot->bkMode = 2; /* OPAQUE */
    free_slot->mapMode = 1; /* MM_TEXT */
    free_slot->graphicsMode = 1; /* GM_COMPATIBLE */
    return free_slot;
}

static int is_font(void *object)
{
    for (Font *f = sFonts; f != NULL; f = f->next)
        if (f == object)
            return 1;
    return 0;
}

static int style_of(const Font *f)
{
    return (f->weight >= 600 ? 1 : 0) | (f->italic ? 2 : 0) | (f->underline ? 4 : 0) | (f->strikeout ? 8 : 0);
}

/* A libgdiplus font for the DC's font at its natural width; *family and *em describe it. */
static void *gp_font(const Font *f, void **family, float *em, float *ascent, float *descent)
{
    uint16_t emHeight = 1, cellAscent = 1, cellDescent = 0;
    void *font = NULL;
    int style = style_of(f);
    if (GdipCreateFontFamilyFromName(f->face, NULL, family) != 0)
        GdipGetGenericFontFamilySansSerif(family);
    GdipGetEmHeight(*family, style, &emHeight);
    GdipGetCellAscent(*family, style, &cellAscent);
    GdipGetCellDescent(*family, style, &cellDescent);
    int32_t height = f->height == 0 ? 12 : f->height;
    /* a negative height is the character (em) height, a positive one the cell height */
    *em = height < 0 ? (float)-height : (float)height * emHeight / (cellAscent + cellDescent);
    *ascent = *em * cellAscent / emHeight;
    *descent = *em * cellDescent / emHeight;
    GdipCreateFont(*family, *em, style, UNIT_PIXEL, &font);
    return font;
}

static float measure(void *graphics, void *font, void *format, const WCHAR *text, int n)
{
    RectF layout = { 0, 0, 100000, 100000 }, box = { 0, 0, 0, 0 };
    if (n <= 0)
        return 0;
    GdipMeasureString(graphics, text, n, font, &layout, format, &box, NULL, NULL);
    return box.Width;
}

typedef struct {
    void *graphics, *family, *font, *format;
    float em, ascent, descent, scaleX;
    Dc *dc;
} Work;

/* Takes the graphics back from the HDC and prepares the DC's font. */
static void begin(Work *w, HDC hdc)
{
    void *typographic = NULL;
    pthread_mutex_lock(&sLock);
    w->dc = dc_of(hdc);
    w->graphics = hdc;
    GdipReleaseDC(w->graphics, hdc);
    Font deflt = { -12, 0, 400, 0, 0, 0, { 0 }, NULL };
    w->font = gp_font(w->dc->font ? w->dc->font : &deflt, &w->family, &w->em, &w->ascent, &w->descent);
    GdipStringFormatGetGenericTypographic(&typographic);
    GdipCloneStringFormat(typographic, &w->format);
    GdipSetStringFormatFlags(w->format, MEASURE_TRAILING_SPACES);
    w->scaleX = 1;
    if (w->dc->font && w->dc->font->width > 0) {
        WCHAR x = 'x';
        float natural = measure(w->graphics, w->font, w->format, &x, 1);
        if (natural > 0)
            w->scaleX = w->dc->font->width / natural;
    }
}

/* Hands the graphics back to the HDC. */
static void end(Work *w)
{
    HDC hdc = NULL;
    GdipDeleteStringFormat(w->format);
    GdipDeleteFont(w->font);
    GdipDeleteFontFamily(w->family);
    GdipGetDC(w->graphics, &hdc);
    pthread_mutex_unlock(&sLock);
}

static int32_t set_int(int32_t *field, int32_t value)
{
    int32_t old = *field;
    *field = value;
    return old;
}

int SetGraphicsMode(HDC hdc, int mode)
{
    pthread_mutex_lock(&sLock);
    int old = set_int(&dc_of(hdc)->graphicsMode, mode);
    pthread_mutex_unlock(&sLock);
    return old;
}

int SetMapMode(HDC hdc, int mode)
{
    pthread_mutex_lock(&sLock);
    int old = set_int(&dc_of(hdc)->mapMode, mode);
    pthread_mutex_unlock(&sLock);
    return old;
}

int SetTextCharacterExtra(HDC hdc, int extra)
{
    pthread_mutex_lock(&sLock);
    int old = set_int(&dc_of(hdc)->charExtra, extra);
    pthread_mutex_unlock(&sLock);
    return old;
}

int SetBkMode(HDC hdc, int mode)
{
    pthread_mutex_lock(&sLock);
    int old = set_int(&dc_of(hdc)->bkMode, mode);
    pthread_mutex_unlock(&sLock);
    return old;
}

int SetBkColor(HDC hdc, int color)
{
    pthread_mutex_lock(&sLock);
    int old = set_int(&dc_of(hdc)->bkColor, color);
    pthread_mutex_unlock(&sLock);
    return old;
}

int SetTextColor(HDC hdc, int color)
{
    pthread_mutex_lock(&sLock);
    int old = set_int(&dc_of(hdc)->textColor, color);
    pthread_mutex_unlock(&sLock);
    return old;
}

uint32_t SetTextAlign(HDC hdc, uint32_t align)
{
    pthread_mutex_lock(&sLock);
    Dc *dc = dc_of(hdc);
    uint32_t old = dc->align;
    dc->align = align;
    pthread_mutex_unlock(&sLock);
    return old;
}

void *CreateFontW(int height, int width, int escapement, int orientation, int weight, uint32_t italic,
                  uint32_t underline, uint32_t strikeout, uint32_t charset, uint32_t outPrecision,
                  uint32_t clipPrecision, uint32_t quality, uint32_t pitchAndFamily, const WCHAR *face)
{
    Font *f = calloc(1, sizeof(Font));
    f->height = height;
    f->width = width;
    f->weight = weight;
    f->italic = italic != 0;
    f->underline = underline != 0;
    f->strikeout = strikeout != 0;
    for (int i = 0; face != NULL && i < 31 && face[i] != 0; i++)
        f->face[i] = face[i];
    pthread_mutex_lock(&sLock);
    f->next = sFonts;
    sFonts = f;
    pthread_mutex_unlock(&sLock);
    return f;
}

void *SelectObject(HDC hdc, void *object)
{
    pthread_mutex_lock(&sLock);
    Dc *dc = dc_of(hdc);
    void *old = dc->font;
    if (is_font(object))
        dc->font = object;
    pthread_mutex_unlock(&sLock);
    return old;
}

int DeleteObject(void *object)
{
    pthread_mutex_lock(&sLock);
    int found = 0;
    for (Font **p = &sFonts; *p != NULL; p = &(*p)->next) {
        if (*p == object) {
            *p = ((Font *)object)->next;
            found = 1;
            break;
        }
    }
    for (int i = 0; found && i < 64; i++)
        if (sDcs[i].font == object)
            sDcs[i].font = NULL;
    pthread_mutex_unlock(&sLock);
    if (found)
        free(object);
    return found;
}

int GetTextMetricsW(HDC hdc, TEXTMETRICW *tm)
{
    Work w;
    begin(&w, hdc);
    WCHAR sample[52];
    for (int i = 0; i < 26; i++) {
        sample[i] = 'a' + i;
        sample[26 + i] = 'A' + i;
    }
    memset(tm, 0, sizeof(TEXTMETRICW));
    tm->tmAscent = (int32_t)ceilf(w.ascent);
    tm->tmDescent = (int32_t)ceilf(w.descent);
    tm->tmHeight = tm->tmAscent + tm->tmDescent;
    tm->tmInternalLeading = tm->tmHeight - (int32_t)lroundf(w.em);
    WCHAR x = 'x';
    tm->tmAveCharWidth = (int32_t)lroundf(measure(w.graphics, w.font, w.format, &x, 1) * w.scaleX);
    float widest = 0;
    for (int i = 0; i < 52; i++) {
        float width = measure(w.graphics, w.font, w.format, &sample[i], 1);
        widest = width > widest ? width : widest;
    }
    tm->tmMaxCharWidth = (int32_t)ceilf(widest * w.scaleX);
    tm->tmWeight = w.dc->font ? w.dc->font->weight : 400;
    tm->tmItalic = w.dc->font ? w.dc->font->italic : 0;
    tm->tmDigitizedAspectX = tm->tmDigitizedAspectY = 96;
    tm->tmFirstChar = 0x20;
    tm->tmLastChar = 0xFFFC;
    tm->tmDefaultChar = 0x1F;
    tm->tmBreakChar = 0x20;
    tm->tmCharSet = 1;
    end(&w);
    return 1;
}

int GetTextExtentPoint32W(HDC hdc, const WCHAR *text, int n, SIZE *size)
{
    Work w;
    begin(&w, hdc);
    float width = measure(w.graphics, w.font, w.format, text, n) + (float)w.dc->charExtra * n;
    size->cx = (int32_t)lroundf(width * w.scaleX);
    size->cy = (int32_t)ceilf(w.ascent) + (int32_t)ceilf(w.descent);
    end(&w);
    return 1;
}

int GetCharABCWidthsW(HDC hdc, uint32_t first, uint32_t last, ABC *abc)
{
    Work w;
    begin(&w, hdc);
    for (uint32_t c = first; c <= last; c++) {
        WCHAR ch = (WCHAR)c;
        abc[c - first].abcA = 0;
        abc[c - first].abcB = (uint32_t)lroundf(measure(w.graphics, w.font, w.format, &ch, 1) * w.scaleX);
        abc[c - first].abcC = 0;
    }
    end(&w);
    return 1;
}

int TextOutW(HDC hdc, int x, int y, const WCHAR *text, int n)
{
    Work w;
    void *brush = NULL;
    begin(&w, hdc);
    uint32_t color = (uint32_t)w.dc->textColor;
    GdipCreateSolidFill(0xFF000000u | ((color & 0xFF) << 16) | (color & 0xFF00) | ((color >> 16) & 0xFF), &brush);
    GdipSetTextRenderingHint(w.graphics, HINT_SINGLE_BIT_PER_PIXEL_GRID_FIT);
    GdipTranslateWorldTransform(w.graphics, (float)x, (float)y, 0);
    GdipScaleWorldTransform(w.graphics, w.scaleX, 1, 0);
    float left = 0;
    for (int i = 0; i < n; i++) {
        /* with a character extra each character is placed on its own, as GDI spaces them */
        int run = w.dc->charExtra == 0 ? n : 1;
        RectF at = { left, 0, 0, 0 };
        GdipDrawString(w.graphics, text + i, run, w.font, &at, w.format, brush);
        left += measure(w.graphics, w.font, w.format, text + i, run) + w.dc->charExtra / w.scaleX;
        i += run - 1;
    }
    GdipResetWorldTransform(w.graphics);
    GdipDeleteBrush(brush);
    end(&w);
    return 1;
}

int RemoveFontResourceExW(const WCHAR *file, uint32_t flags, void *reserved)
{
    /* fonts are not registered with this stand-in, so there is nothing to release */
    return 1;
}

/* kernel32: lead bytes of code page 932 (Shift_JIS) */
int IsDBCSLeadByte(uint8_t c)
{
    return (c >= 0x81 && c <= 0x9F) || (c >= 0xE0 && c <= 0xFC);
}
