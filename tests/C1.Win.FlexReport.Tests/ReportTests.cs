using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace C1.Win.FlexReport.Tests
{
	public class ReportTests
	{
		private class TextProbe : ParagraphField
		{
			public string Shown()
			{
				string value = null;
				Image img = null;
				bool dispose = false;
				GetRenderContent(ref value, ref img, ref dispose, false);
				return value;
			}
		}

		[Fact]
		public void ParagraphItemsEditTheFieldsContent()
		{
			var field = new TextProbe();
			var first = field.Content.Add("Hello");
			var second = new ParagraphText();
			second.Text.Value = " world";
			field.Content.Add(second);
			Assert.Equal("Hello world", field.Shown());
			Assert.Throws<Exception>(() => new ParagraphField().Content.Add(second));

			field.Content.Remove(first);
			Assert.Equal(" world", field.Shown());
			Assert.Null(first.Owner);
			field.Content.Clear();
			Assert.Equal("", field.Shown());
			new ParagraphField().Content.Add(second);
			Assert.NotNull(second.Owner);
		}

		[Fact]
		public void UrlParserOpensFilesRelativeToTheBase()
		{
			string dir = Path.Combine(Path.GetTempPath(), "urlparser-test");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "a.txt"), "content");
			using (var parser = UrlParser.Open("a.txt", new Uri(dir + "/").AbsoluteUri))
				Assert.Equal("content", new StreamReader(parser.Stream).ReadToEnd());
			Assert.Null(UrlParser.Open("missing.txt", new Uri(dir + "/").AbsoluteUri));
		}
	}
}
