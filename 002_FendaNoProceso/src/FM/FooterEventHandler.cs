using iText.Kernel.Events;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using iText.Layout;
using iText.Kernel.Colors;

namespace FendaNo.Proceso.FM
{
    public class FooterEventHandler : IEventHandler
    {
        public void HandleEvent(Event @event)
        {
            PdfDocumentEvent docEvent = (PdfDocumentEvent)@event;
            PdfDocument doc = docEvent.GetDocument();
            PdfPage page = docEvent.GetPage();
            // NewContentStreamBefore places anything drawn here beneath the page's existing
            // content.
            PdfCanvas canvas = new PdfCanvas(page.NewContentStreamBefore(), page.GetResources(), doc);
            // The footer box starts 36 points from the left and 20 from the bottom, and is 50
            // high; on a 595-wide page it is 525 wide.
            Rectangle pageSize = new Rectangle(36, 20, page.GetPageSize().GetWidth() - 70, 50);
        }
        public Table traerTabla(PdfDocumentEvent docEvent)
        {
            // These are relative weights, so the columns take 60% and 40% of the table width.
            float[] columnWidths = { 60f, 40f };
            Table table = new Table(UnitValue.CreatePercentArray(columnWidths)).UseAllAvailableWidth();
            int page = docEvent.GetDocument().GetPageNumber(docEvent.GetPage());
            // This counts the pages present when the event fires.
            int totalPages = docEvent.GetDocument().GetNumberOfPages();
            // The cells have only a 1-point black top border, which draws a single rule above the
            // footer.
            Style estiloCell = new Style().SetBorder(Border.NO_BORDER).SetPadding(5).SetBorderTop(new SolidBorder(ColorConstants.BLACK, 1));
            Cell celdaCopy = new Cell().Add(new Paragraph("@Contoso Salud derechos  reservados").SetTextAlignment(TextAlignment.LEFT).SetFontSize(8));
            table.AddCell(celdaCopy.AddStyle(estiloCell).SetTextAlignment(TextAlignment.RIGHT).SetFontColor(ColorConstants.BLACK));
            // For page 3 of 10 this reads "3 de 10 páginas".
            celdaCopy = new Cell().Add(new Paragraph(page + " de " + totalPages + " páginas"));
            celdaCopy.AddStyle(estiloCell).SetFontSize(8).SetTextAlignment(TextAlignment.RIGHT);
            table.AddCell(celdaCopy);
            return table;
        }
    }
}
