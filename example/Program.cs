using System;
using System.IO;
using XSpdfCOM;

namespace XSpdfExample
{
	//------------------------------------------------------
	/*
	 *Function :	Does a COM client's part: writes a two-page PDF through _XSpdf.
	 *Input    :	1. args[0]	:PDF file name
					2. args[1]	:JPG file name
					3. args[2]	:password (optional)
	 *Output   :	the codes CreateFile and AddPage return
	 */
	//------------------------------------------------------
	class Program
	{
		static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.Error.WriteLine("usage: example OUT.pdf IMAGE.jpg [PASSWORD]");
				return 2;
			}

			// The image is loaded through a URI, which on Linux needs the full path.
			string jpg = Path.GetFullPath(args[1]);
			_XSpdf pdf = new XSpdf();
			Console.WriteLine("CreateFile: " + pdf.CreateFile(args[0], args.Length > 2 ? args[2] : ""));

			Console.WriteLine("AddPage: " + pdf.AddPage(jpg, 600, 800, 0.5f));
			pdf.DrawText(100, 20, 80, "Hello, 안녕하세요");
			pdf.DrawTextByRect(20, 200, 500, 60, "Fit in box");

			Console.WriteLine("AddPage: " + pdf.AddPage(jpg, 800, 600, 0.7f));
			pdf.DrawText(80, 40, 100, "Second page 第二頁");

			pdf.CloseFile();
			Console.WriteLine("CloseFile: " + args[0]);
			return 0;
		}
	}
}
