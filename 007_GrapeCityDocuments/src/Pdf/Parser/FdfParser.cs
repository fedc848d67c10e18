/*
 * Reads an FDF stream in three passes. First it collects every "n g obj" object into Objects,
 * keyed by object number. Then it replaces references held directly in dictionary and array
 * objects with their resolved values. Finally it looks for a trailer to find the catalog. Parse
 * must run before Objects, Version or CatalogObject hold anything, and it throws
 * FdfParserException when no catalog is found. Doc returns null, so references created while
 * reading carry no document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal class FdfParserException : PdfParserException
	{
		public FdfParserException(string message, long streamPosition)
			: base(message, streamPosition)
		{
		}

		public FdfParserException(string message, Exception innerException, long streamPosition)
			: base(message, innerException, streamPosition)
		{
		}
	}

	internal class FdfParser : PdfDocStreamReaderBase
	{
		public readonly Dictionary<int, PdfObject> Objects = new Dictionary<int, PdfObject>();
		public string Version;
		public IPdfDictHolder CatalogObject;

		public FdfParser(Stream stream)
			: base(stream)
		{
		}

		/// <summary>
		/// Follows a chain of reference objects until it reaches a non-reference object, and
		/// returns that object's value. It returns null when an id is not in Objects, or when the
		/// chain revisits an id: for 5 -&gt; 7 -&gt; 5 the second visit to 5 fails HashSet.Add and
		/// the loop ends.
		/// </summary>
		private object GetActualValue(int objId)
		{
			var visited = new HashSet<int>();
			while (visited.Add(objId))
			{
				PdfObject obj;
				if (!Objects.TryGetValue(objId, out obj))
					return null;
				var indirectObj = obj as PdfRefObject;
				if (indirectObj == null)
				{
					return obj.GetValue();
				}
				objId = indirectObj.Value.RefID.ObjID;
			}
			return null;
		}

		public void Parse()
		{
			Version = null;
			this.Seek(0);
			var header = ReadIdent();
			// A header token such as "%FDF-1.2" gives Version "1.2"; without that prefix Version
			// stays null.
			if (header.StartsWith("%FDF-"))
			{
				Version = header.Substring(5);
			}

			this.SkipWhiteSpaceChars();
			this.SkipComment();

			long objectsPos;
			while (true)
			{
				// Remembers where the current object read started, so after the final, failed read
				// it marks where the trailer search begins.
				objectsPos = Position;
				var obj = this.ReadPdfObject();
				if (obj == null)
					break;
				// Dictionary.Add throws when two objects share an object number.
				Objects.Add(obj.ObjID.ObjID, obj);
			}

			foreach (var obj in Objects.Values)
			{
				var dictObj = obj as PdfDictObject;
				if (dictObj != null)
				{
					// Only top-level entries are resolved; references inside nested dictionaries
					// or arrays are left as PdfRef, and a reference to an unknown id becomes null.
					foreach (var k in dictObj.Value.Keys)
					{
						var indirectObj = dictObj.Value[k] as PdfRef;
						if (indirectObj != null)
						{
							dictObj.Value[k] = GetActualValue(indirectObj.RefID.ObjID);
						}
					}
					continue;
				}
				var arrObj = obj as PdfArrayObject;
				if (arrObj != null)
				{
					for (int i = 0; i < arrObj.Value.Count; i++)
					{
						var indirectObj = arrObj.Value[i] as PdfRef;
						if (indirectObj != null)
						{
							arrObj.Value[i] = GetActualValue(indirectObj.RefID.ObjID);
						}
					}
					continue;
				}
			}

			// Goes back to where object reading stopped and skips tokens, such as xref data, until
			// the "trailer" keyword or the end of input.
			this.Seek(objectsPos);
			PdfDict trailer = null;
			while (true)
			{
				var str = this.ReadIdentEx();
				if (string.IsNullOrEmpty(str))
				{
					break;
				}
				else if (str == "trailer")
				{
					trailer = this.Read() as PdfDict;
					break;
				}
			}

			if (trailer != null)
			{
				PdfRef rootRef;
				if (trailer.TryGetRef("Root", out rootRef))
				{
					this.CatalogObject = this.GetActualValue(rootRef.RefID.ObjID) as IPdfDictHolder;
				}
			}
			// Fallback when there is no trailer, no Root, or Root does not resolve to a dictionary
			// holder: the first object in Objects enumeration order whose Type name is Catalog is
			// used.
			if (this.CatalogObject == null)
			{
				foreach (var obj in Objects.Values)
				{
					var dictObj = obj as IPdfDictHolder;
					if (dictObj != null)
					{
						if (dictObj.GetName("Type") == "Catalog")
						{
							this.CatalogObject = dictObj;
							break;
						}
					}
				}
			}

			if (this.CatalogObject == null)
			{
				throw new FdfParserException(Strings.FdfParser_NoCatalogObject, objectsPos);
			}
		}

		public override PdfDocument Doc
		{
			get
			{
				return null;
			}
		}
	}
}
