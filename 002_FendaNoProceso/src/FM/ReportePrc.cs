/*
 * Builds background file and report requests and submits them, plus one PDF that lists economic
 * benefits. Each async method turns its view model into a list of positional PeticionFMParametro
 * values and wraps it in a PeticionFM that names the processing class in Clase. It serialises that
 * PeticionFM to JSON into PARAMXML of a Peticion_MH, sets a readable PETICION label, and awaits
 * _peticionPrc.InsertarAFM. Some methods return the decimal that InsertarAFM yields, and the rest
 * discard it. The PDF path is separate: obtnerPdf writes a five-column table through iText and
 * registers page event handlers, including the nested HeaderEventHandler.
 */
using iText.Kernel.Colors;
using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;
using MimeKit.Encodings;
using Newtonsoft.Json;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using System.Collections.Generic;
using iText.Html2pdf;
using System.Net.NetworkInformation;
using FendaNo.BD;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Every request method in this class sets CterEspeciales to true and ArchivoBase to false.
    /// Only Clase, the parameter list and the PETICION label change between methods, so a new
    /// report usually only needs these three parts.
    /// </summary>
    public class ReportePrc : BasePrc
    {
        /// <summary>
        /// Created once in the constructor and shared by every request method as the single route
        /// into InsertarAFM.
        /// </summary>
        readonly PeticionPrc _peticionPrc;
        /// <summary>
        /// The same motor goes to the base class and to the PeticionPrc, so both work against the
        /// same BD.Motor instance.
        /// </summary>
        public ReportePrc(BD.Motor motor) : base(motor)
        {
            _peticionPrc = new PeticionPrc(motor);
        }

        /// <summary>
        /// Queues a NovedadCotizanteArchivoPrc request with six parameters: entity, novelty and
        /// employee codes, then three dates. It returns nothing to the caller and discards whatever
        /// InsertarAFM returns.
        /// </summary>
        public async Task NovedadCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            // Posicion sets each parameter's slot explicitly, and the list is built in the same
            // order. Values tagged "N" are numeric codes turned into text.
            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            // A null CodNovedad or CodEmpleado is sent as its type's default value through
            // GetValueOrDefault, so the parameter is never empty. The PETICION label below
            // interpolates the nullable value directly, so the same null shows there as nothing
            // between two commas.
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = novedadCotizanteFiltro.CodNovedad.GetValueOrDefault().ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "N", Valor = novedadCotizanteFiltro.CodEmpleado.GetValueOrDefault().ToString() });
            // "F" parameters always use the culture-independent yyyyMMdd pattern with no
            // separators, unlike the PETICION label, which uses ToShortDateString and so follows
            // the current culture.
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 4, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });
            // A sixth slot carries the day after FechaFin. Because AddDays rolls over month and
            // year ends, a FechaFin on the last day of a month yields the first day of the next
            // month.
            parametros.Add(new PeticionFMParametro() { Posicion = 5, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.AddDays(1).ToString("yyyyMMdd") });

            // Clase names the processing class that handles the request. Here it differs from the
            // method name, so searches should use this string.
            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "NovedadCotizanteArchivoPrc",
            };

            // PETICION is a human-readable label that lists only five filter values. It omits the
            // extra day-after date that the parameter list carries.
            var peticion = new Peticion_MH()
            {
                PETICION = $"NovedadCotizante({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.CodNovedad},{novedadCotizanteFiltro.CodEmpleado},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            // The call is awaited, so any exception from the insert reaches the caller of this
            // method.
            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Same shape as NovedadCotizante but with five parameters, with no day-after date, and
        /// routed to NovedadArchivoPrc.
        /// </summary>
        public async Task NovedadesCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = novedadCotizanteFiltro.CodNovedad.GetValueOrDefault().ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "N", Valor = novedadCotizanteFiltro.CodEmpleado.GetValueOrDefault().ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 4, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "NovedadArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"NovedadesCotizante({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.CodNovedad},{novedadCotizanteFiltro.CodEmpleado},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Identical to NovedadCotizante, including the sixth day-after-FechaFin date, except that
        /// Clase is AfiliadoArchivoPrc and the label starts with AfiliadosCotizante.
        /// </summary>
        public async Task AfiliadosCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = novedadCotizanteFiltro.CodNovedad.GetValueOrDefault().ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "N", Valor = novedadCotizanteFiltro.CodEmpleado.GetValueOrDefault().ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 4, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });
            // The end date plus one day is computed the same way as in NovedadCotizante.
            parametros.Add(new PeticionFMParametro() { Posicion = 5, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.AddDays(1).ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "AfiliadoArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"AfiliadosCotizante({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.CodNovedad},{novedadCotizanteFiltro.CodEmpleado},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Queues a PagoPrestacionArchivoPrc request keyed only by the schedule code text, and
        /// returns the decimal produced by InsertarAFM to the caller.
        /// </summary>
        public async Task<decimal> PagoArchivo(PagoArchivoViewModel modelo)
        {
            var parametros = new List<PeticionFMParametro>();

            // "C" parameters carry text as given. CodCronogramaTexto is passed without conversion,
            // so a null here is serialised as a JSON null rather than an empty string.
            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });
            

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoPrestacionArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoArchivo({modelo.CodCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            // Unlike the reporting methods above, the insert result is returned rather than
            // dropped.
            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Same single-parameter request as PagoArchivo, routed to EmbargoArchivoPrc, but the
        /// result of InsertarAFM is discarded.
        /// </summary>
        public async Task EmbargoArchivo(EmbargoArchivoViewModel modelo)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });


            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "EmbargoArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"EmbargoArchivo({modelo.CodCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Writes a Letter-size PDF listing each item with a running number, employee code, name,
        /// benefit type and value, followed by a total row. The writer must be new, because a fresh
        /// PdfDocument is opened on it here.
        /// </summary>
        public PdfDocument obtnerPdf(PdfWriter pw, IEnumerable<PrestacionEconomica_MFM> lista)
        {
            PdfDocument pdfDocument = new PdfDocument(pw);
            Document document = new Document(pdfDocument, PageSize.LETTER);
            // iText takes margins in the order top, right, bottom, left. The 75-point top and
            // 70-point bottom leave room for the page events, and 35 points are kept on each side.
            document.SetMargins(75, 35, 70, 35);
            PdfFont fontname = PdfFontFactory.CreateFont("Helvetica");

            // START_PAGE and END_PAGE fire for every page the layout creates, so each page gets
            // the header and footer handlers, including overflow pages of a long table.
            pdfDocument.AddEventHandler(PdfDocumentEvent.START_PAGE, new HeaderEventHandler());
            pdfDocument.AddEventHandler(PdfDocumentEvent.END_PAGE, new FooterEventHandler());
            Table tabla = new Table(1).UseAllAvailableWidth();
            
            Style titulo = new Style().SetBackgroundColor(ColorConstants.LIGHT_GRAY).SetTextAlignment(TextAlignment.CENTER).SetFontSize(12).SetFont(fontname);
            Style datostitulo = new Style().SetTextAlignment(TextAlignment.CENTER).SetFontSize(10).SetFont(fontname);

            // The five columns here must match the five cells added per row below. A row with
            // fewer cells would leave a partly filled row.
            Table tablDatos = new Table(5).UseAllAvailableWidth();
            Cell cell = new Cell().Add(new Paragraph("#"));
            // Header cells of an iText table are repeated at the top of each page when the table
            // breaks across pages, so the titles show on every page.
            tablDatos.AddHeaderCell(cell.AddStyle(titulo));
            cell = new Cell().Add(new Paragraph("Cod. Empleado"));
            tablDatos.AddHeaderCell(cell.AddStyle(titulo));
            cell = new Cell().Add(new Paragraph("Nombres"));
            tablDatos.AddHeaderCell(cell.AddStyle(titulo));
            cell = new Cell().Add(new Paragraph("Tipo Prestación"));
            tablDatos.AddHeaderCell(cell.AddStyle(titulo));
            cell = new Cell().Add(new Paragraph("Valor"));
            tablDatos.AddHeaderCell(cell.AddStyle(titulo));
            int i = 0;
            decimal totalImporte = 0;
            // An empty list still produces the header row and a total row reading "$0".
            foreach (var item in lista) 
            {
                // The counter is incremented before use, so rows are numbered from 1.
                i++;
                cell = new Cell().Add(new Paragraph($"{i}"));
                tablDatos.AddCell(cell.AddStyle(datostitulo));
                cell = new Cell().Add(new Paragraph($"{item.CODEMPLEADO}"));
                tablDatos.AddCell(cell.AddStyle(datostitulo));
                cell = new Cell().Add(new Paragraph($"{item.EMPLEADO}"));
                tablDatos.AddCell(cell.AddStyle(datostitulo));
                cell = new Cell().Add(new Paragraph($"{item.TIPOPRESTACION}"));
                tablDatos.AddCell(cell.AddStyle(datostitulo));
                cell = new Cell().Add(new Paragraph($"{item.VALOR}"));
                tablDatos.AddCell(cell.AddStyle(datostitulo));

                // The total is the plain sum of VALOR. For example, items of 100.50 and 200 give
                // 300.50, which prints as "$300.50" with the current culture's decimal separator.
                totalImporte += item.VALOR;
            }
            // The label cell spans the first three columns and the amount cell spans the last two,
            // so the two together fill exactly one five-column row.
            cell = new Cell(1, 3).Add(new Paragraph($"Valor Total:"));
            tablDatos.AddCell(cell.AddStyle(datostitulo).SetTextAlignment(TextAlignment.RIGHT));
            // The literal "$" is written directly before the number. The amount is not formatted
            // as currency, so its digits and decimals come from the decimal's own ToString.
            cell = new Cell(1, 2).Add(new Paragraph($"${totalImporte}"));
            tablDatos.AddCell(cell.AddStyle(datostitulo));
            document.Add(tablDatos);
            // Closing the Document flushes the layout and also closes the underlying PdfDocument
            // and writer. The returned object is therefore already closed and can't be written to
            // further.
            document.Close();
            // The caller gets the same PdfDocument instance that was created from the writer
            // above.
            return pdfDocument;
        }

        

        /// <summary>
        /// Single-parameter request like PagoArchivo, routed to PagoAuxiliosArchivoPrc, which
        /// returns the InsertarAFM result.
        /// </summary>
        public async Task<decimal> PagoAuxiliosArchivo(PagoArchivoViewModel modelo)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoAuxiliosArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoAuxiliosArchivo({modelo.CodCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Queues a PagoPensionadoArchivoPrc request with the schedule code and a starting sequence
        /// number, and returns the InsertarAFM result.
        /// </summary>
        public async Task<decimal> PagoPensionadosArchivo(PagoPensionadosArchivo_M modelo)
        {
            // With no ConsecutivoDesde the numbering starts at "1". Otherwise the "#0" pattern
            // prints the value with at least one digit, so 25 becomes "25" and 0 becomes "0".
            var consecutivoDesde = modelo.ConsecutivoDesde != null ? modelo.ConsecutivoDesde.Value.ToString("#0") : "1";
            var parametros = new List<PeticionFMParametro>
            {
                 new PeticionFMParametro { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto },
                 new PeticionFMParametro { Posicion = 1, Tipo = "N", Valor = consecutivoDesde },
            };

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoPensionadoArchivoPrc",
            };

            // The label uses the singular PagoPensionadoArchivo, not the method name, and includes
            // the resolved starting number rather than the raw nullable one.
            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoPensionadoArchivo({modelo.CodCronogramaTexto},{consecutivoDesde})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Single-parameter schedule request routed to PagoOTArchivoPrc, which returns the
        /// InsertarAFM result.
        /// </summary>
        public async Task<decimal> PagoOTArchivo(PagoArchivoViewModel modelo)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoOTArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoOTArchivo({modelo.CodCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Single-parameter schedule request routed to PagoBonoArchivoPrc, which returns the
        /// InsertarAFM result.
        /// </summary>
        public async Task<decimal> PagoBonoArchivo(PagoArchivoViewModel modelo)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoBonoArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoBonoArchivo({modelo.CodCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Single-parameter schedule request routed to PagoTrasladoArchivoPrc, which returns the
        /// InsertarAFM result.
        /// </summary>
        public async Task<decimal> PagoTrasladoArchivo(PagoArchivoViewModel modelo)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoTrasladoArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoTrasladoArchivo({modelo.CodCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Sends only the entity code and the date range. The novelty and employee filters on the
        /// view model are ignored for this request.
        /// </summary>
        public async Task ArchivoFormatoUnicoAfiliacionPrc (NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            // Unlike NovedadCotizante, positions here are 0 for the entity and 1–2 for the dates,
            // so the receiving class must expect three parameters.
            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ArchivoFormatoUnicoAfiliacionPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ArchivoFormatoUnicoAfiliacionPrc({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Same three-parameter layout as ArchivoFormatoUnicoAfiliacionPrc, routed to
        /// ArchivoFormatoUnicoNovedadesPrc.
        /// </summary>
        public async Task ArchivoFormatoUnicoNovedadesPrc(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ArchivoFormatoUnicoNovedadesPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ArchivoFormatoUnicoNovedadesPrc({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }
        /// <summary>
        /// Same three-parameter layout, with entity and date range, routed to
        /// ArchivoDocenteActivoPrc.
        /// </summary>
        public async Task ArchivoDocenteActivoPrc(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ArchivoDocenteActivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ArchivoDocenteActivoPrc({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Same three-parameter layout, routed to ArchivoActualizaconDatosPrc, whose name is used
        /// as it stands in both Clase and the label.
        /// </summary>
        public async Task ArchivoActualizaconDatosPrc(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ArchivoActualizaconDatosPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ArchivoActualizaconDatosPrc({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Sends four parameters: entity, employee, then the two dates. There is no novelty code,
        /// so positions differ from NovedadCotizante.
        /// </summary>
        public async Task IXDEDORNovedadesArchivoV1(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            // A null employee code becomes the type's default through GetValueOrDefault, while the
            // label shows it as an empty value.
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = novedadCotizanteFiltro.CodEmpleado.GetValueOrDefault().ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });


            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "IXDEDORNovedadesArchivoV1",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"IXDEDORNovedadesArchivoV1({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.CodEmpleado},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Keeps the five-slot layout of NovedadesCotizante, but fills both middle numeric slots
        /// with a fixed "0" instead of filter values.
        /// </summary>
        public async Task IXDEDORAfiliacionesArchivoV1(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            // Both placeholders are the text "0", so the request never narrows by novelty or
            // employee, whatever the view model holds.
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = 0.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "N", Valor = 0.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 4, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });


            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "IXDEDORAfiliacionesArchivoV1",
            };

            // The label lists only the entity and the dates, leaving out the two fixed zero
            // parameters.
            var peticion = new Peticion_MH()
            {
                PETICION = $"IXDEDORAfiliacionesArchivoV1({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }
        /// <summary>
        /// Queues a ReporteValDocumentos request for an entity, a Cumple text value and a date
        /// range.
        /// </summary>
        public async Task ValidacionDocumentos(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            // Cumple is passed unchanged as a "C" parameter, so whatever text the caller set,
            // including null, is what the receiving class gets.
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "C", Valor = novedadCotizanteFiltro.Cumple });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });


            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ReporteValDocumentos",
            };

            // This label has a space after the Cumple value, unlike the other labels in the class.
            var peticion = new Peticion_MH()
            {
                PETICION = $"ReporteValDocumentos({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.Cumple}, {novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Queues a ReporteMenPago request for an entity, an optional employee, a payment state and
        /// a date range.
        /// </summary>
        public async Task MensualidadPago(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            var codEmpl = "";
            // A missing employee is turned into "0" here, so both the parameter and the label
            // carry "0" instead of an empty value.
            if(novedadCotizanteFiltro.CodEmpleado == null)
            {
                
                codEmpl = 0.ToString();
            }
            else
            {
                codEmpl= novedadCotizanteFiltro.CodEmpleado.ToString();

            }
            var codEstado = novedadCotizanteFiltro.CODESTADOPAGO.ToString();
            if (codEstado == null)
            {
                codEstado = 0.ToString();
            }            

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = codEmpl });
            // The payment state parameter is built from CODESTADOPAGO directly and typed "C", even
            // though it is a code.
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "C", Valor = novedadCotizanteFiltro.CODESTADOPAGO.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 4, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });


            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ReporteMenPago",
            };

            // The label is built from codEmpl and codEstado and includes spaces around the state
            // value.
            var peticion = new Peticion_MH()
            {
                PETICION = $"ReporteMenPago({novedadCotizanteFiltro.CodEntidad},{codEmpl}, {codEstado} ,{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }
        /// <summary>
        /// Queues a ReportePadreCotizantes request filtered by entity, novelty type, retirement
        /// reason and date range.
        /// </summary>
        public async Task ReportePadreCotizante(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            // Both codes are converted with ToString without a null fallback, unlike the
            // GetValueOrDefault calls in NovedadCotizante.
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "N", Valor = novedadCotizanteFiltro.CODTIPONOVEDAD.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "N", Valor = novedadCotizanteFiltro.CODMOTIVORETIROPC.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 3, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 4, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ReportePadreCotizantes",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ReportePadreCotizantes({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.CODTIPONOVEDAD},{novedadCotizanteFiltro.CODMOTIVORETIROPC},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Three-parameter request, with entity and date range, routed to ReporteCantAfi.
        /// </summary>
        public async Task ReporteCantAfiliado(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ReporteCantAfi",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ReporteCantAfi({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Same inputs as ReporteCantAfiliado, routed to ReporteCantAfiRes instead.
        /// </summary>
        public async Task ReporteCantAfiliadoRes(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {

            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ReporteCantAfiRes",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ReporteCantAfiRes({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Three-parameter request, with entity and date range, routed to ReporteDescuentoNom.
        /// </summary>
        public async Task ReporteDescNom(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            var parametros = new List<PeticionFMParametro>();

            parametros.Add(new PeticionFMParametro() { Posicion = 0, Tipo = "N", Valor = novedadCotizanteFiltro.CodEntidad.ToString() });
            parametros.Add(new PeticionFMParametro() { Posicion = 1, Tipo = "F", Valor = novedadCotizanteFiltro.FechaIni.ToString("yyyyMMdd") });
            parametros.Add(new PeticionFMParametro() { Posicion = 2, Tipo = "F", Valor = novedadCotizanteFiltro.FechaFin.ToString("yyyyMMdd") });

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "ReporteDescuentoNom",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"ReporteDescuentoNom({novedadCotizanteFiltro.CodEntidad},{novedadCotizanteFiltro.FechaIni.ToShortDateString()},{novedadCotizanteFiltro.FechaFin.ToShortDateString()})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            await _peticionPrc.InsertarAFM(peticion);

        }

        /// <summary>
        /// Same two-parameter pattern as PagoPensionadosArchivo, with the schedule code and a
        /// starting sequence number that defaults to "1", routed to PagoIntCesantiasArchivoPrc.
        /// </summary>
        public async Task<decimal> PagoIntCesantiasArchivo(PagoIntCesantiasArchivo_M modelo)
        {
            // The default and the "#0" formatting work exactly as in PagoPensionadosArchivo, so a
            // null start is sent as "1".
            var consecutivoDesde = modelo.ConsecutivoDesde != null ? modelo.ConsecutivoDesde.Value.ToString("#0") : "1";
            var parametros = new List<PeticionFMParametro>
            {
                 new PeticionFMParametro { Posicion = 0, Tipo = "C", Valor = modelo.CodCronogramaTexto },
                 new PeticionFMParametro { Posicion = 1, Tipo = "N", Valor = consecutivoDesde },
            };

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "PagoIntCesantiasArchivoPrc",
            };

            var peticion = new Peticion_MH()
            {
                PETICION = $"PagoIntCesantiasArchivo({modelo.CodCronogramaTexto},{consecutivoDesde})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// Registered by obtnerPdf on START_PAGE, so its HandleEvent runs once for each page as the
        /// page is begun.
        /// </summary>
        public class HeaderEventHandler : IEventHandler
        {
            /// <summary>
            /// The cast assumes the handler is only registered for document events, as obtnerPdf
            /// does.
            /// </summary>
            public void HandleEvent(Event @event)
            {
                PdfDocumentEvent docEvent = (PdfDocumentEvent)@event;
                PdfDocument pdfDoc = docEvent.GetDocument();
                PdfPage page = docEvent.GetPage();

                // NewContentStreamBefore puts this canvas's stream ahead of the page's existing
                // content, so anything drawn on it sits beneath the body text.
                PdfCanvas pdfCanvas = new PdfCanvas(
                    page.NewContentStreamBefore(),
                    page.GetResources(),
                    pdfDoc);

                // The band starts 35 points from the left, is the page width minus 70 points wide
                // and is 60 points tall, starting 75 points below the top. On a 612×792 Letter
                // page that gives x 35, y 717 and width 542, matching the side margins set in
                // obtnerPdf.
                Rectangle rectangle = new Rectangle(35, page.GetPageSize().GetTop() - 75, page.GetPageSize().GetWidth() - 70, 60);

            }

            /// <summary>
            /// Builds a one-column header table whose title cell holds two bold Times lines.
            /// </summary>
            public Table traerTabla(PdfDocumentEvent docEvent)
            {
                float[] columnWidths = { 100 };
                // A single 100% column combined with UseAllAvailableWidth makes the table span the
                // full width of its layout area.
                Table table = new Table(UnitValue.CreatePercentArray(columnWidths)).UseAllAvailableWidth();
                Style encabezado = new Style().SetBorder(iText.Layout.Borders.Border.NO_BORDER).SetHorizontalAlignment(HorizontalAlignment.CENTER).SetTextAlignment(TextAlignment.CENTER);
                Style otrostitulos = new Style().SetTextAlignment(TextAlignment.CENTER).SetFontSize(14);
                Cell cell = new Cell();
                // An empty, borderless, centred cell goes first, so the title text sits in the
                // second row.
                table.AddCell(cell.AddStyle(encabezado).SetTextAlignment(TextAlignment.CENTER));
                PdfFont letra = PdfFontFactory.CreateFont("Times-Bold");
                // Each title is its own Paragraph, and the trailing "\n" adds a line break inside
                // it, so the two lines are stacked in one cell.
                cell = new Cell().Add(new Paragraph("REPORTE NÓMINA PRESTACIONES\n").SetFont(letra))
                .Add(new Paragraph("Caja de Previsión Docente\n").SetFont(letra));
                table.AddCell(cell.AddStyle(encabezado));
                return table;
            }
        }
    }
}
