// Stand-in for iText 7 pdfHTML: only HtmlConverter.ConvertToPdf(string, Stream). No served package renders HTML,
// so the HTML is written as plain text: block ends (p, div, br, tr, li, headings) start a new line, cells are
// separated by spaces, entities are decoded, style/script/head contents are dropped.
using System.Net;
using System.Text.RegularExpressions;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;

namespace iText.Html2pdf
{
    public static class HtmlConverter
    {
        public static void ConvertToPdf(string html, Stream pdfStream)
        {
            var texto = Regex.Replace(html ?? string.Empty, @"<(style|script|head)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            texto = Regex.Replace(texto, @"[\r\n]+", " ");
            texto = Regex.Replace(texto, @"<br\s*/?>|</(p|div|tr|li|h[1-6]|table)>", "\n", RegexOptions.IgnoreCase);
            texto = Regex.Replace(texto, @"</(td|th)>", "   ", RegexOptions.IgnoreCase);
            texto = WebUtility.HtmlDecode(Regex.Replace(texto, "<[^>]+>", string.Empty));

            var documento = new Document(new PdfDocument(new PdfWriter(pdfStream)), PageSize.A4);
            foreach (var linea in texto.Split('\n').Select(x => Regex.Replace(x, @"[ \t]+", " ").Trim()))
                documento.Add(new Paragraph(linea));
            documento.Close();
        }
    }
}
