/*
 * Provides Windows helpers for a colour-picking display and for text and registry work. It
 * declares the native GDI, user, registry and C runtime calls it needs, captures the screen into a
 * bitmap, draws gradients and hue bars, and converts between RGB and HSV using tolerance-based
 * comparisons. It also converts and sizes UTF-32, UTF-16 and UTF-8 text, writes values under
 * HKEY_CURRENT_USER, and packs ARGB pixels. Colour values go from bytes through ByteToFloat into
 * RGBToHSV, and come back through HSVToRGB and UnitToByte as a Color. The text converters advance
 * the caller's pointers and return ConversionOk, TargetExhausted or SourceIllegal, while the
 * sizing functions return the negated code.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Mirrors the Win32 blend descriptor that is passed by value to AlphaBlend; sequential layout
/// keeps the four bytes in declared order.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct BLENDFUNCTION
{
  public byte BlendOp;
  public byte BlendFlags;
  public byte SourceConstantAlpha;
  public byte AlphaFormat;
}

[SuppressUnmanagedCodeSecurity]
internal unsafe partial class Module
{
  /// <summary>
  /// Indices for GetSystemMetrics that return the primary screen's width and height in pixels.
  /// </summary>
  const int SM_CXSCREEN = 0;
  const int SM_CYSCREEN = 1;
  const uint SRCCOPY = 0x00CC0020;

  const uint REG_SZ = 1;
  const uint REG_BINARY = 3;
  /// <summary>
  /// Access mask requested by CreateRegistryKey, enough to set values but not to read them.
  /// </summary>
  const uint KEY_WRITE = 0x00020006;

  /// <summary>
  /// Well below one byte step of a colour channel, 1/255.
  /// </summary>
  const double EqualTol = 0.00001;

  /// <summary>
  /// StrictConversion and ConversionOk both equal 0, so a flags value of 0 selects strict checking
  /// and any other value selects lenient checking.
  /// </summary>
  const int StrictConversion = 0;
  const int ConversionOk = 0;
  const int TargetExhausted = 2;
  const int SourceIllegal = 3;

  [DllImport("user32.dll")]
  public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

  [DllImport("user32.dll")]
  public static extern IntPtr GetDC(IntPtr hWnd);

  [DllImport("user32.dll")]
  public static extern int GetSystemMetrics(int index);

  [DllImport("user32.dll")]
  public static extern int GetCursorPos(out Point point);

  [DllImport("user32.dll")]
  public static extern short GetAsyncKeyState(int key);

  [DllImport("user32.dll")]
  public static extern int FillRect(IntPtr hDC, IntPtr rect, IntPtr brush);

  [DllImport("gdi32.dll")]
  public static extern int GetDIBits(IntPtr hDC, IntPtr bitmap, uint start, uint lines, IntPtr bits, IntPtr bitmapInfo, uint usage);

  [DllImport("gdi32.dll")]
  public static extern int SetDIBits(IntPtr hDC, IntPtr bitmap, uint start, uint lines, IntPtr bits, IntPtr bitmapInfo, uint usage);

  [DllImport("gdi32.dll")]
  public static extern int DeleteObject(IntPtr obj);

  [DllImport("gdi32.dll")]
  public static extern int BitBlt(IntPtr hDest, int x, int y, int width, int height, IntPtr hSource, int sourceX, int sourceY, uint rop);

  [DllImport("gdi32.dll")]
  public static extern int StretchBlt(IntPtr hDest, int x, int y, int width, int height, IntPtr hSource, int sourceX, int sourceY, int sourceWidth, int sourceHeight, uint rop);

  [DllImport("gdi32.dll")]
  public static extern IntPtr SelectObject(IntPtr hDC, IntPtr obj);

  [DllImport("gdi32.dll")]
  public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);

  [DllImport("gdi32.dll")]
  public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

  [DllImport("gdi32.dll")]
  public static extern int DeleteDC(IntPtr hDC);

  [DllImport("gdi32.dll")]
  public static extern IntPtr CreateDIBSection(IntPtr hDC, IntPtr bitmapInfo, uint usage, out IntPtr bits, IntPtr section, uint offset);

  [DllImport("gdi32.dll")]
  public static extern IntPtr CreateDIBitmap(IntPtr hDC, IntPtr header, uint init, IntPtr bits, IntPtr bitmapInfo, uint usage);

  [DllImport("gdi32.dll")]
  public static extern IntPtr CreateSolidBrush(uint color);

  [DllImport("gdi32.dll")]
  public static extern int GetObjectW(IntPtr obj, int size, IntPtr buffer);

  [DllImport("msimg32.dll")]
  public static extern int AlphaBlend(IntPtr hDest, int x, int y, int width, int height, IntPtr hSource, int sourceX, int sourceY, int sourceWidth, int sourceHeight, BLENDFUNCTION blend);

  [DllImport("msimg32.dll")]
  public static extern int TransparentBlt(IntPtr hDest, int x, int y, int width, int height, IntPtr hSource, int sourceX, int sourceY, int sourceWidth, int sourceHeight, uint transparent);

  [DllImport("advapi32.dll")]
  public static extern int RegCloseKey(IntPtr hKey);

  [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
  public static extern int RegCreateKeyExW(IntPtr hKey, char* subKey, uint reserved, char* keyClass, uint options, uint samDesired, IntPtr securityAttributes, IntPtr* result, uint* disposition);

  [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
  public static extern int RegQueryValueExW(IntPtr hKey, char* valueName, uint* reserved, uint* type, byte* data, uint* dataSize);

  [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
  public static extern int RegSetValueExW(IntPtr hKey, char* valueName, uint reserved, uint type, byte* data, uint dataSize);

  [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
  public static extern ushort towupper(ushort c);

  [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
  public static extern ushort towlower(ushort c);

  /// <summary>
  /// Copies the primary screen into a new bitmap compatible with the screen; the caller owns the
  /// returned handle. The original bitmap is selected back before DeleteDC, so the captured bitmap
  /// is no longer held by the memory DC when that DC is destroyed.
  /// </summary>
  public static IntPtr CaptureScreen()
  {
    IntPtr screenDC = GetDC(IntPtr.Zero);
    int width = GetSystemMetrics(SM_CXSCREEN);
    int height = GetSystemMetrics(SM_CYSCREEN);
    IntPtr memoryDC = CreateCompatibleDC(screenDC);
    IntPtr bitmap = CreateCompatibleBitmap(screenDC, width, height);
    IntPtr oldBitmap = SelectObject(memoryDC, bitmap);
    BitBlt(memoryDC, 0, 0, width, height, screenDC, 0, 0, SRCCOPY);
    SelectObject(memoryDC, oldBitmap);
    DeleteDC(memoryDC);
    ReleaseDC(IntPtr.Zero, screenDC);
    return bitmap;
  }

  /// <summary>
  /// Does nothing when rect is empty. The brush and fill area grow by one pixel on each side so the
  /// gradient reaches the edges. When flags bit 0 is set, the gradient runs vertically from
  /// endColor at the top; otherwise it runs horizontally from startColor on the left.
  /// </summary>
  public static void DrawGradient(Graphics grP, ref Rectangle rect, Color startColor, Color endColor, uint flags)
  {
    if (rect.Height > 0 && rect.Width > 0)
    {
      Rectangle area = rect;
      area.Inflate(1, 1);
      LinearGradientBrush brush;
      if ((flags & 1u) != 0u)
      {
        brush = new LinearGradientBrush(area, endColor, startColor, LinearGradientMode.Vertical);
      }
      else
      {
        brush = new LinearGradientBrush(area, startColor, endColor, LinearGradientMode.Horizontal);
      }
      grP.FillRectangle(brush, area);
      brush.Dispose();
    }
  }

  /// <summary>
  /// Draws one vertical line per column of the rectangle inflated by one pixel. The pen colour
  /// changes after each line, so column k (k ≥ 1) shows hue (k−1)·step. For a rect 100 wide, the
  /// area is 102 wide and step is 3.6. The last column shows 360°, which HSVToRGB treats as 0°, so
  /// the bar wraps back to red.
  /// </summary>
  public static void DrawHueBar(Graphics grP, ref Rectangle rect, double saturation, double brightness)
  {
    Rectangle area = rect;
    area.Inflate(1, 1);
    double step = 360d / (area.Width - 2);
    double hue = 0d;
    Pen pen = new Pen(HSVToRGB(0d, saturation, brightness, 255), 1f);
    int right = area.Right;
    for (int x = area.Left; x < right; x++)
    {
      grP.DrawLine(pen, x, area.Top, x, area.Bottom);
      pen.Color = HSVToRGB(hue, saturation, brightness, 255);
      hue += step;
    }
    pen.Dispose();
  }

  /// <summary>
  /// Values count as equal only when they differ by strictly less than EqualTol. IsLess and
  /// IsGreater need a gap of at least EqualTol, so two close values are neither less nor greater
  /// than each other.
  /// </summary>
  public static bool IsEqual(double val1, double val2)
  {
    double diff = val1 - val2;
    return diff < EqualTol && diff > -EqualTol;
  }

  public static bool IsLess(double val1, double val2)
  {
    return val1 - val2 <= -EqualTol;
  }

  public static bool IsGreater(double val1, double val2)
  {
    return val1 - val2 >= EqualTol;
  }

  /// <summary>
  /// Maps the range 0 to 1 onto 0 to 255 by truncation, so 0.5 becomes 127. Inputs outside the
  /// range are clamped.
  /// </summary>
  public static byte UnitToByte(double val)
  {
    if (val <= 0d)
      return 0;
    if (val >= 1d)
      return 255;
    return (byte)(uint)(val * 255d);
  }

  /// <summary>
  /// Truncates toward zero within 0 to 255, so 12.9 becomes 12.
  /// </summary>
  public static byte ClampToByte(double val)
  {
    if (val <= 0d)
      return 0;
    if (val >= 255d)
      return 255;
    return (byte)(uint)val;
  }

  /// <summary>
  /// The factor is about 1/255, which makes 255 map to about 1.0 and 0 map to 0.
  /// </summary>
  public static float ByteToFloat(byte val)
  {
    return val * 0.003921569f;
  }

  /// <summary>
  /// Alpha is kept. Each channel is multiplied and clamped, so R 200 with scale 1.5 gives 300,
  /// which clamps to 255.
  /// </summary>
  public static Color ScaleBrightness(Color color, double scale)
  {
    byte blue = ClampToByte(color.B * scale);
    byte green = ClampToByte(color.G * scale);
    byte red = ClampToByte(color.R * scale);
    return Color.FromArgb(color.A, red, green, blue);
  }

  /// <summary>
  /// Takes channels in the range 0 to 1. Returns hue in degrees [0, 360), and saturation and value
  /// in 0 to 1. Maximum and minimum are found with the tolerance comparisons.
  /// </summary>
  public static void RGBToHSV(double r, double g, double b, double* h, double* s, double* v)
  {
    double max = r;
    if (IsGreater(g, r))
      max = g;
    if (IsGreater(b, max))
      max = b;

    double min = r;
    if (IsLess(g, r))
      min = g;
    if (IsLess(b, min))
      min = b;

    *v = max;

    // A black input gives zero saturation, which avoids dividing by a zero maximum.
    if (IsEqual(max, 0d))
      *s = 0d;
    else
      *s = (max - min) / max;

    // A grey input has no defined hue, so the hue is set to 0.
    if (IsEqual(*s, 0d))
    {
      *h = 0d;
    }
    else
    {
      *h = 0d;
      double delta = max - min;
      double redDist = (max - r) / delta;
      double greenDist = (max - g) / delta;
      double blueDist = (max - b) / delta;

      // The channel holding the maximum sets the sector offset: red 0, green 2, blue 4. For r=1,
      // g=0.5, b=0, greenDist is 0.5 and blueDist is 1, so h = 1 − 0.5 = 0.5, which gives 30°.
      if (IsEqual(r, max))
        *h = blueDist - greenDist;
      else if (IsEqual(g, max))
        *h = redDist + 2d - blueDist;
      else if (IsEqual(b, max))
        *h = greenDist + 4d - redDist;

      *h = *h * 60d;
      // A negative hue wraps around. For r=1, g=0, b=0.5, h is 0.5 − 1 = −0.5, which gives −30°,
      // then 330°.
      if (IsLess(*h, 0d))
        *h = *h + 360d;
    }
  }

  /// <summary>
  /// Scales each byte by 1/255 before converting, so callers get the same ranges as the double
  /// overload.
  /// </summary>
  public static void RGBToHSV(byte rb, byte gb, byte bb, double* h, double* s, double* v)
  {
    RGBToHSV(ByteToFloat(rb), ByteToFloat(gb), ByteToFloat(bb), h, s, v);
  }

  public static void RGBToHSV(Color color, double* h, double* s, double* v)
  {
    RGBToHSV(ByteToFloat(color.R), ByteToFloat(color.G), ByteToFloat(color.B), h, s, v);
  }

  /// <summary>
  /// All channels start at v, so a saturation near zero returns a grey with each channel equal to
  /// v.
  /// </summary>
  public static void HSVToRGB(double h, double s, double v, double* r, double* g, double* b)
  {
    *r = v;
    *g = v;
    *b = v;

    if (IsEqual(s, 0d))
      return;

    // A hue of 360 is mapped to 0 so that the sector index stays within 0 to 5.
    if (IsEqual(h, 360d))
      h = 0d;

    // Splits the hue into a 60° sector and a fraction within it. p, q and t are the low, falling
    // and rising channel levels.
    h *= 1d / 60d;
    int sector = (int)h;
    double fraction = h - sector;
    double p = (1d - s) * v;
    double q = (1d - fraction * s) * v;
    double t = (1d - (1d - fraction) * s) * v;

    // For h=90, s=1, v=1: h becomes 1.5, giving sector 1 and fraction 0.5, so the result is (0.5,
    // 1, 0). A hue outside [0, 360) matches no case, and every channel stays at v.
    switch (sector)
    {
      case 0:
        *r = v; *g = t; *b = p;
        break;
      case 1:
        *r = q; *g = v; *b = p;
        break;
      case 2:
        *r = p; *g = v; *b = t;
        break;
      case 3:
        *r = p; *g = q; *b = v;
        break;
      case 4:
        *r = t; *g = p; *b = v;
        break;
      case 5:
        *r = v; *g = p; *b = q;
        break;
    }
  }

  /// <summary>
  /// Returns a Color with the given alpha; channels are truncated by UnitToByte.
  /// </summary>
  public static Color HSVToRGB(double h, double s, double v, int alpha)
  {
    double r, g, b;
    HSVToRGB(h, s, v, &r, &g, &b);
    return Color.FromArgb(alpha, UnitToByte(r), UnitToByte(g), UnitToByte(b));
  }

  /// <summary>
  /// 0° points right of the centre. Angles turn counterclockwise on screen because the sine is
  /// subtracted from Y. For 90°, radius 10 and centre (50,50), the result is (50,40).
  /// </summary>
  public static Point PointOnCircle(double degrees, double radius, Point centerPoint)
  {
    double radians = degrees * (Math.PI / 180d);
    return new Point((int)(Math.Floor(Math.Cos(radians) * radius) + centerPoint.X), (int)(centerPoint.Y - Math.Floor(Math.Sin(radians) * radius)));
  }

  /// <summary>
  /// Spaces points evenly around the circle, starting at 0°. Four points land at 0, 90, 180 and
  /// 270°, and an empty array is left untouched.
  /// </summary>
  public static void CalcCirclePoints(Point[] points, double radius, Point centerPoint)
  {
    int count = points.Length;
    for (int i = 0; i < count; i++)
    {
      points[i] = PointOnCircle(i * 360 / (double)count, radius, centerPoint);
    }
  }

  /// <summary>
  /// Fills the array with fully saturated hues, truncated to whole degrees. Seven colours get the
  /// hues 0, 51, 102 and so on.
  /// </summary>
  public static void CalcColors(Color[] colors, double bright)
  {
    int count = colors.Length;
    for (int i = 0; i < count; i++)
    {
      colors[i] = HSVToRGB((int)(i * 360 / (double)count), 1d, bright, 255);
    }
  }

  /// <summary>
  /// Memory from this method must be released with dorviza_utils_deallocate.
  /// </summary>
  public static void* dorviza_utils_allocate(uint num)
  {
    // Allocates unmanaged memory through Marshal.AllocHGlobal; the contents are not initialised.
    return Marshal.AllocHGlobal((int)num).ToPointer();
  }

  public static void dorviza_utils_deallocate(void* ptr)
  {
    Marshal.FreeHGlobal(new IntPtr(ptr));
  }

  /// <summary>
  /// Converts from *sourceStart up to sourceEnd into *targetStart up to targetEnd. Both positions
  /// are written back on return, so after TargetExhausted the caller can continue from where it
  /// stopped.
  /// </summary>
  public static int ConvertUTF32toUTF16(uint** sourceStart, uint* sourceEnd, ushort** targetStart, ushort* targetEnd, int flags)
  {
    int result = ConversionOk;
    uint* source = *sourceStart;
    ushort* target = *targetStart;
    while (source < sourceEnd)
    {
      if (target >= targetEnd)
      {
        result = TargetExhausted;
        break;
      }
      uint ch = *source++;
      if (ch <= 0xFFFF)
      {
        // In strict mode, a surrogate value stops the conversion with the source pointer left on
        // it.
        if (flags == StrictConversion && ch >= 0xD800 && ch <= 0xDFFF)
        {
          --source;
          result = SourceIllegal;
          break;
        }
        *target++ = (ushort)ch;
      }
      else if (ch > 0x10FFFF)
      {
        // A value above 0x10FFFF stops the conversion in strict mode; in lenient mode it becomes
        // U+FFFD.
        if (flags == StrictConversion)
        {
          --source;
          result = SourceIllegal;
          break;
        }
        else
          *target++ = 0xFFFD;
      }
      else
      {
        // A supplementary character needs two output slots. The source pointer steps back so the
        // whole character is retried later.
        if (target + 1 >= targetEnd)
        {
          --source;
          result = TargetExhausted;
          break;
        }
        // U+1F600 minus 0x10000 gives 0xF600. Its top ten bits give 0xD83D and its low ten bits
        // give 0xDE00.
        ch -= 0x10000;
        *target++ = (ushort)((ch >> 10) + 0xD800);
        *target++ = (ushort)((ch & 0x3FF) + 0xDC00);
      }
    }
    *sourceStart = source;
    *targetStart = target;
    return result;
  }

  /// <summary>
  /// Follows the same pointer and status rules as ConvertUTF32toUTF16, in the other direction.
  /// </summary>
  public static int ConvertUTF16toUTF32(ushort** sourceStart, ushort* sourceEnd, uint** targetStart, uint* targetEnd, int flags)
  {
    int result = ConversionOk;
    ushort* source = *sourceStart;
    uint* target = *targetStart;
    while (source < sourceEnd)
    {
      // If the output is full, the source rewinds to this position, so a surrogate pair already
      // read is not split.
      ushort* oldSource = source;
      uint ch = *source++;
      // A high surrogate that is the last unit of the input is not paired and is written out as it
      // is, even in strict mode.
      if (ch >= 0xD800 && ch <= 0xDBFF && source < sourceEnd)
      {
        uint ch2 = *source;
        if (ch2 >= 0xDC00 && ch2 <= 0xDFFF)
        {
          // The pair D83D DE00 gives (0x3D << 10) + 0x200 + 0x10000, which is 0x1F600.
          ch = ((ch - 0xD800) << 10) + (ch2 - 0xDC00) + 0x10000;
          ++source;
        }
        else if (flags == StrictConversion)
        {
          // Leaves the source on the unpaired high surrogate. In lenient mode, that unit is
          // written alone and the next unit is read normally.
          --source;
          result = SourceIllegal;
          break;
        }
      }
      else if (flags == StrictConversion && ch >= 0xDC00 && ch <= 0xDFFF)
      {
        --source;
        result = SourceIllegal;
        break;
      }
      if (target >= targetEnd)
      {
        source = oldSource;
        result = TargetExhausted;
        break;
      }
      *target++ = ch;
    }
    *sourceStart = source;
    *targetStart = target;
    return result;
  }

  /// <summary>
  /// Checks one sequence of length bytes starting at source and returns 1 if it is legal, else 0.
  /// Lengths outside 1 to 4 are rejected. The cases fall through from the last byte back to the
  /// lead byte.
  /// </summary>
  public static byte IsLegalUTF8(byte* source, int length)
  {
    byte* srcptr = source + length;
    byte a;
    switch (length)
    {
      default:
        return 0;
      case 4:
        // Each trailing byte must lie between 0x80 and 0xBF.
        a = *--srcptr;
        if (a < 0x80 || a > 0xBF)
          return 0;
        goto case 3;
      case 3:
        a = *--srcptr;
        if (a < 0x80 || a > 0xBF)
          return 0;
        goto case 2;
      case 2:
        // This reads the second byte without moving the pointer. Its allowed range depends on the
        // lead byte, which rules out overlong forms, surrogates and code points above 0x10FFFF.
        a = *(srcptr - 1);
        if (a > 0xBF)
          return 0;
        switch (*source)
        {
          case 0xE0:
            if (a < 0xA0)
              return 0;
            break;
          case 0xED:
            if (a > 0x9F)
              return 0;
            break;
          case 0xF0:
            if (a < 0x90)
              return 0;
            break;
          case 0xF4:
            if (a > 0x8F)
              return 0;
            break;
          default:
            if (a < 0x80)
              return 0;
            break;
        }
        goto case 1;
      case 1:
        // Lead bytes from 0x80 to 0xC1 are rejected: those from 0x80 to 0xBF are continuation
        // bytes, and 0xC0 and 0xC1 could only start overlong forms.
        if (*source >= 0x80 && *source < 0xC2)
          return 0;
        break;
    }
    // Lead bytes above 0xF4 would encode values beyond 0x10FFFF.
    return (byte)(*source <= 0xF4 ? 1 : 0);
  }

  /// <summary>
  /// Counts the UTF-8 bytes needed, pairing surrogates the same way as ConvertUTF16toUTF32. "A",
  /// U+00E9, U+20AC and U+1F600 need 1+2+3+4 = 10 bytes. In strict mode, an unpaired surrogate
  /// returns −3.
  /// </summary>
  public static int SizeNeededForUTF8(ushort* sourceStart, ushort* sourceEnd, int flags)
  {
    int size = 0;
    ushort* source = sourceStart;
    while (source < sourceEnd)
    {
      uint ch = *source++;
      if (ch >= 0xD800 && ch <= 0xDBFF && source < sourceEnd)
      {
        uint ch2 = *source;
        if (ch2 >= 0xDC00 && ch2 <= 0xDFFF)
        {
          ch = ((ch - 0xD800) << 10) + (ch2 - 0xDC00) + 0x10000;
          ++source;
        }
        else if (flags == StrictConversion)
        {
          return -SourceIllegal;
        }
      }
      else if (flags == StrictConversion && ch >= 0xDC00 && ch <= 0xDFFF)
      {
        return -SourceIllegal;
      }

      if (ch < 0x80)
        size += 1;
      else if (ch < 0x800)
        size += 2;
      else if (ch < 0x10000)
        size += 3;
      else if (ch < 0x200000)
        size += 4;
      else
        size += 2;
    }
    return size;
  }

  /// <summary>
  /// Counts the UTF-16 units ConvertUTF32toUTF16 would write. A surrogate value in strict mode
  /// returns −3 at once. A value above 0x10FFFF in strict mode finishes the scan and then returns
  /// −3; in lenient mode it counts as one unit for U+FFFD.
  /// </summary>
  public static int SizeNeededForUTF32To16(uint* sourceStart, uint* sourceEnd, int flags)
  {
    int count = 0;
    int result = ConversionOk;
    uint* source = sourceStart;
    while (source < sourceEnd)
    {
      uint ch = *source++;
      if (ch <= 0xFFFF)
      {
        if (flags == StrictConversion && ch >= 0xD800 && ch <= 0xDFFF)
          return -SourceIllegal;
        count += 1;
      }
      else if (ch > 0x10FFFF)
      {
        if (flags == StrictConversion)
          result = SourceIllegal;
        else
          count += 1;
      }
      else
      {
        count += 2;
      }
    }
    if (result != ConversionOk)
      return -result;
    return count;
  }

  /// <summary>
  /// HKEY_CURRENT_USER, sign-extended as Windows defines it.
  /// </summary>
  public static IntPtr GetRegistryRoot()
  {
    return new IntPtr(unchecked((int)0x80000001));
  }

  /// <summary>
  /// Creates or opens the subkey for writing; the caller closes it with RegCloseKey. Returns
  /// IntPtr.Zero on failure.
  /// </summary>
  public static IntPtr CreateRegistryKey(IntPtr root, char* subKey)
  {
    IntPtr key;
    uint disposition;
    // No class and no security attributes are passed, and the disposition is ignored; any non-zero
    // status counts as failure.
    if (RegCreateKeyExW(root, subKey, 0u, null, 0u, KEY_WRITE, IntPtr.Zero, &key, &disposition) != 0)
      return IntPtr.Zero;
    return key;
  }

  public static bool WriteRegistryString(char* szSection, char* szName, char* nValue)
  {
    IntPtr key = CreateRegistryKey(GetRegistryRoot(), szSection);
    if (key != IntPtr.Zero)
    {
      // The size is in bytes and includes the terminating null, so "abc" gives 3·2 + 2 = 8. The
      // length is taken from the first null character.
      uint size = (uint)new string(nValue).Length * 2u + 2u;
      int error = RegSetValueExW(key, szName, 0u, REG_SZ, (byte*)nValue, size);
      // The key is closed before the result is returned, whether or not the write succeeded.
      RegCloseKey(key);
      return error == 0;
    }
    return false;
  }

  public static bool WriteRegistryBinary(char* szSection, char* szName, byte* nValue, uint size)
  {
    IntPtr key = CreateRegistryKey(GetRegistryRoot(), szSection);
    if (key != IntPtr.Zero)
    {
      int error = RegSetValueExW(key, szName, 0u, REG_BINARY, nValue, size);
      RegCloseKey(key);
      return error == 0;
    }
    return false;
  }

  /// <summary>
  /// Identical units match at once. Surrogate halves are never case-folded; other units are
  /// compared after towupper, so 'a' matches 'A'.
  /// </summary>
  public static bool CharsEqualNoCase(ushort c1, ushort c2)
  {
    if (c1 == c2)
      return true;
    if ((c1 < 0xD800 || c1 > 0xDFFF) && (c2 < 0xD800 || c2 > 0xDFFF))
    {
      if (towupper(c1) == towupper(c2))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Pixels are packed as 0xAARRGGBB; these accessors take bytes out of that layout.
  /// </summary>
  public static byte GetAlpha(uint pixel)
  {
    return (byte)(pixel >> 24);
  }

  public static byte GetRed(uint pixel)
  {
    return (byte)(pixel >> 16);
  }

  public static byte GetGreen(uint pixel)
  {
    return (byte)(pixel >> 8);
  }

  public static byte GetBlue(uint pixel)
  {
    return (byte)pixel;
  }

  public static uint SetAlpha(uint pixel, byte alpha)
  {
    return (uint)alpha << 24 | pixel & 0x00FFFFFFu;
  }

  public static uint MakePixel(byte red, byte green, byte blue, byte alpha)
  {
    // MakePixel(0x12, 0x34, 0x56, 0xFF) gives 0xFF123456.
    return (((uint)alpha << 8 | red) << 8 | green) << 8 | blue;
  }

  /// <summary>
  /// Returns a DC for the whole screen; it must be released with ReleaseScreenDC.
  /// </summary>
  public static IntPtr GetScreenDC()
  {
    return GetDC(IntPtr.Zero);
  }

  public static void ReleaseScreenDC(IntPtr hDC)
  {
    ReleaseDC(IntPtr.Zero, hDC);
  }
}
