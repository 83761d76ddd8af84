/*
 * Manages report signatures and turns report templates into PDFs. Signature data goes to the
 * database through ReporteBD, and signature images go to the NAS repository. CargarHtmlContent
 * loads a report's HTML template from the NAS and fills it in three passes: signature data from
 * CargarReporteBase, the caller's parameters, and the first row of the report's configured query
 * from CargarResultadoReporteConsulta. ObtenerPDFStream renders that HTML to PDF bytes with iText.
 * AgregarImagen then stamps an image onto every page of those bytes.
 */
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;
namespace FendaNo.Proceso.AH;

public class ReportePrc : BasePrc
{
    /// <summary>
    /// Database access for filters, signatures, report-signature links and report queries. It is
    /// built from the same Motor as the base class.
    /// </summary>
    private readonly BD.AH.ReporteBD _reporteBD;
    /// <summary>
    /// NAS file store for signature images. It is shared by CargarFirma, EditarFirma and
    /// CargarDocumento.
    /// </summary>
    private readonly RepositorioNAS _repositorioNAS;
    public ReportePrc(BD.Motor motor) : base(motor)
    {
        _reporteBD = new BD.AH.ReporteBD(Motor);
        _repositorioNAS = new RepositorioNAS(Motor);
    }

    /// <summary>
    /// Fills both lists of the filter model in turn. Each list comes from its own database call.
    /// </summary>
    public async Task CargarFiltro(Modelo.AH.ReporteFiltro_M modeloFiltro)
    {
        modeloFiltro.FiltroLista = await _reporteBD.CargarFiltro();
        modeloFiltro.FirmaLista = await _reporteBD.CargarFirmaLista();
    }
    
    /// <summary>
    /// Maps the stored signature record to the view model. When both the image path and the file
    /// name are present, it also embeds the image as Base64 with a content type derived from the
    /// file name. If either is blank, Archivo and TipoArchivo stay unset.
    /// </summary>
    public async Task<Modelo.AH.Firma_M> CargarFirma(decimal codFirma)
    {
        var modelo = await _reporteBD.CargarFirma(codFirma);
        var modeloView = new Modelo.AH.Firma_M
        {
            CodFirma = modelo.CODFIRMA,
            Firma = modelo.FIRMA,
            ImagenRuta = modelo.IMAGENRUTA,
            ImagenNombre = modelo.IMAGENNOMBRE,
            Linea1 = modelo.LINEA1,
            Linea2 = modelo.LINEA2,
            Linea3 = modelo.LINEA3,
            Linea4 = modelo.LINEA4,
            Linea5 = modelo.LINEA5
        };
        if (!string.IsNullOrWhiteSpace(modelo.IMAGENRUTA) && !string.IsNullOrWhiteSpace(modelo.IMAGENNOMBRE))
        {
            var stream = _repositorioNAS.DescargarDocumento(modelo.IMAGENRUTA, modelo.IMAGENNOMBRE);
            byte[] bytes = [];
            using (var memoryStream = new MemoryStream())
            {
                // The whole NAS stream is buffered in memory because Convert.ToBase64String needs
                // the complete byte array.
                stream.CopyTo(memoryStream);
                bytes = memoryStream.ToArray();
            }
            modeloView.Archivo = Convert.ToBase64String(bytes);
            modeloView.TipoArchivo = Comun.MimeTypes.GetContentType(modelo.IMAGENNOMBRE);
        }
        return modeloView;
    }
    
    public async Task CargarReporteFirma(Modelo.AH.ReporteFirma_M modelo)
    {
        // If the report has no signature link, CodFirma becomes null. EditarReporteFirma treats a
        // null CodFirma as a request to remove the link.
        var reporteFirma = await _reporteBD.SeleccionarReporteFirma(modelo.CodReporte);
        modelo.CodFirma = reporteFirma?.CODFIRMA;
    }
    
    /// <summary>
    /// A CodFirma of 0 means a new signature. Any other value updates the existing record. The
    /// optional stream and original file name carry a new image to upload.
    /// </summary>
    public async Task EditarFirma(Modelo.AH.Firma_M modeloEditar, Stream? stream = null, string? nombreOriginal = null)
    {
        var modelo = new Modelo.AH.Firma_MFM
        {
            CODFIRMA = modeloEditar.CodFirma,
            FIRMA = modeloEditar.Firma,
            IMAGENNOMBRE = modeloEditar.ImagenNombre,
            IMAGENRUTA = modeloEditar.ImagenRuta,
            LINEA1 = modeloEditar.Linea1,
            LINEA2 = modeloEditar.Linea2,
            LINEA3 = modeloEditar.Linea3,
            LINEA4 = modeloEditar.Linea4,
            LINEA5 = modeloEditar.Linea5
        };
        
        if (modelo.CODFIRMA == 0)
        {
            // The consecutive number must be fetched before uploading, because CargarDocumento
            // builds the file name from CODFIRMA. Without it, every new image would be named
            // FIR-0.
            modelo.CODFIRMA = await _reporteBD.ConsecutivoFirma();
            CargarDocumento(modelo, stream, nombreOriginal);
            await _reporteBD.InsertarFirma(modelo);
        }
        else
        {
            // When CambiarImagen is 1, the old file is deleted and the image fields are cleared.
            // If no new stream follows, the record is saved without an image. If CambiarImagen is
            // not 1 but a stream is given, CargarDocumento still uploads the stream and replaces
            // the fields.
            if (modeloEditar.CambiarImagen == 1)
            {
                _repositorioNAS.EliminarDocumento(modelo.IMAGENRUTA, modelo.IMAGENNOMBRE);
                modelo.IMAGENNOMBRE = null;
                modelo.IMAGENRUTA = null;
            }
            CargarDocumento(modelo, stream, nombreOriginal);
            await _reporteBD.ActualizarFirma(modelo);
        }
    }
    
    /// <summary>
    /// Does nothing when stream is null, so the existing image fields are kept. Otherwise it
    /// uploads under Reporte/Firma and records the new name and path on the model.
    /// </summary>
    private void CargarDocumento(Modelo.AH.Firma_MFM modelo, Stream? stream, string? nombreOriginal)
    {
        if (stream != null)
        {
            // The extension is the text after the last dot. With code 12, "logo.final.png" becomes
            // FIR-12.png. A name without a dot, such as "logo", gives FIR-12.logo.
            var extension = nombreOriginal.Split(".").Last();
            var nombreArchivo = $"FIR-{modelo.CODFIRMA}.{extension}";
            var ruta = Path.Combine("Reporte", "Firma");
            _repositorioNAS.CargarDocumento(ruta, stream, nombreArchivo);
            modelo.IMAGENNOMBRE = nombreArchivo;
            modelo.IMAGENRUTA = ruta;
        }
    }
    
    /// <summary>
    /// With a signature code, the link between report and signature is written through
    /// EditarReporteFirma. Without one, the link is deleted.
    /// </summary>
    public async Task EditarReporteFirma(Modelo.AH.ReporteFirma_M modeloEditar)
    {
        if (modeloEditar.CodFirma.HasValue)
        {
            var modelo = new Modelo.AH.ReporteFirma_MFM
            {
                CODREPORTE = modeloEditar.CodReporte,
                CODFIRMA = modeloEditar.CodFirma.Value
            };
            await _reporteBD.EditarReporteFirma(modelo);
        }
        else
        {
            await _reporteBD.EliminarReporteFirma(modeloEditar.CodReporte);
        }
    }

    public async Task<Modelo.AH.Firma_MFM?> SeleccionarFirmaXReporte(decimal codReporte)
    {
        return await _reporteBD.SeleccionarFirmaXReporte(codReporte);
    }
    
    public async Task<List<Modelo.AH.ReporteImagen_MFM>?> SeleccionarReporteImagenLista(decimal codReporte)
    {
        return await _reporteBD.SeleccionarReporteImagenLista(codReporte);
    }
    
    /// <summary>
    /// The order of substitution matters. Signature fields are applied first, then caller
    /// parameters, then the query's first row, and each pass works on the text left by the previous
    /// one. When the report has no query, or the query returns no rows, the last pass receives
    /// null.
    /// </summary>
    public async Task<string> CargarHtmlContent(decimal codReporte, string cadenaConexion, IDictionary<string, object>? parametros)
    {
        var reporteBase = await CargarReporteBase(codReporte);
        var resultadoReporteConsulta = await CargarResultadoReporteConsulta(codReporte, cadenaConexion, parametros);
        
        var repositorioNAS = new RepositorioNAS(Motor);
        // Templates are looked up by report code. Report 7 reads Reporte/Plantilla/PLA-7.html.
        var nombreArchivo = $"PLA-{codReporte}.html";
        var ruta = Path.Combine("Reporte", "Plantilla");
        var stream = repositorioNAS.DescargarDocumento(ruta, nombreArchivo);
        string htmlContent = "";
        using (var reader = new StreamReader(stream))
        {
            htmlContent = reader.ReadToEnd();
        }
        htmlContent = Comun.Util.ReemplazarObjetoEnTexto(htmlContent, reporteBase);
        htmlContent = Comun.Util.ReemplazarDiccionarioEnTexto(htmlContent, parametros);
        htmlContent = Comun.Util.ReemplazarDiccionarioEnTexto(htmlContent, resultadoReporteConsulta?.FirstOrDefault());
        return htmlContent;
    }
    
    /// <summary>
    /// Returns null when no signature is linked to the report. Missing signature lines become empty
    /// strings, so no null values reach the text substitution.
    /// </summary>
    public async Task<Modelo.AH.ReporteBase_M> CargarReporteBase(decimal codReporte)
    {
        Modelo.AH.ReporteBase_M? reporteBase = null;
        var repositorioNAS = new RepositorioNAS(Motor);
        var firma = await SeleccionarFirmaXReporte(codReporte);
        if (firma != null)
        {
            reporteBase = new Modelo.AH.ReporteBase_M
            {
                FIRMALINEA1 = firma.LINEA1 ?? "",
                FIRMALINEA2 = firma.LINEA2 ?? "",
                FIRMALINEA3 = firma.LINEA3 ?? "",
                FIRMALINEA4 = firma.LINEA4 ?? "",
                FIRMALINEA5 = firma.LINEA5 ?? ""
            };
            // The image is embedded only when both its path and its name are set, matching the
            // check in CargarFirma.
            if (!string.IsNullOrWhiteSpace(firma.IMAGENRUTA) && !string.IsNullOrWhiteSpace(firma.IMAGENNOMBRE))
            {
                var stream = repositorioNAS.DescargarDocumento(firma.IMAGENRUTA, firma.IMAGENNOMBRE);
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    var bytes = memoryStream.ToArray();
                    reporteBase.FIRMAIMAGENBASE64 = Convert.ToBase64String(bytes);
                    reporteBase.FIRMAIMAGENTIPO = Comun.MimeTypes.GetContentType(firma.IMAGENNOMBRE);
                }
            }
        }
        return reporteBase;
    }
    
    /// <summary>
    /// Runs the report's stored query against the connection string passed in by the caller. The
    /// result has one dictionary per row. It returns null when the report has no query record.
    /// </summary>
    public async Task<List<IDictionary<string, object>>?> CargarResultadoReporteConsulta(decimal codReporte, string cadenaConexion, IDictionary<string, object>? parametros)
    {
        using (var dapperBD = new BD.FM.DapperBD(Motor, cadenaConexion))
        {
            var reporteConsulta = await _reporteBD.SeleccionarReporteConsulta(codReporte);
            if (reporteConsulta == null) return null;
            // The SELECT, FROM, WHERE and ORDER BY fields are joined with spaces. Trim removes the
            // padding left by empty trailing clauses.
            var consulta = $"{reporteConsulta.CAMPOSELECT} {reporteConsulta.CAMPOFROM} {reporteConsulta.CAMPOWHERE} {reporteConsulta.CAMPOORDERBY}".Trim();
            // Each @(KEY) of the query, quoted or not, becomes a bind variable with the key's value.
            var parametrosConsulta = new Dapper.DynamicParameters();
            // Null parameters are treated as an empty set, so the query runs with no bind
            // variables.
            foreach (var parametro in parametros ?? new Dictionary<string, object>())
            {
                // Keys that do not appear in the query are skipped. Only used values are bound,
                // and the generated names stay consecutive.
                if (!consulta.Contains("@(" + parametro.Key + ")")) continue;
                // Names are numbered from the count of parameters already added: P0, P1, P2 and so
                // on.
                var nombre = "P" + parametrosConsulta.ParameterNames.Count();
                // The quoted form is replaced first so its quotes vanish with it. For example, ID
                // = '@(COD)' with COD 5 becomes ID = :P0 with P0 bound to 5. Replacing the
                // unquoted form first would leave ID = ':P0'.
                consulta = consulta.Replace("'@(" + parametro.Key + ")'", ":" + nombre).Replace("@(" + parametro.Key + ")", ":" + nombre);
                // A null value is bound as a single space.
                parametrosConsulta.Add(nombre, parametro.Value ?? " ");
            }
            var resultado = await dapperBD.SeleccionarListaDinamica(consulta, parametrosConsulta);
            return resultado;
        };
    }
    
    /// <summary>
    /// Renders the HTML to PDF in memory and returns the finished bytes.
    /// </summary>
    public byte[] ObtenerPDFStream(string htmlContent, byte[]? header = null, byte[]? footer = null)
    {
        using (var stream = new MemoryStream())
        {
            iText.Html2pdf.HtmlConverter.ConvertToPdf(htmlContent, stream);
            return stream.ToArray();
        }
    }
    
    /// <summary>
    /// Stamps one configured image onto every page of an existing PDF. It uses the image's
    /// position, size and opacity, and returns the new PDF bytes.
    /// </summary>
    public byte[] AgregarImagen(byte[] bytesIn, Modelo.AH.ReporteImagen_M reporteImagen)
    {
        using (var streamIn = new MemoryStream(bytesIn))
        {
            using (var streamOut = new MemoryStream())
            {// Abrir el documento original con PdfReader
                // Opening a reader and a writer together makes iText rewrite the input document
                // into streamOut.
                var pdfDoc = new iText.Kernel.Pdf.PdfDocument(new iText.Kernel.Pdf.PdfReader(streamIn), new iText.Kernel.Pdf.PdfWriter(streamOut));
                var document = new iText.Layout.Document(pdfDoc);

                // iText numbers pages from 1, so the loop runs up to and including the page count.
                for (int i = 1; i <= pdfDoc.GetNumberOfPages(); i++)
                {
                    var image = iText.IO.Image.ImageDataFactory.Create(reporteImagen.ARCHIVO);
                    var canvas = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc, i);
                    
                    // Guardar el estado gráfico actual y agregar la opacidad
                    canvas.SaveState();
                    // The opacity is set inside SaveState and RestoreState, so it affects only
                    // this image and not later drawing on the page.
                    var gs = new iText.Kernel.Pdf.Extgstate.PdfExtGState().SetFillOpacity(reporteImagen.OPACITY);
                    canvas.SetExtGState(gs);

                    var pageSize = pdfDoc.GetPage(i).GetPageSize();
                    iText.Kernel.Geom.Rectangle pageRect;
                    // With INVERTIRCOORDENADA, Y is measured downward from the top edge instead of
                    // upward from the bottom. With a page top of 842, HEIGHT 100 and Y 50, the
                    // rectangle's bottom lies at 692.
                    if (reporteImagen.INVERTIRCOORDENADA){
                        pageRect = new iText.Kernel.Geom.Rectangle(
                            reporteImagen.X,
                            pageSize.GetTop() - reporteImagen.HEIGHT - reporteImagen.Y,
                            reporteImagen.WIDTH,
                            reporteImagen.HEIGHT
                        );
                    }
                    else
                    {
                        pageRect = new iText.Kernel.Geom.Rectangle(
                            reporteImagen.X,
                            reporteImagen.Y,
                            reporteImagen.WIDTH,
                            reporteImagen.HEIGHT
                        );
                    }
                    // The image is scaled into the rectangle rather than drawn at its own size.
                    canvas.AddImageFittedIntoRectangle(image, pageRect, false);
                    canvas.RestoreState();
                }
                // Closing finalizes and flushes the PDF. The bytes must be read after this call,
                // or they would be incomplete.
                document.Close();
                return streamOut.ToArray();
            }
        }
    }
    
    /// <summary>
    /// Stamps an image with a fixed layout on every page: x 50, width 300, height 100, at 0.7
    /// opacity.
    /// </summary>
    private byte[] AgregarImagen(Stream streamIn, byte[] imagen)
    {
        using (var streamOut = new MemoryStream())
        {// Abrir el documento original con PdfReader
            var pdfDoc = new iText.Kernel.Pdf.PdfDocument(new iText.Kernel.Pdf.PdfReader(streamIn), new iText.Kernel.Pdf.PdfWriter(streamOut));
            var document = new iText.Layout.Document(pdfDoc);

            for (int i = 1; i <= pdfDoc.GetNumberOfPages(); i++)
            {
                var image = iText.IO.Image.ImageDataFactory.Create(imagen);
                var canvas = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc, i);
                
                // Guardar el estado gráfico actual y agregar la opacidad
                canvas.SaveState();
                var gs = new iText.Kernel.Pdf.Extgstate.PdfExtGState().SetFillOpacity(0.7f);
                canvas.SetExtGState(gs);

                var pageSize = pdfDoc.GetPage(i).GetPageSize();
                // The bottom edge sits below the page top by the image's own height plus 10. A
                // page top of 842 and an image height of 80 give y = 752.
                var pageRect = new iText.Kernel.Geom.Rectangle(
                    50,
                    pageSize.GetTop() - image.GetHeight() - 10,
                    300,
                    100
                );
                canvas.AddImageFittedIntoRectangle(image, pageRect, false);
                canvas.RestoreState();
            }
            document.Close();
            return streamOut.ToArray();
        }
    }
    
    /// <summary>
    /// Draws an optional header image and an optional footer image on every page, each at 0.7
    /// opacity. Each image keeps its own size and is placed at x 50.
    /// </summary>
    private byte[] AgregarHeaderYFooter(Stream streamIn, byte[]? header, byte[]? footer)
    {
        using (var streamOut = new MemoryStream())
        {// Abrir el documento original con PdfReader
            var pdfDoc = new iText.Kernel.Pdf.PdfDocument(new iText.Kernel.Pdf.PdfReader(streamIn), new iText.Kernel.Pdf.PdfWriter(streamOut));
            var document = new iText.Layout.Document(pdfDoc);

            for (int i = 1; i <= pdfDoc.GetNumberOfPages(); i++)
            {
                // Añadir Header
                if (header != null)
                {
                    var headerImage = iText.IO.Image.ImageDataFactory.Create(header);
                    var headerCanvas = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc, i);
                    
                    // Guardar el estado gráfico actual y agregar la opacidad
                    headerCanvas.SaveState();
                    var headerGs = new iText.Kernel.Pdf.Extgstate.PdfExtGState().SetFillOpacity(0.7f);
                    headerCanvas.SetExtGState(headerGs);

                    var pageSize = pdfDoc.GetPage(i).GetPageSize();
                    // The header rectangle starts at the page's top edge and uses the image's own
                    // width and height.
                    var headerRect = new iText.Kernel.Geom.Rectangle(
                        50,
                        pageSize.GetTop(),
                        headerImage.GetWidth(),
                        headerImage.GetHeight()
                    );
                    headerCanvas.AddImageFittedIntoRectangle(headerImage, headerRect, false);
                    headerCanvas.RestoreState();
                }

                // Añadir Footer
                if (footer != null)
                {
                    var footerImage = iText.IO.Image.ImageDataFactory.Create(footer);
                    var footerCanvas = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc, i);
                    
                    // Guardar el estado gráfico actual y agregar la opacidad
                    footerCanvas.SaveState();
                    var footerGs = new iText.Kernel.Pdf.Extgstate.PdfExtGState().SetFillOpacity(0.7f);
                    footerCanvas.SetExtGState(footerGs);

                    // The footer rectangle starts at the page's bottom edge, y 0.
                    var footerRect = new iText.Kernel.Geom.Rectangle(
                        50,
                        0,
                        footerImage.GetWidth(),
                        footerImage.GetHeight()
                    );
                    footerCanvas.AddImageFittedIntoRectangle(footerImage, footerRect, false);
                    footerCanvas.RestoreState();
                }
            }
            // The PDF must be finalized before the output buffer is read, as in the public
            // AgregarImagen.
            document.Close();
            return streamOut.ToArray();
        }
    }
    
}
