// Stand-in for SpreadsheetLight's style classes (SLStyle with its font, border, fill and alignment, SLThemeColorIndexValues),
// SLConvert and SLWorksheetStatistics: only what the EvbeLio reports use. A style keeps what is set on it and is
// laid on ClosedXML cells, columns or rows by SLDocument.
using System;
using Color = System.Drawing.Color;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Spreadsheet;

namespace SpreadsheetLight
{
    public enum SLThemeColorIndexValues
    {
        Dark1Color
    }

    public class SLFont
    {
        public bool? Bold { get; set; }
        public double? FontSize { get; set; }
        public string FontName { get; set; }
        public Color? FontColor { get; set; }
    }

    public class SLBorder
    {
        internal XLBorderStyleValues? Superior, Inferior, Izquierdo, Derecho;
        public bool Outline { get; set; }

        /// <summary>
        /// The theme colour argument is ignored here, while SpreadsheetLight also sets the border
        /// colour from it; a border style with no ClosedXML value of the same name gives a thin
        /// border.
        /// </summary>
        public void SetTopBorder(BorderStyleValues Estilo, SLThemeColorIndexValues Color) { Superior = Convertir(Estilo); }
        public void SetBottomBorder(BorderStyleValues Estilo, SLThemeColorIndexValues Color) { Inferior = Convertir(Estilo); }
        public void SetLeftBorder(BorderStyleValues Estilo, SLThemeColorIndexValues Color) { Izquierdo = Convertir(Estilo); }
        public void SetRightBorder(BorderStyleValues Estilo, SLThemeColorIndexValues Color) { Derecho = Convertir(Estilo); }

        private static XLBorderStyleValues Convertir(BorderStyleValues Estilo)
        {
            XLBorderStyleValues valor;
            return Enum.TryParse(Estilo.ToString(), true, out valor) ? valor : XLBorderStyleValues.Thin;
        }
    }

    public class SLFill
    {
        internal XLFillPatternValues? Patron;
        internal Color Frente, Fondo;

        /// <summary>
        /// A pattern with no ClosedXML value of the same name becomes a solid fill here, where
        /// SpreadsheetLight keeps the pattern asked for.
        /// </summary>
        public void SetPattern(PatternValues Patron, Color ColorFrente, Color ColorFondo)
        {
            XLFillPatternValues valor;
            this.Patron = Enum.TryParse(Patron.ToString(), true, out valor) ? valor : XLFillPatternValues.Solid;
            Frente = ColorFrente;
            Fondo = ColorFondo;
        }
    }

    public class SLStyle
    {
        public string FormatCode { get; set; }
        public SLFont Font { get; } = new SLFont();
        public SLBorder Border { get; } = new SLBorder();
        public SLFill Fill { get; } = new SLFill();
        private XLAlignmentVerticalValues? Vertical;
        private XLAlignmentHorizontalValues? Horizontal;

        /// <summary>
        /// An alignment with no ClosedXML value of the same name leaves the style unchanged.
        /// </summary>
        public void SetVerticalAlignment(VerticalAlignmentValues Alineacion)
        {
            XLAlignmentVerticalValues valor;
            if (Enum.TryParse(Alineacion.ToString(), true, out valor)) Vertical = valor;
        }

        public void SetHorizontalAlignment(HorizontalAlignmentValues Alineacion)
        {
            XLAlignmentHorizontalValues valor;
            if (Enum.TryParse(Alineacion.ToString(), true, out valor)) Horizontal = valor;
        }

        internal void Aplicar(IXLStyle Destino)
        {
            if (FormatCode != null) Destino.NumberFormat.Format = FormatCode;
            if (Vertical.HasValue) Destino.Alignment.Vertical = Vertical.Value;
            if (Horizontal.HasValue) Destino.Alignment.Horizontal = Horizontal.Value;
            if (Font.Bold.HasValue) Destino.Font.Bold = Font.Bold.Value;
            if (Font.FontSize.HasValue) Destino.Font.FontSize = Font.FontSize.Value;
            if (Font.FontName != null) Destino.Font.FontName = Font.FontName;
            if (Font.FontColor.HasValue) Destino.Font.FontColor = XLColor.FromColor(Font.FontColor.Value);
            if (Border.Superior.HasValue) Destino.Border.TopBorder = Border.Superior.Value;
            if (Border.Inferior.HasValue) Destino.Border.BottomBorder = Border.Inferior.Value;
            if (Border.Izquierdo.HasValue) Destino.Border.LeftBorder = Border.Izquierdo.Value;
            if (Border.Derecho.HasValue) Destino.Border.RightBorder = Border.Derecho.Value;
            if (Fill.Patron.HasValue)
            {
                Destino.Fill.PatternType = Fill.Patron.Value;
                if (Fill.Patron.Value == XLFillPatternValues.Solid)
                    Destino.Fill.BackgroundColor = XLColor.FromColor(Fill.Frente);
                else
                {
                    Destino.Fill.PatternColor = XLColor.FromColor(Fill.Frente);
                    Destino.Fill.BackgroundColor = XLColor.FromColor(Fill.Fondo);
                }
            }
        }
    }

    public class SLWorksheetStatistics
    {
        public SLWorksheetStatistics(int NumeroColumnas) { NumberOfColumns = NumeroColumnas; }
        public int NumberOfColumns { get; }
    }

    public static class SLConvert
    {
        /// <summary>Cell reference such as "C5" for row 5, column 3.</summary>
        public static string ToCellReference(int Fila, int Columna)
        {
            return XLHelper.GetColumnLetterFromNumber(Columna) + Fila;
        }
    }
}
