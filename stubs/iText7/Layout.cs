// Stand-in for iText 7 layout (Document, Table, Cell, Paragraph, Style, borders, alignment): only the members that
// FendaNo calls. Document.Close lays the blocks out top to bottom, page after page, and draws them with PdfSharpCore.
using PdfSharpCore.Drawing;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT, JUSTIFIED }

    public enum HorizontalAlignment { LEFT, CENTER, RIGHT }

    public class UnitValue
    {
        internal float Valor { get; }
        internal bool EsPorcentaje { get; }

        private UnitValue(float valor, bool esPorcentaje)
        {
            Valor = valor;
            EsPorcentaje = esPorcentaje;
        }

        public static UnitValue CreatePercentValue(float value) => new UnitValue(value, true);
        public static UnitValue CreatePointValue(float value) => new UnitValue(value, false);

        /// <summary>
        /// The values are taken as relative weights of the columns.
        /// </summary>
        public static UnitValue[] CreatePercentArray(float[] columnWidths) => columnWidths.Select(CreatePercentValue).ToArray();
    }
}

namespace iText.Layout.Borders
{
    public abstract class Border
    {
        /// <summary>As in iText, "no border" is null.</summary>
        public static readonly Border NO_BORDER = null;

        internal Color Color { get; }
        internal float Ancho { get; }

        protected Border(Color color, float width)
        {
            Color = color;
            Ancho = width;
        }
    }

    public class SolidBorder : Border
    {
        public SolidBorder(float width) : base(ColorConstants.BLACK, width) { }
        public SolidBorder(Color color, float width) : base(color, width) { }
    }
}

namespace iText.Layout
{
    /// <summary>
    /// Properties set on an element win over those of its styles; among styles the last one added wins.
    /// </summary>
    public abstract class ElementPropertyContainer<T> where T : ElementPropertyContainer<T>
    {
        internal readonly Dictionary<string, object> Propiedades = new Dictionary<string, object>();
        internal readonly List<Style> Estilos = new List<Style>();

        internal bool Tiene(string nombre) => Propiedades.ContainsKey(nombre) || Estilos.Any(e => e.Tiene(nombre));

        internal V Leer<V>(string nombre, V predeterminado)
        {
            if (Propiedades.TryGetValue(nombre, out var valor)) return (V)valor;
            for (int i = Estilos.Count - 1; i >= 0; i--)
                if (Estilos[i].Tiene(nombre)) return Estilos[i].Leer(nombre, predeterminado);
            return predeterminado;
        }

        private T Poner(string nombre, object valor)
        {
            Propiedades[nombre] = valor;
            return (T)this;
        }

        public T SetTextAlignment(TextAlignment? alignment) => Poner("alineacion", alignment ?? TextAlignment.LEFT);
        /// <summary>
        /// Stored but never read by the layout, which places every table and paragraph at the left
        /// margin, unlike iText, which aligns the element by this value.
        /// </summary>
        public T SetHorizontalAlignment(HorizontalAlignment? alignment) => Poner("alineacionHorizontal", alignment ?? HorizontalAlignment.LEFT);
        public T SetFontSize(float fontSize) => Poner("tamanoFuente", fontSize);
        public T SetFont(PdfFont font) => Poner("fuente", font);
        public T SetFontColor(Color fontColor) => Poner("colorFuente", fontColor);
        /// <summary>
        /// Only a cell's background is drawn; set on a paragraph or a table it is stored and
        /// ignored, unlike iText.
        /// </summary>
        public T SetBackgroundColor(Color backgroundColor) => Poner("colorFondo", backgroundColor);
        public T SetPadding(float padding) => Poner("relleno", padding);
        /// <summary>
        /// Read only for cells; a border set on a paragraph or a table is not drawn, unlike iText.
        /// </summary>
        public T SetBorder(Border border) => Poner("borde", border);
        public T SetBorderTop(Border border) => Poner("bordeSuperior", border);
    }

    public class Style : ElementPropertyContainer<Style>
    {
    }

    public class Document : IDisposable
    {
        private readonly PdfDocument _documento;
        private readonly PageSize _tamano;
        private readonly List<IBlockElement> _bloques = new List<IBlockElement>();
        private float _margenSuperior = 36, _margenDerecho = 36, _margenInferior = 36, _margenIzquierdo = 36;
        private bool _cerrado;

        public Document(PdfDocument pdfDoc) : this(pdfDoc, PageSize.A4) { }

        public Document(PdfDocument pdfDoc, PageSize pageSize)
        {
            _documento = pdfDoc;
            _tamano = pageSize;
        }

        public void SetMargins(float topMargin, float rightMargin, float bottomMargin, float leftMargin)
        {
            _margenSuperior = topMargin; _margenDerecho = rightMargin; _margenInferior = bottomMargin; _margenIzquierdo = leftMargin;
        }

        public Document Add(IBlockElement element)
        {
            // Only stores the element; nothing is laid out or drawn until Close, unlike iText,
            // which lays out each element as it is added.
            _bloques.Add(element);
            return this;
        }

        /// <summary>
        /// Lays out what was added, then closes the PdfDocument (which writes it).
        /// </summary>
        public void Close()
        {
            if (_cerrado) return;
            _cerrado = true;
            if (_bloques.Count > 0)
                new Maquetador(_documento, _tamano, _margenSuperior, _margenDerecho, _margenInferior, _margenIzquierdo).Dibujar(_bloques);
            _documento.Close();
        }

        public void Dispose() => Close();
    }

    /// <summary>
    /// Flow layout: paragraphs wrap to the content width; a table is drawn row by row, its header rows repeated on
    /// each page it spans; a row that does not fit goes to a new page. Pages fire START_PAGE and END_PAGE.
    /// </summary>
    internal class Maquetador
    {
        private const float TamanoFuente = 12f;
        private readonly PdfDocument _documento;
        private readonly PageSize _tamano;
        private readonly float _arriba, _derecha, _abajo, _izquierda;
        private PdfPage _pagina;
        private XGraphics _grafico;
        private double _y;

        internal Maquetador(PdfDocument documento, PageSize tamano, float arriba, float derecha, float abajo, float izquierda)
        {
            _documento = documento; _tamano = tamano;
            _arriba = arriba; _derecha = derecha; _abajo = abajo; _izquierda = izquierda;
        }

        private double Ancho => _tamano.GetWidth() - _izquierda - _derecha;
        private double Limite => _tamano.GetHeight() - _abajo;

        internal void Dibujar(List<IBlockElement> bloques)
        {
            NuevaPagina();
            foreach (var bloque in bloques)
            {
                // Only tables and paragraphs are drawn; a block of any other type is skipped,
                // unlike iText, which renders it.
                if (bloque is Table tabla) DibujarTabla(tabla);
                else if (bloque is Paragraph parrafo) DibujarParrafo(parrafo);
            }
            TerminarPagina();
        }

        private void NuevaPagina()
        {
            if (_pagina != null) TerminarPagina();
            _pagina = _documento.AgregarPagina(_tamano);
            _grafico = XGraphics.FromPdfPage(_pagina.Pagina, XGraphicsPdfPageOptions.Append);
            _y = _arriba;
        }

        private void TerminarPagina()
        {
            _grafico?.Dispose();
            _grafico = null;
            _documento.TerminarPagina(_pagina);
        }

        private static XFont Fuente<T>(ElementPropertyContainer<T> elemento, ElementPropertyContainer<Cell> celda = null) where T : ElementPropertyContainer<T>
        {
            // Font and size come from the element, then its cell, then the defaults; values set on
            // the table or the document are not inherited, unlike iText.
            var fuente = elemento.Tiene("fuente") ? elemento.Leer<PdfFont>("fuente", null) : celda?.Leer<PdfFont>("fuente", null);
            fuente ??= PdfFontFactory.Predeterminada();
            var tamano = elemento.Tiene("tamanoFuente") ? elemento.Leer("tamanoFuente", TamanoFuente) : celda?.Leer("tamanoFuente", TamanoFuente) ?? TamanoFuente;
            return new XFont(fuente.Familia, tamano, fuente.Estilo);
        }

        private static TextAlignment Alineacion<T>(ElementPropertyContainer<T> elemento, ElementPropertyContainer<Cell> celda = null) where T : ElementPropertyContainer<T>
        {
            if (elemento.Tiene("alineacion")) return elemento.Leer("alineacion", TextAlignment.LEFT);
            return celda?.Leer("alineacion", TextAlignment.LEFT) ?? TextAlignment.LEFT;
        }

        private List<string> Lineas(string texto, XFont fuente, double ancho)
        {
            var lineas = new List<string>();
            foreach (var renglon in (texto ?? string.Empty).TrimEnd('\n').Split('\n'))
            {
                var actual = string.Empty;
                foreach (var palabra in renglon.Split(' '))
                {
                    var prueba = actual.Length == 0 ? palabra : actual + " " + palabra;
                    // A single word wider than the width stays whole on its own line and runs past
                    // the edge, unlike iText, which splits it.
                    if (actual.Length > 0 && _grafico.MeasureString(prueba, fuente).Width > ancho)
                    {
                        lineas.Add(actual);
                        actual = palabra;
                    }
                    else actual = prueba;
                }
                lineas.Add(actual);
            }
            return lineas;
        }

        private void EscribirLineas(List<string> lineas, XFont fuente, TextAlignment alineacion, Color color, double x, double y, double ancho)
        {
            var pincel = new XSolidBrush(color?.Valor ?? XColors.Black);
            var alto = fuente.GetHeight();
            foreach (var linea in lineas)
            {
                // JUSTIFIED falls to the left-aligned format here, unlike iText, which spreads the
                // words to both edges.
                var formato = alineacion == TextAlignment.CENTER ? XStringFormats.TopCenter : alineacion == TextAlignment.RIGHT ? XStringFormats.TopRight : XStringFormats.TopLeft;
                _grafico.DrawString(linea, fuente, pincel, new XRect(x, y, ancho, alto), formato);
                y += alto;
            }
        }

        private void DibujarParrafo(Paragraph parrafo)
        {
            var fuente = Fuente(parrafo);
            var alto = fuente.GetHeight();
            foreach (var linea in Lineas(parrafo.Texto, fuente, Ancho))
            {
                if (_y + alto > Limite) NuevaPagina();
                EscribirLineas(new List<string> { linea }, fuente, Alineacion(parrafo), parrafo.Leer<Color>("colorFuente", null), _izquierda, _y, Ancho);
                _y += alto;
            }
        }

        private class Fila
        {
            internal List<(Cell Celda, int Columna)> Celdas = new List<(Cell, int)>();
            internal double Alto;
        }

        private List<Fila> Filas(List<Cell> celdas, int columnas)
        {
            var filas = new List<Fila>();
            Fila fila = null;
            int columna = columnas;
            foreach (var celda in celdas)
            {
                if (columna + celda.Columnas > columnas)
                {
                    fila = new Fila();
                    filas.Add(fila);
                    columna = 0;
                }
                fila.Celdas.Add((celda, columna));
                columna += celda.Columnas;
            }
            return filas;
        }

        private double[] AnchosColumna(Table tabla)
        {
            var pesos = tabla.Anchos ?? Enumerable.Repeat(1f, tabla.Columnas).ToArray();
            var total = pesos.Sum();
            return pesos.Select(p => Ancho * p / total).ToArray();
        }

        private double AnchoCelda(double[] anchos, int columna, int columnas) => anchos.Skip(columna).Take(columnas).Sum();

        private double MedirFila(Fila fila, double[] anchos)
        {
            double alto = 0;
            foreach (var (celda, columna) in fila.Celdas)
            {
                var relleno = celda.Leer("relleno", 2f);
                double contenido = 0;
                // Only paragraphs in a cell are measured and drawn; other elements added to it,
                // such as a nested table, are left out, unlike iText.
                foreach (var parrafo in celda.Contenido.OfType<Paragraph>())
                {
                    var fuente = Fuente(parrafo, celda);
                    contenido += Lineas(parrafo.Texto, fuente, AnchoCelda(anchos, columna, celda.Columnas) - 2 * relleno).Count * fuente.GetHeight();
                }
                if (contenido == 0) contenido = Fuente(celda).GetHeight();
                alto = Math.Max(alto, contenido + 2 * relleno);
            }
            return alto;
        }

        private void DibujarFila(Fila fila, double[] anchos)
        {
            double xInicio = _izquierda;
            foreach (var (celda, columna) in fila.Celdas)
            {
                var x = xInicio + AnchoCelda(anchos, 0, columna);
                var ancho = AnchoCelda(anchos, columna, celda.Columnas);
                var fondo = celda.Leer<Color>("colorFondo", null);
                if (fondo != null) _grafico.DrawRectangle(new XSolidBrush(fondo.Valor), x, _y, ancho, fila.Alto);

                var borde = celda.Tiene("borde") ? celda.Leer<Border>("borde", null) : new SolidBorder(0.5f);
                if (borde != null) _grafico.DrawRectangle(new XPen(borde.Color.Valor, borde.Ancho), x, _y, ancho, fila.Alto);
                var superior = celda.Leer<Border>("bordeSuperior", null);
                if (superior != null) _grafico.DrawLine(new XPen(superior.Color.Valor, superior.Ancho), x, _y, x + ancho, _y);

                var relleno = celda.Leer("relleno", 2f);
                var y = _y + relleno;
                foreach (var parrafo in celda.Contenido.OfType<Paragraph>())
                {
                    var fuente = Fuente(parrafo, celda);
                    var lineas = Lineas(parrafo.Texto, fuente, ancho - 2 * relleno);
                    var color = parrafo.Tiene("colorFuente") ? parrafo.Leer<Color>("colorFuente", null) : celda.Leer<Color>("colorFuente", null);
                    EscribirLineas(lineas, fuente, Alineacion(parrafo, celda), color, x + relleno, y, ancho - 2 * relleno);
                    y += lineas.Count * fuente.GetHeight();
                }
            }
            _y += fila.Alto;
        }

        private void DibujarTabla(Table tabla)
        {
            var anchos = AnchosColumna(tabla);
            var encabezado = Filas(tabla.Encabezado, tabla.Columnas);
            var cuerpo = Filas(tabla.Celdas, tabla.Columnas);
            foreach (var fila in encabezado.Concat(cuerpo)) fila.Alto = MedirFila(fila, anchos);

            foreach (var fila in encabezado) DibujarFila(fila, anchos);
            foreach (var fila in cuerpo)
            {
                // The whole row moves to a new page, unlike iText, which splits a row across
                // pages; a row taller than a page is still drawn past the bottom margin.
                if (_y + fila.Alto > Limite)
                {
                    NuevaPagina();
                    foreach (var filaEncabezado in encabezado) DibujarFila(filaEncabezado, anchos);
                }
                DibujarFila(fila, anchos);
            }
        }
    }
}

namespace iText.Layout.Element
{
    public interface IElement { }

    public interface IBlockElement : IElement { }

    public abstract class BlockElement<T> : ElementPropertyContainer<T>, IBlockElement where T : BlockElement<T>
    {
        public T AddStyle(Style style)
        {
            Estilos.Add(style);
            return (T)this;
        }
    }

    public class Paragraph : BlockElement<Paragraph>
    {
        internal string Texto { get; private set; }

        public Paragraph() : this(string.Empty) { }

        public Paragraph(string text)
        {
            Texto = text ?? string.Empty;
        }

        public Paragraph Add(string text)
        {
            Texto += text;
            return this;
        }
    }

    public class Cell : BlockElement<Cell>
    {
        internal int Columnas { get; }
        internal List<IBlockElement> Contenido { get; } = new List<IBlockElement>();

        public Cell() : this(1, 1) { }

        /// <summary>Rows spanned are taken as one.</summary>
        public Cell(int rowspan, int colspan)
        {
            Columnas = Math.Max(1, colspan);
        }

        public Cell Add(IBlockElement element)
        {
            Contenido.Add(element);
            return this;
        }
    }

    public class Table : BlockElement<Table>
    {
        internal int Columnas { get; }
        internal float[] Anchos { get; }
        internal List<Cell> Encabezado { get; } = new List<Cell>();
        internal List<Cell> Celdas { get; } = new List<Cell>();

        public Table(int numColumns)
        {
            Columnas = numColumns;
        }

        public Table(UnitValue[] columnWidths)
        {
            Columnas = columnWidths.Length;
            Anchos = columnWidths.Select(x => x.Valor).ToArray();
        }

        public Table(float[] pointColumnWidths)
        {
            Columnas = pointColumnWidths.Length;
            // These point widths become relative weights stretched to the full content width,
            // unlike iText, which uses them as widths in points.
            Anchos = pointColumnWidths;
        }

        /// <summary>The table always takes the whole content width.</summary>
        public Table UseAllAvailableWidth() => this;

        public Table AddCell(Cell cell)
        {
            Celdas.Add(cell);
            return this;
        }

        public Table AddHeaderCell(Cell headerCell)
        {
            Encabezado.Add(headerCell);
            return this;
        }
    }
}
