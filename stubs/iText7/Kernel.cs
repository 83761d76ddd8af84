// Stand-in for iText 7 kernel types (documents, pages, canvas, images, events, colours, fonts): only the members
// that FendaNo calls. The PDF work is done by PdfSharpCore.
using PdfSharpCore.Drawing;
using iText.Kernel.Events;
using iText.Kernel.Geom;

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        private readonly float _x, _y, _ancho, _alto;

        public Rectangle(float x, float y, float width, float height)
        {
            _x = x; _y = y; _ancho = width; _alto = height;
        }

        public float GetX() => _x;
        public float GetY() => _y;
        public float GetWidth() => _ancho;
        public float GetHeight() => _alto;
        public float GetLeft() => _x;
        public float GetRight() => _x + _ancho;
        public float GetBottom() => _y;
        public float GetTop() => _y + _alto;
    }

    public class PageSize : Rectangle
    {
        public static readonly PageSize A4 = new PageSize(595, 842);
        public static readonly PageSize LETTER = new PageSize(612, 792);

        public PageSize(float width, float height) : base(0, 0, width, height)
        {
        }
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal XColor Valor { get; }

        internal Color(XColor valor)
        {
            Valor = valor;
        }
    }

    public class DeviceRgb : Color
    {
        public DeviceRgb(int r, int g, int b) : base(XColor.FromArgb(r, g, b))
        {
        }
    }

    public static class ColorConstants
    {
        public static readonly Color BLACK = new DeviceRgb(0, 0, 0);
        public static readonly Color WHITE = new DeviceRgb(255, 255, 255);
        public static readonly Color GRAY = new DeviceRgb(128, 128, 128);
        public static readonly Color LIGHT_GRAY = new DeviceRgb(192, 192, 192);
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal string Familia { get; }
        internal XFontStyle Estilo { get; }

        internal PdfFont(string familia, XFontStyle estilo)
        {
            Familia = familia;
            Estilo = estilo;
        }
    }

    public static class PdfFontFactory
    {
        /// <summary>
        /// The standard names ("Helvetica", "Times-Bold", ...) map to an installed family: serif for Times,
        /// sans-serif otherwise; "Bold"/"Oblique"/"Italic" in the name give the style.
        /// </summary>
        public static PdfFont CreateFont(string fontProgram)
        {
            var nombre = fontProgram ?? "Helvetica";
            var serif = nombre.StartsWith("Times", StringComparison.OrdinalIgnoreCase);
            var estilo = XFontStyle.Regular;
            // A name that is not one of the standard fonts still maps to an installed family here,
            // whereas iText would try to load it as a font file and throw.
            if (nombre.Contains("Bold", StringComparison.OrdinalIgnoreCase)) estilo |= XFontStyle.Bold;
            if (nombre.Contains("Italic", StringComparison.OrdinalIgnoreCase) || nombre.Contains("Oblique", StringComparison.OrdinalIgnoreCase)) estilo |= XFontStyle.Italic;
            return new PdfFont(Fuentes.Familia(serif), estilo);
        }

        internal static PdfFont Predeterminada() => new PdfFont(Fuentes.Familia(false), XFontStyle.Regular);
    }

    internal static class Fuentes
    {
        internal static string Familia(bool serif)
        {
            if (OperatingSystem.IsWindows()) return serif ? "Times New Roman" : "Arial";
            return serif ? "DejaVu Serif" : "DejaVu Sans";
        }
    }
}

namespace iText.Kernel.Events
{
    public class Event
    {
        private readonly string _tipo;

        public Event(string type)
        {
            _tipo = type;
        }

        public string GetEventType() => _tipo;
    }

    public interface IEventHandler
    {
        void HandleEvent(Event @event);
    }

    public class PdfDocumentEvent : Event
    {
        public const string START_PAGE = "StartPdfPage";
        public const string END_PAGE = "EndPdfPage";

        private readonly iText.Kernel.Pdf.PdfDocument _documento;
        private readonly iText.Kernel.Pdf.PdfPage _pagina;

        public PdfDocumentEvent(string type, iText.Kernel.Pdf.PdfPage page) : base(type)
        {
            _pagina = page;
            _documento = page.Documento;
        }

        public iText.Kernel.Pdf.PdfDocument GetDocument() => _documento;
        public iText.Kernel.Pdf.PdfPage GetPage() => _pagina;
    }
}

namespace iText.Kernel.Pdf
{
    public class PdfWriter : IDisposable
    {
        internal Stream Salida { get; }

        public PdfWriter(Stream os)
        {
            Salida = os;
        }

        /// <summary>
        /// Only flushes the stream and leaves it open, unlike iText, whose writer closes the stream
        /// it wraps by default.
        /// </summary>
        public void Close() => Salida.Flush();
        public void Dispose() => Close();
    }

    public class PdfReader : IDisposable
    {
        internal Stream Entrada { get; }

        public PdfReader(Stream @is)
        {
            Entrada = @is;
        }

        /// <summary>
        /// Both do nothing here and leave the input stream open, unlike iText, whose reader closes
        /// its stream.
        /// </summary>
        public void Close() { }
        public void Dispose() { }
    }

    public class PdfStream
    {
        internal PdfPage Pagina { get; }
        internal bool Antes { get; }

        internal PdfStream(PdfPage pagina, bool antes)
        {
            Pagina = pagina;
            Antes = antes;
        }
    }

    public class PdfResources
    {
    }

    public class PdfPage
    {
        internal PdfSharpCore.Pdf.PdfPage Pagina { get; }
        internal PdfDocument Documento { get; }

        internal PdfPage(PdfDocument documento, PdfSharpCore.Pdf.PdfPage pagina)
        {
            Documento = documento;
            Pagina = pagina;
        }

        /// <summary>
        /// The size always starts at 0,0 and is taken from the page's width and height, whereas
        /// iText returns the media box, whose lower left corner may lie elsewhere.
        /// </summary>
        public Rectangle GetPageSize() => new Rectangle(0, 0, (float)Pagina.Width.Point, (float)Pagina.Height.Point);
        public PdfStream NewContentStreamBefore() => new PdfStream(this, true);
        public PdfStream NewContentStreamAfter() => new PdfStream(this, false);
        /// <summary>
        /// Gives a new, empty object on each call, unlike iText, which returns the page's own
        /// resource dictionary; PdfCanvas here ignores it.
        /// </summary>
        public PdfResources GetResources() => new PdfResources();
    }

    public class PdfDocument : IDisposable
    {
        internal PdfSharpCore.Pdf.PdfDocument Documento { get; }
        private readonly PdfWriter _escritor;
        private readonly List<PdfPage> _paginas = new List<PdfPage>();
        private readonly Dictionary<string, List<IEventHandler>> _manejadores = new Dictionary<string, List<IEventHandler>>();
        private bool _cerrado;

        public PdfDocument(PdfWriter writer)
        {
            _escritor = writer;
            Documento = new PdfSharpCore.Pdf.PdfDocument();
        }

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            _escritor = writer;
            Documento = PdfSharpCore.Pdf.IO.PdfReader.Open(reader.Entrada, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Modify);
            foreach (PdfSharpCore.Pdf.PdfPage pagina in Documento.Pages)
                _paginas.Add(new PdfPage(this, pagina));
        }

        public int GetNumberOfPages() => _paginas.Count;

        /// <summary>
        /// Pages are numbered from 1.
        /// </summary>
        public PdfPage GetPage(int pageNum) => _paginas[pageNum - 1];

        public int GetPageNumber(PdfPage page) => _paginas.IndexOf(page) + 1;

        public void AddEventHandler(string type, IEventHandler handler)
        {
            if (!_manejadores.TryGetValue(type, out var lista))
                _manejadores[type] = lista = new List<IEventHandler>();
            lista.Add(handler);
        }

        internal PdfPage AgregarPagina(PageSize tamano)
        {
            var pagina = Documento.AddPage();
            pagina.Width = XUnit.FromPoint(tamano.GetWidth());
            pagina.Height = XUnit.FromPoint(tamano.GetHeight());
            var nueva = new PdfPage(this, pagina);
            _paginas.Add(nueva);
            Disparar(PdfDocumentEvent.START_PAGE, nueva);
            return nueva;
        }

        internal void TerminarPagina(PdfPage pagina) => Disparar(PdfDocumentEvent.END_PAGE, pagina);

        private void Disparar(string tipo, PdfPage pagina)
        {
            if (_manejadores.TryGetValue(tipo, out var lista))
                foreach (var manejador in lista)
                    manejador.HandleEvent(new PdfDocumentEvent(tipo, pagina));
        }

        public bool IsClosed() => _cerrado;

        /// <summary>
        /// Writes the document to the writer's stream (left open, so a MemoryStream can still be read).
        /// </summary>
        public void Close()
        {
            if (_cerrado) return;
            _cerrado = true;
            // A document with no pages gets one blank page so that it can be saved, unlike iText,
            // which throws when a document with no pages is closed.
            if (Documento.PageCount == 0) Documento.AddPage();
            Documento.Save(_escritor.Salida, false);
            _escritor.Close();
        }

        public void Dispose() => Close();
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal float OpacidadRelleno { get; private set; } = 1f;

        public PdfExtGState SetFillOpacity(float fillingOpacity)
        {
            OpacidadRelleno = fillingOpacity;
            return this;
        }
    }
}

namespace iText.IO.Image
{
    public class ImageData
    {
        internal byte[] Datos { get; }
        private readonly float _ancho, _alto;

        internal ImageData(byte[] datos)
        {
            Datos = datos;
            using (var imagen = SixLabors.ImageSharp.Image.Load(datos))
            {
                _ancho = imagen.Width;
                _alto = imagen.Height;
            }
        }

        public float GetWidth() => _ancho;
        public float GetHeight() => _alto;
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(byte[] bytes) => new ImageData(bytes);
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using iText.IO.Image;
    using iText.Kernel.Pdf.Extgstate;

    /// <summary>
    /// Draws on one page. Coordinates are iText's (origin at the bottom left). Images are drawn opaque:
    /// PdfSharpCore has no fill opacity for images, so SetExtGState only keeps the value.
    /// </summary>
    public class PdfCanvas
    {
        private readonly PdfPage _pagina;
        private readonly bool _antes;
        private readonly Stack<PdfExtGState> _estados = new Stack<PdfExtGState>();
        private PdfExtGState _estado = new PdfExtGState();

        public PdfCanvas(PdfDocument doc, int pageNum)
        {
            _pagina = doc.GetPage(pageNum);
        }

        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document)
        {
            _pagina = contentStream.Pagina;
            _antes = contentStream.Antes;
        }

        public PdfCanvas SaveState()
        {
            _estados.Push(_estado);
            return this;
        }

        public PdfCanvas RestoreState()
        {
            if (_estados.Count > 0) _estado = _estados.Pop();
            return this;
        }

        public PdfCanvas SetExtGState(PdfExtGState extGState)
        {
            _estado = extGState;
            return this;
        }

        /// <summary>
        /// Scales the image to fit inside rect, keeping its proportions, anchored at the rectangle's bottom left.
        /// </summary>
        public PdfCanvas AddImageFittedIntoRectangle(ImageData image, Rectangle rect, bool asInline)
        {
            var escala = Math.Min(rect.GetWidth() / image.GetWidth(), rect.GetHeight() / image.GetHeight());
            double ancho = image.GetWidth() * escala, alto = image.GetHeight() * escala;
            double altoPagina = _pagina.Pagina.Height.Point;
            using (var grafico = XGraphics.FromPdfPage(_pagina.Pagina, _antes ? XGraphicsPdfPageOptions.Prepend : XGraphicsPdfPageOptions.Append))
            using (var imagen = XImage.FromStream(() => new MemoryStream(image.Datos)))
            {
                grafico.DrawImage(imagen, rect.GetX(), altoPagina - rect.GetY() - alto, ancho, alto);
            }
            return this;
        }
    }
}
