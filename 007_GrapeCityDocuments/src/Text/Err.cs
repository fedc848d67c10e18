/*
 * Turns each detected failure in font parsing, CFF charstring and dictionary evaluation, text
 * layout options and string decoding into an exception whose message comes from a matching Strings
 * resource. Each public-facing method takes the values that describe the failure and passes them,
 * in its own parameter order, to one of four private Throw overloads picked by argument count.
 * Those overloads format the resource text and throw a plain System.Exception, so callers cannot
 * tell these failures apart by exception type, only by message. The class keeps no state, so calls
 * can happen in any order from any thread. Because the methods return void, the compiler treats
 * code after a call as reachable, and callers still need their own return or throw when a value is
 * expected.
 */
using GrapeCity.Documents.Common.Localization;
using System;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Static class whose Err methods are used by default error handler.
	/// Every method is tightly mapped to a string resource.
	/// </summary>
	internal static class Err
	{
		#region Error methods

		internal static void BadCompressionMethod()
		{
			Throw(Strings.BadCompressionMethod);
		}

		internal static void BalancingRequiresBothMaxDimensions()
		{
			Throw(Strings.BalancingRequiresBothMaxDimensions);
		}

		internal static void CallToMissingSubr()
		{
			Throw(Strings.CallToMissingSubr);
		}

		internal static void CffStackIsEmpty()
		{
			Throw(Strings.CffStackIsEmpty);
		}

		/// <summary>
		/// The argument order sets the placeholders: CffStackIndexOutOfRange(5, 3) formats with 5
		/// as {0} and 3 as {1}, so the resource text must use them in that sense.
		/// </summary>
		internal static void CffStackIndexOutOfRange(int index, int size)
		{
			Throw(Strings.CffStackIndexOutOfRange, index, size);
		}

		internal static void CffStackOverflow(int maxDepth)
		{
			Throw(Strings.CffStackOverflow, maxDepth);
		}

		internal static void CffSubrNestingOverflow(int stackLimit)
		{
			Throw(Strings.CffSubrNestingOverflow, stackLimit);
		}

		internal static void CorruptedDataInInputStream()
		{
			Throw(Strings.CorruptedDataInInputStream);
		}

		internal static void CorruptedUCDFile()
		{
			Throw(Strings.CorruptedUCDFile);
		}

		internal static void CycledContoursInGlyf()
		{
			Throw(Strings.CycledContoursInGlyf);
		}

		internal static void EmptyFolderName()
		{
			Throw(Strings.EmptyFolderName);
		}

		internal static void EmptyFontFileName()
		{
			Throw(Strings.EmptyFontFileName);
		}

		internal static void EmptyFontPath()
		{
			Throw(Strings.EmptyFontPath);
		}

		/// <summary>
		/// A null name is formatted by string.Format as an empty string, so the message then shows
		/// no name instead of failing.
		/// </summary>
		internal static void FontNameNotFound(string fontFullName)
		{
			Throw(Strings.FontNameNotFound, fontFullName);
		}

		internal static void InconsistentCffIndices(int nameCount, int dataCount)
		{
			Throw(Strings.InconsistentCffIndices, nameCount, dataCount);
		}

		internal static void InconsistentCoverageGlyphCount(int actualCount, int expectedCount)
		{
			Throw(Strings.InconsistentCoverageGlyphCount, actualCount, expectedCount);
		}

		internal static void IncorrectDTImageDataFormat(int imageDataFormat)
		{
			Throw(Strings.IncorrectDTImageDataFormat, imageDataFormat);
		}

		internal static void IncorrectFontSizeInTextFormat()
		{
			Throw(Strings.IncorrectFontSizeInTextFormat);
		}

		internal static void IncorrectLCIndexFormat(int indexFormat)
		{
			Throw(Strings.IncorrectLCIndexFormat, indexFormat);
		}

		internal static void IncorrectLookupType(int lookupType)
		{
			Throw(Strings.IncorrectLookupType, lookupType);
		}

		internal static void IncorrectPosFormat(int posFormat)
		{
			Throw(Strings.IncorrectPosFormat, posFormat);
		}

		internal static void InsufficientSizeOfInputStream(int size)
		{
			Throw(Strings.InsufficientSizeOfInputStream, size);
		}

		/// <summary>
		/// Three values go to the three-argument Throw, with fontName as {0}, rev1 as {1} and rev2
		/// as {2}.
		/// </summary>
		internal static void SameFontDifferentRevision(string fontName, int rev1, int rev2)
		{
			Throw(Strings.SameFontDifferentRevision, fontName, rev1, rev2);
		}

		internal static void MissingRequiredFontTable(string tableName)
		{
			Throw(Strings.MissingRequiredFontTable, tableName);
		}

		internal static void NoBinaryDataForFloatOperand()
		{
			Throw(Strings.NoBinaryDataForFloatOperand);
		}

		internal static void NoCffValue(int index)
		{
			Throw(Strings.NoCffValue, index);
		}

		internal static void NoFDArrayInCff2Font()
		{
			Throw(Strings.NoFDArrayInCff2Font);
		}

		internal static void NoGlyphsInCff2Font()
		{
			Throw(Strings.NoGlyphsInCff2Font);
		}

		internal static void NoGlyphsInCffFont(string fontName)
		{
			Throw(Strings.NoGlyphsInCffFont, fontName);
		}

		/// <summary>
		/// The enum is boxed and formatted through its ToString, so the message shows the member
		/// name, or the plain number when the value matches no defined member.
		/// </summary>
		internal static void NoOperatorInDict(CffTable.DictOperator o)
		{
			Throw(Strings.NoOperatorInDict, o);
		}

		internal static void NotEnoughCSOperands(CffTable.CharString.CSOperator o, int expectedCount, int actualCount)
		{
			Throw(Strings.NotEnoughCSOperands, o, expectedCount, actualCount);
		}

		/// <summary>
		/// This Cff2Table overload reuses the CffTable message, so both table kinds produce the
		/// same text and differ only in which enum supplies the operator name.
		/// </summary>
		internal static void NotEnoughCSOperands(Cff2Table.CharString.CSOperator o, int expectedCount, int actualCount)
		{
			Throw(Strings.NotEnoughCSOperands, o, expectedCount, actualCount);
		}

		internal static void NotEnoughDictOperands(Cff2Table.DictOperator o, int expectedCount, int actualCount)
		{
			Throw(Strings.NotEnoughDictOperands, o, expectedCount, actualCount);
		}

		/// <summary>
		/// Here the CffTable overload also shares its resource with the Cff2Table version above.
		/// </summary>
		internal static void NotEnoughDictOperands(CffTable.DictOperator o, int expectedCount, int actualCount)
		{
			Throw(Strings.NotEnoughDictOperands, o, expectedCount, actualCount);
		}

		internal static void ObjectRectsNeedBothMaxDimensions()
		{
			Throw(Strings.ObjectRectsNeedBothMaxDimensions);
		}

		internal static void OperandHasNoIntValue()
		{
			Throw(Strings.OperandHasNoIntValue);
		}

		internal static void OutOfBoundsSubr()
		{
			Throw(Strings.OutOfBoundsSubr);
		}

		internal static void RequiredNearAlignment()
		{
			Throw(Strings.RequiredNearAlignment);
		}

		internal static void SameRestLayout()
		{
			Throw(Strings.SameRestLayout);
		}

		internal static void SplitRequiresNearAlignment()
		{
			Throw(Strings.SplitRequiresNearAlignment);
		}

		internal static void SplitAndBalanceRequiresWrap()
		{
			Throw(Strings.SplitAndBalanceRequiresWrap);
		}

		internal static void SurrogateInUTF32()
		{
			Throw(Strings.SurrogateInUTF32);
		}

		internal static void TextFormatWithoutFont()
		{
			Throw(Strings.TextFormatWithoutFont);
		}

		internal static void UnknownCff2DictOperator(int b)
		{
			Throw(Strings.UnknownCff2DictOperator, b);
		}

		internal static void UnknownCffDictOperator(int b)
		{
			Throw(Strings.UnknownCffDictOperator, b);
		}

		internal static void UnknownCharstringOperator(int b)
		{
			Throw(Strings.UnknownCharstringOperator, b);
		}

		internal static void UnknownFontCacheFormat(int fmtId)
		{
			Throw(Strings.UnknownFontCacheFormat, fmtId);
		}

		internal static void UnknownFontIndexFormat(int fmtId)
		{
			Throw(Strings.UnknownFontIndexFormat, fmtId);
		}

		internal static void UnorderedSurrogates(string s)
		{
			Throw(Strings.UnorderedSurrogates, s);
		}

		internal static void UnrecognizedCmapSubtable(int format)
		{
			Throw(Strings.UnrecognizedCmapSubtable, format);
		}

		/// <summary>
		/// The uint tag is formatted as a decimal number, not as its four tag characters.
		/// </summary>
		internal static void UnrecognizedSfntVersion(uint tag)
		{
			Throw(Strings.UnrecognizedSfntVersion, tag);
		}

		internal static void UnsupportedCharstringType(int cst)
		{
			Throw(Strings.UnsupportedCharstringType, cst);
		}

		/// <summary>
		/// The version is likewise printed as a single decimal uint, without any split into major
		/// and minor parts.
		/// </summary>
		internal static void UnsupportedMaxpVersion(uint v)
		{
			Throw(Strings.UnsupportedMaxpVersion, v);
		}

		internal static void Woff2Unsupported()
		{
			Throw(Strings.Woff2Unsupported);
		}

		internal static void WrapRequired()
		{
			Throw(Strings.WrapRequired);
		}

		internal static void WrongScaleFactor()
		{
			Throw(Strings.WrongScaleFactor);
		}

		/// <summary>
		/// string.Format fills {0} with arg; if the resource text refers to {1} or higher, Format
		/// throws a FormatException instead of the intended exception.
		/// </summary>
		private static void Throw(string msg, object arg)
		{
			throw new Exception(string.Format(msg, arg));
		}

		private static void Throw(string msg, object arg1, object arg2)
		{
			throw new Exception(string.Format(msg, arg1, arg2));
		}

		/// <summary>
		/// Three arguments is the widest overload, so a new error with more values needs another
		/// overload or an object array.
		/// </summary>
		private static void Throw(string msg, object arg1, object arg2, object arg3)
		{
			throw new Exception(string.Format(msg, arg1, arg2, arg3));
		}

		/// <summary>
		/// The message is passed as is, with no Format call, so any braces in the resource text
		/// appear literally and no FormatException can arise here.
		/// </summary>
		private static void Throw(string msg)
		{
			throw new Exception(msg);
		}
		#endregion Error methods
	}
}
