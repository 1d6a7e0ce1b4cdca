using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Xunit;
using XSpdfCOM;

namespace XSpdfTests
{
	/// <summary>
	/// Each test writes a PDF through _XSpdf as a COM client does, then reads it back with PdfReader.
	/// The test image is 1000x600.
	/// </summary>
	public class XSpdfTests
	{
		private static readonly string Jpg = Path.Combine(AppContext.BaseDirectory, "test.jpg");

		private static string Write(string password, Action<_XSpdf> draw)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
			_XSpdf pdf = new XSpdf();
			Assert.Equal(0, pdf.CreateFile(file, password));
			Assert.Equal(0, pdf.AddPage(Jpg, 600, 800, 0.5f));
			draw(pdf);
			pdf.CloseFile();
			return file;
		}

		private static string Content(PdfReader reader, int page)
		{
			return Encoding.ASCII.GetString(reader.GetPageContent(page));
		}

		[Fact]
		public void CreateFileEncryptsOnlyWithAPassword()
		{
			string file = Write("secret", pdf => { });
			Assert.Throws<BadPasswordException>(() => new PdfReader(file));
			Assert.True(new PdfReader(file, Encoding.ASCII.GetBytes("secret")).IsEncrypted());

			Assert.False(new PdfReader(Write("", pdf => { })).IsEncrypted());
		}

		[Fact]
		public void AddPageSizesEachPageAndCentresTheImage()
		{
			PdfReader reader = new PdfReader(Write("", pdf => Assert.Equal(0, pdf.AddPage(Jpg, 800, 600, 0.7f))));

			Assert.Equal(2, reader.NumberOfPages);
			Assert.Equal((600f, 800f), (reader.GetPageSize(1).Width, reader.GetPageSize(1).Height));
			Assert.Equal((800f, 600f), (reader.GetPageSize(2).Width, reader.GetPageSize(2).Height));
			// x = (page width - 1000 * ratio) / 2, y = page height - 600 * ratio, each inset by 1.
			Assert.Contains("51 501 498 298 re", Content(reader, 1));
			Assert.Contains("51 181 698 418 re", Content(reader, 2));
		}

		[Fact]
		public void DrawTextScalesByTheRatioInBlack()
		{
			string content = Content(new PdfReader(Write("", pdf => pdf.DrawText(100, 20, 20, "Hello"))), 1);

			// The image's pattern fill is set back to black before the text is drawn.
			Assert.Contains("\nf\n0 g\nBT\n", content);
			Assert.Contains("/F1 4 Tf", content);
			Assert.Contains("14 0 0 14 60 770 Tm", content);
			// Its character spacing is set back, so it does not widen later text on the page.
			Assert.Contains("0.3 Tc", content);
			Assert.EndsWith("Tj\n0 Tc\nET\n", content);
		}

		[Fact]
		public void DrawTextByRectFitsTheBoxWidth()
		{
			// The text matrix scales the font size by 14; the size is the last 0.08 * 0.5 step whose
			// width fits in 500 * 0.5, written rounded to two decimals. A lone "1" fits up to the
			// last step, about 400.
			BaseFont bf = BaseFont.CreateFont("ARIALUNI.ttf", BaseFont.IDENTITY_H, true);
			foreach(string text in new[] { "Fit in box", "1" })
			{
				string content = Content(new PdfReader(Write("", pdf => pdf.DrawTextByRect(20, 200, 500, 60, text))), 1);
				MatchCollection sizes = Regex.Matches(content, @"/F1 ([\d.]+) Tf");
				float size = 14 * float.Parse(sizes[sizes.Count - 1].Groups[1].Value, CultureInfo.InvariantCulture);
				Assert.InRange(bf.GetWidthPoint(text, size), 235f, 250f);
				Assert.Contains("14 0 0 14 60 670 Tm", content);
			}

			Assert.Equal(Content(new PdfReader(Write("", pdf => { })), 1),
				Content(new PdfReader(Write("", pdf => pdf.DrawTextByRect(20, 200, 500, 60, ""))), 1));
		}
	}
}
