using System.Runtime.InteropServices;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;

namespace XSpdfCOM
{
	[GuidAttribute("D6F88E95-8A27-4ae6-B6DE-0542A0FC7039")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _XSpdf
	{
		/// <summary>
		/// Returns 0 when the writer is created and the document opened, 1 otherwise; every other
		/// member assumes this call succeeded first.
		/// </summary>
		[DispId(1)]int CreateFile(string CharFileName, string Password);
		[DispId(2)]int AddPage(string CharJpgFile, int iPageWidth, int iPageHeight, float fRatio);
		[DispId(3)]void DrawText(int nFontSize, int x, int y, string  szText);
		[DispId(5)]void DrawTextByRect(int x, int y, int width, int height, string szText);
		[DispId(4)]void CloseFile();
	}

	[ProgIdAttribute("XSpdfCOM.XSpdf")]
	[GuidAttribute("10EF5BC6-D06C-478e-A032-FA5E507EB964")]
	[ClassInterface(ClassInterfaceType.None)]

	public class XSpdf : _XSpdf
	{
		/// <summary>
		/// Both fields stay null until CreateFile runs, so any other call before it throws.
		/// </summary>
		private Document document = null;
		private PdfWriter writer = null;
		/// <summary>
		/// Set by the latest AddPage and used to scale all text coordinates and font sizes drawn
		/// afterwards.
		/// </summary>
		private float nRate = 0;	// 비례상수(ratio)
		/// <summary>
		/// Horizontal start of the centred image on the latest page; text x positions are measured
		/// from here.
		/// </summary>
		private float fLeftOffset = 0;

		public XSpdf()
		{		
		}
		//------------------------------------------------------
		/*
		 *Function :	创建PDF文档(pdf文件生成)
		 *Input    :	1. CharFileName 		:PDF文件名
						2. Password  			:密码
		 *Output   :	0--成功  1--失败
		 */
		//------------------------------------------------------
		public int CreateFile(string CharFileName, string Password)
		{
			// create object
			document = new Document();

			// we create a instance
			writer = PdfWriter.GetInstance(document, new System.IO.FileStream(CharFileName, System.IO.FileMode.Create));

			if(writer == null)
				return 1;

			// 패스워드가 있으면 암호화를 한다.
			if(Password.Length > 0)
			{
				writer.SetEncryption(true, Password, Password, PdfWriter.AllowPrinting | PdfWriter.AllowModifyContents
					| PdfWriter.AllowCopy | PdfWriter.AllowModifyAnnotations | PdfWriter.AllowFillIn
					| PdfWriter.AllowScreenReaders | PdfWriter.AllowAssembly);
			}
				
			document.Open();
			return 0;
		}

		//------------------------------------------------------
		/*
		 *Function :   装入图片数据流PDF文件.图像缩放,水平、垂直定位. 	
		 *Input    :		 1. CharJpgFile 	：图像(JPG)文件名
							 2. PageWidth		：页面宽度
							 3. PageHeight		：页面高度
							 4. fRatio			: ratio:비례상수 (0~1)
		 *Output   :	0--成功	其他 -- 失败 											
		 */
		//------------------------------------------------------
		public int AddPage(string CharJpgFile, int iPageWidth, int iPageHeight, float fRatio)
		{
			// we grab the ContentByte and do some stuff with it
			PdfContentByte cb = writer.DirectContent;

			Image img = iTextSharp.text.Image.GetInstance(CharJpgFile);

			// 실지 이미지의 가로 높이   일단 1:1로 읽어 들인다.
			if(img == null)
				return 1;

			// The pattern cell matches the image at its own size; the pattern matrix below scales
			// it onto the page.
			PdfPatternPainter tp = cb.CreatePattern(img.ScaledWidth, img.ScaledHeight, img.ScaledWidth, img.ScaledHeight);

			// 사이즈 변경
			Rectangle pagesize = new Rectangle(iPageWidth, iPageHeight);
			nRate = fRatio;

			// The new size applies only from the next NewPage, so it must be set before that call.
			document.SetPageSize(pagesize);
		
			document.NewPage();

			// add the image

			// PDF 의 문자 기본 위치는 좌측 상단이 [0,0] 이고 우측 하단이 [width, height]인데 비하여 Xml docu. 는 반대임으로 변환해 준다.

			float wrtHeight= img.Height;
			float wrtWidth= img.Width;

			// Example: page width 600, image width 1000, ratio 0.5 gives (600 - 500) / 2 = 50.
			float fAlign = 0;		// 좌우 정렬 보정값
			float y;

			// picture는 가로 center 정렬한다
			fAlign = (pagesize.Width - wrtWidth * nRate) / 2f;

			// 원 위치에서 시작한다.
			y = pagesize.Height - wrtHeight * nRate;
			
			// left-align로 보정  
			fLeftOffset = fAlign;


			tp.AddImage(img, img.ScaledWidth, 0, 0, img.ScaledHeight ,0, 0);
			// Scales the pattern by the ratio and places it at the centred x and top-aligned y.
			tp.SetPatternMatrix(nRate, 0, 0, nRate, fAlign, y);

			// draw a rectangle
			cb.Rectangle(fAlign + 1, y + 1, (img.ScaledWidth * nRate) - 2, (img.ScaledHeight * nRate) - 2);
			
			// fill the rectangle with the imagepattern
			cb.SetPatternFill(tp);
			cb.SetGrayStroke(0);

			cb.Fill();
			cb.SetGrayFill(0);

			return 0; 
		}

		//------------------------------------------------------
		/*
		 *Function :	关闭PDF文档
		 *Input    :
		 *Output   :
		 */
		//------------------------------------------------------
		public void CloseFile()
		{
			// we close the document
			document.Close();
		}

		
		//------------------------------------------------------
		/*
		 *Function :	
		 *Input    :	1. nFontSize	文字大小
						2. x			
						3. y			
		 *Output   :	None
		 */
		//------------------------------------------------------
		public void DrawText(int nFontSize, int x, int y, string  szText)
		{
			// Every caller's y is moved down by 40 units before scaling.
			y += 40;

			float fFontSize = 0.08f * nFontSize * nRate;		// 폰트 크기에 비율을 적용하여 글씨 크기 변환
			// Loaded from the working directory on every call.
			BaseFont bf = BaseFont.CreateFont(@"ARIALUNI.ttf", BaseFont.IDENTITY_H, true);
			PdfContentByte cb = writer.DirectContent;

			Rectangle pagesize = document.PageSize;

			cb.BeginText();

			cb.SetFontAndSize(bf, fFontSize );

			// 실측시 얻어낸 이상한 값은 우측하단으로 위치를 조정해줌
			cb.SetTextMatrix(14f, 0, 0,

					14f, fLeftOffset + (x * nRate), (pagesize.Height - (y * nRate)));

			// width값으로만 똑같은 크기로 만들어 준다.
			float fGapSpacing = 0.3f;
			cb.SetCharacterSpacing(fGapSpacing);

			cb.ShowText(szText);
			// Set back, so that text drawn later on the page has no extra spacing.
			cb.SetCharacterSpacing(0);

			cb.EndText();
			return;
		}

		public void DrawTextByRect(int x, int y, int width, int height, string szText)
		{
			// 해당 글씨의 크기를 만들어 낸다.
			if(szText.Length == 0)
			{
				return;
			}

			BaseFont bf = BaseFont.CreateFont(@"ARIALUNI.ttf", BaseFont.IDENTITY_H, true);
			PdfContentByte cb = writer.DirectContent;

			Rectangle pagesize = document.PageSize;
		
			// Text Size
			float fTextSize = 1;			

			cb.BeginText();
			
			// X,Y를 기준으로 하되 가로는 width, 세로는 height로 해서 문자를 위치시키고 문자의 Px로 계산되는
			// 크기를 reset한다.
			float maxWidth = width * nRate;
			float newX = fLeftOffset + x * nRate;
			// Text baseline sits at the bottom of the box, since y + height is flipped from the
			// page top.
			float newY = pagesize.Height - (y + height) * nRate;
			
	
			cb.SetTextMatrix (14f, 0, 0, 14f, newX, newY);

			// Font size grows one step at a time until the string is wider than the box; the step
			// before it is kept, or the last step when none is wider.
			for(int curSize = 1; curSize <= 10000; curSize++ )
			{
				fTextSize = 0.08f * curSize * nRate;
				cb.SetFontAndSize(bf, fTextSize );
				float fTextWidth = cb.GetEffectiveStringWidth(szText, true);				

				// 비율을 적용하여 찾아낸 글자의 사이즈가 Table의 Column의 사이즈보다 
				// 클 경우, 다시 글자의 사이즈를 줄인다.
				if(fTextWidth > maxWidth || curSize == 10000)
				{
					// 폰트 사이즈 줄이는 비율(default : 14)
					float fShrinkRatio = 14;
					// Dividing by 14 makes up for the 14x text matrix scaling, so the width drawn
					// is about the width that was measured. The first step stays even when too wide.
					fTextSize = 0.08f * System.Math.Max(curSize - 1, 1) * nRate / fShrinkRatio;
					cb.SetFontAndSize(bf, fTextSize );
					break;
				}
			}
			cb.ShowText(szText);

			cb.EndText();
			return;
		}

	}
}
