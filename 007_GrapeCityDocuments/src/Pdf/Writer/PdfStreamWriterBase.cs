/*
 * Writes PDF syntax to a stream: numbers, booleans, names, literal and hex strings, null, and
 * composite values such as matrices, colors and rectangles. Most public Write methods wrap a token
 * in delimiter tracking: WriteDelim emits one space if the previous token set m_NeedDelimiter,
 * then the token is written and the flag is set again, so consecutive tokens come out
 * space-separated with no trailing space. The methods ending in Int and the raw byte, stream and
 * string writers skip that tracking. A shared scratch buffer, m_Buf, is grown on demand and reused
 * across calls, and literal strings are encrypted through EncryptHandler when one is present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Writer
{
  abstract class PdfStreamWriterBase
  {
    #region ** constants
    /// <summary>
    /// Initial size of m_Buf; the buffer is only ever replaced by a larger array, never shrunk.
    /// </summary>
    const int c_DefBufSize = 0x4000; // 16k

    /// <summary>
    /// Operator and token bytes meant for Write(byte[]), which writes them as they are, with no
    /// delimiter handling.
    /// </summary>
    public static readonly byte[]
      cs_cm = { 0x63, 0x6D }, // "cm"
      cs_q = { 0x71 }, // "q"
      cs_Q = { 0x51 }, // "Q"
      cs_m = { 0x6D }, // "m"
      cs_c = { 0x63 }, // "c"
      cs_l = { 0x6C }, // "l"
      cs_S = { 0x53 }, // "S"
      cs_j = { 0x6A }, // "j"
      cs_J = { 0x4A }, // "J"
      cs_M = { 0x4D }, // "M"
      cs_w = { 0x77 }, // "w"
      cs_d = { 0x64 }, // "d"
      cs_s = { 0x73 }, // "s"
      cs_f = { 0x66 }, // "f"
      cs_b = { 0x62 }, // "b"
      cs_W = { 0x57 }, // "W"
      cs_n = { 0x6E }, // "n"
      cs_h = { 0x68 }, // "h"
      cs_fStar = { 0x66, 0x2A }, // "f*"
      cs_rg = { 0x72, 0x67 }, // "rg"
      cs_RG = { 0x52, 0x47 }, // "RG"
      cs_g = { 0x67 }, // "g"
      cs_G = { 0x47 }, // "G"
      cs_k = { 0x6B }, // "k"
      cs_K = { 0x4B }, // "K"
      cs_gs = { 0x67, 0x73 }, // "gs"
      cs_re = { 0x72, 0x65 }, // "re"
      cs_Do = { 0x44, 0x6F }, // "Do"
      cs_WStar = { 0x57, 0x2A }, // "W*"
      cs_CRLF = { 0xd, 0xa }, // CRLF
      cs_CommentPrefix = { 0x25, 0x20, 0x2d, 0x2d, 0x2d }; // "% ---"

    public static readonly byte[] cs_endobj = { 0x65, 0x6E, 0x64, 0x6F, 0x62, 0x6A }; // "endobj"
    public static readonly byte[] cs_BeginDict = { 0x3c, 0x3c }; // <<
    public static readonly byte[] cs_EndDict = { 0x3e, 0x3e }; // >>

    // PDF operators
    public static readonly byte[] cs_true = PdfUtil.GetByteString("true");
    public static readonly byte[] cs_false = PdfUtil.GetByteString("false");
    public static readonly byte[] cs_BT = PdfUtil.GetByteString("BT");
    public static readonly byte[] cs_ET = PdfUtil.GetByteString("ET");
    public static readonly byte[] cs_Tm = PdfUtil.GetByteString("Tm");
    public static readonly byte[] cs_Tj = PdfUtil.GetByteString("Tj");
    public static readonly byte[] cs_TJ = PdfUtil.GetByteString("TJ");
    public static readonly byte[] cs_Tf = PdfUtil.GetByteString("Tf");
    public static readonly byte[] cs_Td = PdfUtil.GetByteString("Td");
    public static readonly byte[] cs_sh = PdfUtil.GetByteString("sh");
    public static readonly byte[] cs_CS = PdfUtil.GetByteString("CS");
    public static readonly byte[] cs_cs = PdfUtil.GetByteString("cs");
    public static readonly byte[] cs_SCN = PdfUtil.GetByteString("SCN");
    public static readonly byte[] cs_scn = PdfUtil.GetByteString("scn");
    public static readonly byte[] cs_null = PdfUtil.GetByteString("null");
    public static readonly byte[] cs_BMC = PdfUtil.GetByteString("BMC");
    public static readonly byte[] cs_BDC = PdfUtil.GetByteString("BDC");
    public static readonly byte[] cs_EMC = PdfUtil.GetByteString("EMC");
    public static readonly byte[] cs_xref = PdfUtil.GetByteString("xref");
    public static readonly byte[] cs_Tz = PdfUtil.GetByteString("Tz");
    public static readonly byte[] cs_Tr = PdfUtil.GetByteString("Tr");
    public static readonly byte[] cs_BI = PdfUtil.GetByteString("BI");
    public static readonly byte[] cs_EI = PdfUtil.GetByteString("EI");
    public static readonly byte[] cs_ID = PdfUtil.GetByteString("ID");

    public const byte cc_Space = 0x20; // " "
    public const byte cc_OpenSquareBracket = 0x5B; // [
    public const byte cc_CloseSquareBracket = 0x5D; // ]
    public const byte cc_OpenBracket = 0x28; // (
    public const byte cc_CloseBracket = 0x29; // )
    public const byte cc_NamePrefix = 0x2F; // /
    public const byte cc_Percent = 0x25; // %

    /// <summary>
    /// Widths of the longest decimal Int64 and Int32 values, 19 and 10 characters, suited as
    /// lengths for WritePlaceHolder.
    /// </summary>
    public static readonly int c_LongPlaceHolderLength = Int64.MaxValue.ToString().Length;
    public static readonly int c_IntPlaceHolderLength = Int32.MaxValue.ToString().Length;
    #endregion

    protected PdfDocument m_Doc;
    protected byte[] m_Buf;
    protected Stream m_Stream;
    /// <summary>
    /// Set after each delimited token and cleared by WriteDelim or WriteCRLF; it tells the next
    /// token whether it needs a leading space.
    /// </summary>
    protected bool m_NeedDelimiter;

    // Numbers must be written in invariant culture

    public PdfStreamWriterBase(PdfDocument doc, Stream stream)
    {
      m_Doc = doc;
      m_Stream = stream;
      m_Buf = new byte[c_DefBufSize];
      m_NeedDelimiter = false;
    }

    /// <summary>
    /// Literal strings are encrypted when this is non-null; derived writers can override it.
    /// </summary>
    protected virtual SecurityHandlerBase EncryptHandler => m_Doc.Security.EncryptHandler;

    /// <summary>
    /// The Int-suffixed overloads write only the formatted value, with no delimiter before it and
    /// no change to m_NeedDelimiter. A PdfDateTime goes out as a literal string of its ToString
    /// text.
    /// </summary>
    protected void WriteInt(PdfDateTime value) => WriteStringInt(value.ToString());

    protected void WriteInt(float value) => Write(FmtDouble(value));
    protected void WriteInt(double value) => Write(FmtDouble(value));
    protected void WriteInt(long value) => Write(FmtLong(value));
    /// <summary>
    /// A uint widens to long, so it goes through FmtLong.
    /// </summary>
    protected void WriteInt(uint value) => Write(FmtLong(value));

    protected void WriteInt(int value) => Write(FmtInteger(value));

    protected void WriteNameInt(String value)
    {
      m_Stream.WriteByte(cc_NamePrefix);

      // Grows the buffer to three bytes per character before encoding; PdfUtil.EncodeNameChar
      // writes into it and advances j.
      if (m_Buf.Length < value.Length * 3)
        m_Buf = new byte[value.Length * 3];
      int j = 0;
      for (int i = 0; i < value.Length; i++)
          PdfUtil.EncodeNameChar(value[i], m_Buf, ref j);
      m_Stream.Write(m_Buf, 0, j);
    }

    protected void WriteStringInt(String value)
    {
      // A null or empty string becomes the empty literal ().
      if (String.IsNullOrEmpty(value))
      {
        WriteByte(cc_OpenBracket);
        WriteByte(cc_CloseBracket);
        return;
      }

      if (m_Buf.Length < value.Length * 4)
        m_Buf = new byte[value.Length * 4];
      int j = 0;
      m_Buf[j++] = cc_OpenBracket;
      var encs = EncryptHandler;
      if (encs != null)
      {
        // Encrypted path: build the plain bytes first, encrypt them with the current object number
        // and generation, then escape each encrypted byte.
        byte[] buf;
        // If PdfUtil reports Unicode characters, the text is stored as UTF-16BE behind an FE FF
        // marker; otherwise each character is cut to its low byte.
        if (PdfUtil.IsStringContainsUnicodeChars(value))
        {
          buf = new byte[value.Length * 2 + 2];
          int k = 0;
          buf[k++] = 0xFE;
          buf[k++] = 0xFF;
          for (int i = 0; i < value.Length; i++)
          {
            buf[k++] = (byte)(value[i] >> 8);
            buf[k++] = (byte)(value[i] & 0xFF);
          }
        }
        else
        {
          buf = new byte[value.Length];
          for (int i = 0; i < value.Length; i++)
            buf[i] = (byte) value[i];
        }

        var oid = CurrentObjID;
        buf = encs.EncryptString(buf, oid.ObjID, oid.Gen);
        for (int i = 0; i < buf.Length; i++)
          EncodeChar((char)buf[i], m_Buf, ref j);

      }
      else
      {
        if (PdfUtil.IsStringContainsUnicodeChars(value))
        {
          // The marker bytes go in unescaped, then each character's high and low bytes are escaped
          // separately; e.g. U+0128 yields 0x01 and 0x28, and 0x28 is '(' so it is written as \(.
          m_Buf[j++] = 254;
          m_Buf[j++] = 255;
          for (int i = 0; i < value.Length; i++)
          {
            EncodeChar((char)(value[i] >> 8), m_Buf, ref j);
            EncodeChar((char)(value[i] & 255), m_Buf, ref j);
          }
        }
        else
        {
          for (var i = 0; i < value.Length; i++)
            EncodeChar(value[i], m_Buf, ref j);
        }
      }

      m_Buf[j++] = cc_CloseBracket;
      m_Stream.Write(m_Buf, 0, j);
    }

    protected void WriteStringInt(IList<byte> value)
    {
      // A null or empty list becomes ().
      if (value == null || value.Count <= 0)
      {
        WriteByte(cc_OpenBracket);
        WriteByte(cc_CloseBracket);
        return;
      }

      if (m_Buf.Length < value.Count * 2)
        m_Buf = new byte[value.Count * 2];
      int j = 0;
      m_Buf[j++] = cc_OpenBracket;
      var encs = EncryptHandler;
      if (encs != null)
      {
        // A byte[] is passed straight to EncryptString; other lists are copied to an array first.
        var buf = (value as byte[]) ?? value.ToArray();
        var oid = CurrentObjID;
        buf = encs.EncryptString(buf, oid.ObjID, oid.Gen);
        foreach (byte t in buf)
          EncodeChar((char)t, m_Buf, ref j);
      }
      else
      {
        for (var i = 0; i < value.Count; i++)
          EncodeChar((char)value[i], m_Buf, ref j);
      }

      m_Buf[j++] = cc_CloseBracket;
      m_Stream.Write(m_Buf, 0, j);
    }

    /// <summary>
    /// Each byte becomes two uppercase hex digits, e.g. {0x0A, 0xFF} gives &lt;0AFF&gt;.
    /// EncryptHandler is not consulted here, and value must not be null.
    /// </summary>
    protected void WriteHexStringInt(IList<byte> value)
    {
      if (m_Buf.Length < value.Count * 3)
        m_Buf = new byte[value.Count * 3];
      int j = 0;
      m_Buf[j++] = 0x3c; // <
      for (int i = 0; i < value.Count; i++)
      {
        m_Buf[j++] = PdfUtil.HexDigitsUpper[value[i] >> 4];
        m_Buf[j++] = PdfUtil.HexDigitsUpper[value[i] & 15];
      }
      m_Buf[j++] = 0x3e; // >
      m_Stream.Write(m_Buf, 0, j);
    }

    /// <summary>
    /// Escapes ( ) and backslash with a backslash, and tab, CR and LF as \t, \r and \n, advancing i
    /// by two; any other char is cast to a byte, so only its low eight bits survive.
    /// </summary>
    protected static void EncodeChar(char c, byte[] buf, ref int i)
    {
      switch (c)
      {
        case '(':
        case ')':
        case '\\':
          buf[i++] = (byte) '\\';
          buf[i++] = (byte) c;
          break;
        case (char) 9:
          buf[i++] = (byte) '\\';
          buf[i++] = (byte) 't';
          break;
        case (char) 13:
          buf[i++] = (byte) '\\';
          buf[i++] = (byte) 'r';
          break;
        case (char) 10:
          buf[i++] = (byte) '\\';
          buf[i++] = (byte) 'n';
          break;
        default:
          buf[i++] = (byte) c;
          break;
      }
    }

    public PdfDocument Doc => m_Doc;

    /// <summary>
    /// Object ID fed to EncryptString; the base returns PdfObjID.Empty, and derived writers can
    /// override it.
    /// </summary>
    public virtual PdfObjID CurrentObjID => PdfObjID.Empty;

    public virtual Stream Stream
    {
      get => m_Stream;
      set
      {
        // The old stream is flushed before being replaced, so data written to it so far is pushed
        // out first.
        m_Stream.Flush();
        m_Stream = value;
      }
    }

    public void WriteDelim()
    {
      if (m_NeedDelimiter)
      {
        m_Stream.WriteByte(0x20);
        m_NeedDelimiter = false;
      }
    }

    public void WriteCRLF()
    {
      // A line break counts as a delimiter, so the flag is cleared.
      Write(cs_CRLF);
      m_NeedDelimiter = false;
    }

    public void Flush() => m_Stream.Flush();

    public long GetPosition()
    {
      // Flushes first so buffered data reaches the stream before Position is read.
      Flush();
      return m_Stream.Position;
    }

    public void Seek(long offset, SeekOrigin origin) => m_Stream.Seek(offset,origin);

    public void Write(Stream stream) => GrapeCity.Documents.Common.Util.CopyStream(stream, m_Stream, false);

    public void WriteBytes(byte b, int count) => m_Stream.WriteBytes(b, count);

    public void WriteString(String value)
    {
      WriteDelim();
      WriteStringInt(value);
      m_NeedDelimiter = true;
    }

    public void WriteString(IList<byte> value)
    {
      WriteDelim();
      WriteStringInt(value);
      m_NeedDelimiter = true;
    }

    public void WriteHexString(IList<byte> value)
    {
      WriteDelim();
      WriteHexStringInt(value);
      m_NeedDelimiter = true;
    }

    public void WriteNull()
    {
      WriteDelim();
      Write(cs_null);
      m_NeedDelimiter = true;
    }

    /// <summary>
    /// Raw write: each char is cut to its low byte, nothing is escaped, and the delimiter flag is
    /// neither checked nor set.
    /// </summary>
    public void Write(String value)
    {
      if (m_Buf.Length < value.Length)
        m_Buf = new byte[value.Length];
      for (int i = 0; i < value.Length; i++)
        m_Buf[i] = (byte)value[i];
      m_Stream.Write(m_Buf, 0, value.Length);
    }

    public void Write(String value, int length)
    {
      // Writes exactly length bytes, padding with spaces or truncating; e.g. ("12", 5) gives "12"
      // followed by three spaces.
      if (m_Buf.Length < length)
        m_Buf = new byte[length];
      for (int i = 0; i < length; i++)
        m_Buf[i] = i < value.Length ? (byte)value[i] : (byte)' ';
      m_Stream.Write(m_Buf, 0, length);
    }

    public void Write(byte[] value) => m_Stream.Write(value, 0, value.Length);

    public void WriteByte(byte value) => m_Stream.WriteByte(value);

    public void Write(PdfDateTime value)
    {
      WriteDelim();
      WriteInt(value);
      m_NeedDelimiter = true;
    }

    public void Write(uint value)
    {
      WriteDelim();
      WriteInt(value);
      m_NeedDelimiter = true;
    }
    public void Write(float value)
    {
      WriteDelim();
      WriteInt(value);
      m_NeedDelimiter = true;
    }

    public void Write(double value)
    {
      WriteDelim();
      WriteInt(value);
      m_NeedDelimiter = true;
    }

    public void Write(float? value)
    {
      WriteDelim();
      // A null float is written as the null keyword.
      if (value.HasValue)
        WriteInt(value.Value);
      else
        Write(cs_null);
      m_NeedDelimiter = true;
    }

    public void Write(long value)
    {
      WriteDelim();
      WriteInt(value);
      m_NeedDelimiter = true;
    }

    public void WritePlaceHolder(int placeHolderLength, out long placeHolderOffset)
    {
      // Reserves placeHolderLength spaces and returns their offset, so the caller can Seek back
      // later and overwrite them; left unfilled, they still read as whitespace.
      WriteDelim();
      placeHolderOffset = GetPosition();
      WriteBytes(cc_Space, placeHolderLength);
      m_NeedDelimiter = true;
    }

    public void Write(int value)
    {
      WriteDelim();
      WriteInt(value);
      m_NeedDelimiter = true;
    }

    public void Write(bool value)
    {
      WriteDelim();
      Write(value ? cs_true : cs_false);
      m_NeedDelimiter = true;
    }

    public void Write(Matrix3x2 value)
    {
      // Only M11 goes through a delimited Write; the other five follow with explicit spaces,
      // giving the six operands in PDF order a b c d e f.
      Write(value.M11);
      WriteByte(cc_Space);
      WriteInt(value.M12);
      WriteByte(cc_Space);
      WriteInt(value.M21);
      WriteByte(cc_Space);
      WriteInt(value.M22);
      WriteByte(cc_Space);
      WriteInt(value.M31);
      WriteByte(cc_Space);
      WriteInt(value.M32);
      m_NeedDelimiter = true;
    }

    public void Write(Color value)
    {
      // Channels are scaled from 0..255 to 0..1, e.g. R = 255 gives 1 and G = 51 gives 0.2; the
      // alpha channel is not written.
      Write(value.R / 255f);
      WriteByte(cc_Space);
      WriteInt(value.G / 255f);
      WriteByte(cc_Space);
      WriteInt(value.B / 255f);
      m_NeedDelimiter = true;
    }

    public void WriteName(String value)
    {
      WriteDelim();
      WriteNameInt(value);
      m_NeedDelimiter = true;
    }

    /// <summary>
    /// Writes a RectangleF as a 4-element array as [left, top, right, bottom]
    /// </summary>
    public void Write(RectangleF value)
    {
      // Only the four numbers are written, with no brackets around them; the caller supplies any
      // array delimiters.
      Write(value.Left);
      WriteByte(cc_Space);
      WriteInt(value.Top);
      WriteByte(cc_Space);
      WriteInt(value.Right);
      WriteByte(cc_Space);
      WriteInt(value.Bottom);
      m_NeedDelimiter = true;
    }

    /// <summary>
    /// Writes a RectangleF as a 4-element array as [left, top, width, height]
    /// </summary>
    public void WriteRect(RectangleF value)
    {
      // Same as Write(RectangleF), but with Width and Height in place of Right and Bottom.
      Write(value.Left);
      WriteByte(cc_Space);
      WriteInt(value.Top);
      WriteByte(cc_Space);
      WriteInt(value.Width);
      WriteByte(cc_Space);
      WriteInt(value.Height);
      m_NeedDelimiter = true;
    }

    public void Write(Offsets value)
    {
      // Written in Left, Top, Right, Bottom order, like a rectangle.
      Write(value.Left);
      WriteByte(cc_Space);
      WriteInt(value.Top);
      WriteByte(cc_Space);
      WriteInt(value.Right);
      WriteByte(cc_Space);
      WriteInt(value.Bottom);
      m_NeedDelimiter = true;
    }

    public void Write(PointF p)
    {
      Write(p.X);
      WriteByte(cc_Space);
      WriteInt(p.Y);
      m_NeedDelimiter = true;
    }

    /// <summary>
    /// Floats and doubles share PdfDocument.FloatFormat; integers use plain decimal digits.
    /// </summary>
    public static String FmtDouble(float value) => value.ToString(PdfDocument.FloatFormat, CultureInfo.InvariantCulture);
    public static String FmtDouble(double value) => value.ToString(PdfDocument.FloatFormat, CultureInfo.InvariantCulture);
    public static String FmtLong(long value) => value.ToString(CultureInfo.InvariantCulture);
    public static String FmtUint(uint value) => value.ToString(CultureInfo.InvariantCulture);
    public static String FmtInteger(int value) => value.ToString(CultureInfo.InvariantCulture);
  }

}
