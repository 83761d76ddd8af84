/*
 * Loads a bank payment-result file, matches its rows to the pending payments of a payment schedule
 * (cronograma), and then records each row's outcome and moves rejected rows through review,
 * approval and reassignment to another schedule. Every public operation that checks a role does so
 * first, then finds the schedule type (CODTIPOCRONOGRAMA) and sends the work to one of the
 * per-type data classes: Cesantias, Auxilios, PensionJuridica, InteresesCesantias or
 * OtrosTraminte. Pension schedules are split again by the Embargos payment category. The usual
 * order is CargarDatos to preview the matches, ConfirmarArchivoPago to save them, then queries,
 * beneficiary edits, notifications and returns, and finally AprobarParaPago, AsignarPago or
 * RemoverPago. All collaborators are built from the same Motor instance passed to the constructor.
 */
using System.Globalization;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.BD.Pensionado;
using CronogramaBD = FendaNo.BD.FM.CronogramaBD;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.EstadoPrestacionAuxilioEnum;
using ProcesoPasoAuxilioEnum = FendaNo.Modelo.PE.ProcesoPasoAuxilioEnum;
using FendaNo.BD.PE;
using FendaNo.Modelo.Email;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.Pensionado;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.Email;
using static FendaNo.BD.MotorExtension;
using Microsoft.EntityFrameworkCore.Query.Internal;
using FendaNo.Comun.Enums;

namespace FendaNo.Proceso.FM;

/// <summary>
/// Holds no per-call state; every field is a collaborator built once in the constructor and reused
/// by all operations.
/// </summary>
public class ReprocesoPrc : BasePrc
{
    private readonly ReprocesoBD _reprocesoBD;
    private readonly ReprocesoAuxiliosBD _reprocesoAuxiliosBD;
    private readonly ReprocesoCesantiasBD _reprocesoCesantiasBD;
    private readonly ReprocesoPensionadosBD _reprocesoPensionadosBD;
    private readonly ReprocesoOtrosTramitesBD _reprocesoOtrosTramitesBD;
    private readonly PrestacionEconomicaBD _prestacionEconomicaBD;
    private readonly CronogramaBD _cronogramaBD;
    private readonly UsuarioBD _usuarioBD;
    private readonly PrestacionEconomicaEntidadPrc _prestacionEconomicaEntidadPrc;
    /// <summary>
    /// Used only by AprobarParaPago, which reads the schedule's payment category from the view
    /// model it returns.
    /// </summary>
    private readonly CronogramaPrc _cronogramaPrc;
    /// <summary>
    /// The pension-module schedule process, separate from the FM one above; AsignarPago uses it
    /// only to hand pension rows to their new schedule.
    /// </summary>
    private readonly Pensionado.CronogramaPrc _cronogramaPrcPensiones;
    private readonly PagoPrc _pagoPrc;
    /// <summary>
    /// Data access for interest on cesantias; it is reached either by a schedule-type switch or
    /// directly through the intCesantias flag on CargaBeneficiario and AprobarParaPago.
    /// </summary>
    private readonly ReprocesoIntCesantiasDB _reprocesoIntCesantiasBD;
    private readonly PagoIntCesantiasPrc _pagoIntCesantiasPrc;
    private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;


    /// <summary>
    /// Every data and process class receives the same motor, so each one runs under the same Motor
    /// instance as this class.
    /// </summary>
    public ReprocesoPrc(BD.Motor motor) : base(motor)
    {
        _reprocesoBD = new ReprocesoBD(motor);
        _reprocesoAuxiliosBD = new ReprocesoAuxiliosBD(motor);
        _reprocesoCesantiasBD = new ReprocesoCesantiasBD(motor);
        _cronogramaPrcPensiones = new Pensionado.CronogramaPrc(motor);
        _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
        _cronogramaBD = new CronogramaBD(motor);
        _reprocesoPensionadosBD = new ReprocesoPensionadosBD(motor);
        _reprocesoIntCesantiasBD = new ReprocesoIntCesantiasDB(motor);
        _reprocesoOtrosTramitesBD = new ReprocesoOtrosTramitesBD(motor);
        _usuarioBD = new UsuarioBD(motor);
        _cronogramaPrc = new CronogramaPrc(motor);
        _pagoPrc = new PagoPrc(motor);
        _pagoIntCesantiasPrc = new PagoIntCesantiasPrc(motor);
        _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
    }

    /// <summary>
    /// Builds a preview of a payment-result file without writing anything. It parses the upload,
    /// loads the schedule's pending payments for its type, requires every file row to match some
    /// pending payment by document number, pairs each row with one payment, and returns only the
    /// rows that got a pairing.
    /// </summary>
    public async Task<List<ReprocesoItem>> CargarDatos(ReprocesoCronogramaFiltroViewModel filtro)
    {
        // Only the CoordinadorReproceso role may load files. The role task is waited on through
        // Result, so the permission error is raised before the file is opened.
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        List<ReprocesoItem> datosArchivo = new List<ReprocesoItem>();

        // When no file or an empty file arrives, datosArchivo stays empty. The schedule lookup and
        // pending-payment query still run, and the empty-data exception further down is then
        // thrown.
        var archivo = filtro.Archivo;
        if (archivo != null && archivo.Length > 0)
        {
            // Determinar la extensión del archivo
            var extension = Path.GetExtension(archivo.FileName);

            // The extension test ignores case, so ".TXT" and ".Xlsx" are accepted. A file name
            // without an extension yields an empty string and falls into the invalid-extension
            // branch.
            if (extension is not null && extension.Equals(".txt", StringComparison.OrdinalIgnoreCase))
            {
                // Text files are read as pipe-delimited rows, and their document types are
                // homologated with bank type 2.
                datosArchivo = ProcesarArchivoTxt(archivo);
            }
            else if (extension is not null && extension.Equals(".csv", StringComparison.OrdinalIgnoreCase))
            {
                datosArchivo = ProcesarArchivoCsv(archivo);
            }

            else if (extension is not null && extension.Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                // Excel workbooks are read by fixed cell positions, and their document types are
                // homologated with bank type 1.
                datosArchivo = ProcesarArchivoExcelBBVA(archivo);
            }

            else
            {
                throw new ApplicationException("la extesión del archivo no es valida");
            }
        }

        List<ReprocesoPagoItem> datosPagoPrestacion = new List<ReprocesoPagoItem>();
        List<ReprocesoPagoItem> datosProcesados = new List<ReprocesoPagoItem>();
        Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);

        // Runs against the loaded schedule before any pending-payment query, so it can stop the
        // load before the type-specific data is read.
        _reprocesoBD.ValidarPrestacionHabilitada(cronograma);

        // The pending-payment query depends on the schedule type. A type not listed here leaves
        // datosPagoPrestacion as an empty list, so any non-empty file then fails the match check
        // below.
        switch (cronograma.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
                datosPagoPrestacion = await _reprocesoCesantiasBD.ListarReprocesoPagoAsync(filtro);
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
                datosPagoPrestacion = await _reprocesoAuxiliosBD.ListarReprocesoPagoAsync(filtro);
                break;
            case (decimal)EnumTipoCronograma.PensionJuridica:
                // Pension schedules in the Embargos category list garnishment payments instead of
                // regular pension payments.
                datosPagoPrestacion = cronograma.CODCATEGORIAPAGO == (decimal)EnumCategoriaPago.Embargos ?
                    await _reprocesoPensionadosBD.ListarReprocesoPagoEmbargosAsync(filtro) :
                    await _reprocesoPensionadosBD.ListarReprocesoPagoAsync(filtro);
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                datosPagoPrestacion = await _reprocesoIntCesantiasBD.ListarReprocesoPagoAsync(filtro);
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                datosPagoPrestacion = await _reprocesoOtrosTramitesBD.ListarReprocesoPagoAsync(filtro);
                break;
        }
        // An empty parse result stops the load here, before any matching is attempted.
        if (datosArchivo.Count == 0) 
            throw new ApplicationException("No se encontraron datos de pago para reproceso de las prestaciones cargadas en el archivo");
        
        // Each file row must find at least one pending payment with the same document number, or
        // the whole file is rejected. For example, file rows for documents A and B against pending
        // payments for A only give a null for B, and the exception is thrown.
        if (datosPagoPrestacion != null && datosArchivo.Select(item => 
                datosPagoPrestacion.FirstOrDefault(x => 
                    x.NumeroDocumento == item.NumDocumentoBeneficiario)).Any(pagoPrestacion => pagoPrestacion == null))
        {
            throw new ApplicationException(
                "La información del archivo de pago no coincide con el cronograma de pago");

        }

        // Rows are handled in file order. That order decides which of several pending payments for
        // the same document each row receives, because claimed payments are tracked in
        // datosProcesados.
        foreach (ReprocesoItem item in datosArchivo)
        {
            // Rows with no concept, such as every Excel row, take the per-type concept from
            // configuration.
            if (string.IsNullOrWhiteSpace(item.Concepto))
            {
                item.Concepto = ObtenerConceptoXConfiguracion(cronograma.CODTIPOCRONOGRAMA);
            }
            
            ReprocesoPagoItem pagoPrestacion = null;
            if (datosPagoPrestacion != null)
            {
                // Contar las ocurrencias de registros con el mismo número de documento
                int count = datosPagoPrestacion.Count(x => x.NumeroDocumento == item.NumDocumentoBeneficiario);

                // With several pending payments for one document, the account number must match
                // too. A payment already claimed by an earlier row, recognised by its
                // CodAuxilioBeneficiario, is skipped unless that code is 0. For example, two
                // pending rows for document 123 with codes 10 and 11 on account X: the first file
                // row takes 10, and the second takes 11. A file row with another account gets no
                // match and is dropped from the result.
                if (count > 1)
                {
                    // Si hay más de una ocurrencia, tomar el primero que no se repita en datosProcesados
                    pagoPrestacion = datosPagoPrestacion.FirstOrDefault(x =>
                        x.NumeroDocumento == item.NumDocumentoBeneficiario &&
                        (datosProcesados.All(d => d.CodAuxilioBeneficiario != x.CodAuxilioBeneficiario) ||
                         x.CodAuxilioBeneficiario == 0) && x.NumeroCuenta == item.NumCuenta);
                }
                else
                {
                    // Si solo hay un registro, tomarlo directamente
                    pagoPrestacion = datosPagoPrestacion.FirstOrDefault(x =>
                        x.NumeroDocumento == item.NumDocumentoBeneficiario &&
                        (datosProcesados.All(d => d.CodAuxilioBeneficiario != x.CodAuxilioBeneficiario) ||
                         x.CodAuxilioBeneficiario == 0));
                }
            }

            // Rows that found a payment get the document-type description and the schedule text.
            // The payment is added to datosProcesados so that later rows cannot claim it again,
            // except for payments whose code is 0.
            if (pagoPrestacion != null)
            {
                try
                {
                    var tipoDocumento = _reprocesoBD.ObtenerTipoDocumento(Convert.ToDecimal(item.CodTipoDocumento));
                    item.TipoDocumento = tipoDocumento.TIPODOCUMENTO;
                    item.CronogramaTexo = filtro.CodCronogramaTexto;
                }
                catch (Exception e)
                {
                }

                item.Prestacion = pagoPrestacion;
                datosProcesados.Add(pagoPrestacion);
                pagoPrestacion = null;
            }
        }

        // Rows that passed the document check but got no payment, for example because of an
        // account mismatch, are left out here rather than reported.
        return datosArchivo.Where(x => x.Prestacion is not null).ToList();
    }

    /// <summary>
    /// Picks the default concept text for a schedule type from a configuration key, passing the
    /// text beside each key to LeerConfiguracion2. Auxilios has no key and falls to the enum name.
    /// A number outside the enum yields its numeric string, because enum ToString does that for
    /// undefined values.
    /// </summary>
    private string ObtenerConceptoXConfiguracion(decimal codTipoCronograma)
    {
        var concepto = codTipoCronograma switch
        {
            (decimal)EnumTipoCronograma.Cesantias => Motor.LeerConfiguracion2("TCRPCSPRE", "Prestaciones"),
            (decimal)EnumTipoCronograma.InteresesCesantias => Motor.LeerConfiguracion2("TCRPCSINT", "Intereses Cesantias"),
            (decimal)EnumTipoCronograma.PensionJuridica => Motor.LeerConfiguracion2("TCRPCSNOM", "Nomina de Pensionados"),
            (decimal)EnumTipoCronograma.OtrosTraminte => Motor.LeerConfiguracion2("TCRPCSOTR", "Otros Tramites"),
            _ => ((EnumTipoCronograma)codTipoCronograma).ToString()
        };

        return concepto;
    }

    /// <summary>
    /// Reads an .xlsx upload read-only with the Open XML SDK and turns every data row of every
    /// sheet into a ReprocesoItem. Values are taken by position among the cell elements present in
    /// each row, not by column letter.
    /// </summary>
    private List<ReprocesoItem> ProcesarArchivoExcelBBVA(IFormFile archivo)
    {
        // Crear lista para almacenar los datos procesados
        List<ReprocesoItem> records = new List<ReprocesoItem>();

        using (Stream stream = archivo.OpenReadStream())
        {
            // Abrir el archivo Excel
            using (var document = SpreadsheetDocument.Open(stream, false))
            {
                var workbookPart = document.WorkbookPart;
                // All sheets are read, so a workbook with several sheets adds rows from each of
                // them to the same list.
                IEnumerable<Sheet> sheets = workbookPart.Workbook.Sheets.Elements<Sheet>();
                foreach (Sheet sheet in sheets)
                {
                    WorksheetPart worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                    SheetData sheetData = worksheetPart.Worksheet.Elements<SheetData>().First();
                    // The first four rows of each sheet are skipped, and reading starts at the
                    // fifth row.
                    IEnumerable<Row> rows = sheetData.Elements<Row>().Skip(4);
                    // The shared string table is needed because text cells store only an index
                    // into it. GetCellValue resolves that index.
                    SharedStringTable sharedStringTable = workbookPart.SharedStringTablePart.SharedStringTable;

                    foreach (Row row in rows)
                    {
                        var record = new ReprocesoItem();
                        Cell[] cells = row.Elements<Cell>().ToArray();
                        // Rows with fewer than 16 cell elements are ignored. This filters out
                        // short rows and also rows whose blank cells are left out of the XML.
                        if (cells.Length < 16)
                        {
                            continue;
                        }

                        // The cells[1] value ends up as the beneficiary's document number, and the
                        // cells[0] value is homologated as the document type.
                        var codigoTipoDocumento = GetCellValue(cells[1], sharedStringTable);
                        var numeroDocumento = GetCellValue(cells[0], sharedStringTable);
                        // When the cells[0] value is "1" or "2", the last character of the
                        // cells[1] value is dropped. For example, "123456789" becomes "12345678".
                        if (numeroDocumento == "1" || numeroDocumento == "2")
                        {
                            codigoTipoDocumento = codigoTipoDocumento.Remove(codigoTipoDocumento.Length - 1);
                        }



                        // The account comes from cells[4] when cells[5] is "0", otherwise from
                        // cells[6], and the cells[5] value is kept as the account type. Estado is
                        // "A" only when cells[13], trimmed, equals AUTORIZADO in any case;
                        // anything else is "E". The raw status text is kept as the rejection
                        // cause. The payment date must be exactly yyyyMMdd, or ParseExact throws
                        // and the whole load fails. Concepto is left empty so that CargarDatos
                        // fills it from configuration.
                        records.Add(new ReprocesoItem
                        {
                            CodTipoDocumento = HomologarTipoDocumento(numeroDocumento, 1),
                            NombreBeneficiario = GetCellValue(cells[12], sharedStringTable),
                            ApellidoBeneficiario = "",
                            NumDocumentoBeneficiario = codigoTipoDocumento,
                            NumCuenta = GetCellValue(cells[5], sharedStringTable) == "0"
                                ? GetCellValue(cells[4], sharedStringTable)
                                : GetCellValue(cells[6], sharedStringTable),
                            ValorGiro = GetCellValue(cells[7], sharedStringTable),
                            Estado = GetCellValue(cells[13], sharedStringTable).Trim().Equals("AUTORIZADO", StringComparison.OrdinalIgnoreCase) ? "A" : "E",
                            CausaRechazo = GetCellValue(cells[13], sharedStringTable),
                            Concepto = "",
                            TipoCuenta = GetCellValue(cells[5], sharedStringTable),
                            FechaPago = DateTime.ParseExact(GetCellValue(cells[9], sharedStringTable), "yyyyMMdd",
                                CultureInfo.InvariantCulture)
                        });
                    }
                }
            }
        }

        return records;
    }

    /// <summary>
    /// Turns a bank document-type code into the system's code for the given bank type. The input
    /// must parse as a decimal, or decimal.Parse throws. When no homologation exists, the trimmed
    /// input is returned unchanged; for example, "13 " with no match gives "13".
    /// </summary>
    private string HomologarTipoDocumento(string codTipoDocumento, decimal codTipoBanco)
    {
        var tipo = _reprocesoBD.ObtenerHomologoPorTipoDocumento(decimal.Parse(codTipoDocumento), codTipoBanco);
        return tipo is null ? codTipoDocumento.Trim() : tipo.CODTIPODOCUMENTOORIGINAL.ToString();
    }

    private List<ReprocesoItem> ProcesarArchivoCsv(IFormFile archivo)
    {
        using (var reader = new StreamReader(archivo.OpenReadStream()))
        {
            while (!reader.EndOfStream)
            {
                var line = reader.ReadLine();
                var values = line.Split(',');
            }
        }

        return null;
    }

    /// <summary>
    /// Reads a pipe-delimited text upload line by line. Only lines whose ninth field (index 8)
    /// parses as an int become items, which drops lines such as headers whose field there is not
    /// numeric. A line with fewer than nine fields throws and stops the load.
    /// </summary>
    private List<ReprocesoItem> ProcesarArchivoTxt(IFormFile archivo)
    {
        List<ReprocesoItem> reprocesoItems = new List<ReprocesoItem>();
        using (var reader = new StreamReader(archivo.OpenReadStream()))
        {
            while (!reader.EndOfStream)
            {
                var line = reader.ReadLine();
                var values = line.Split('|');

                int numero;
                // The mapping is by position: names in 6 and 7, account in 9, account type in 10,
                // date in 11, amount in 13, status in 14, concept in 15 and cause in 16. Status
                // "P" in any case becomes "A", and everything else becomes "E". The date must
                // match the "MMM dd yyyy hh:mm:ss:fff tt" pattern with invariant-culture month and
                // AM/PM names, or ParseExact throws.
                if (int.TryParse(values[8], out numero))
                {
                    reprocesoItems.Add(new ReprocesoItem()
                    {
                        CodTipoDocumento = HomologarTipoDocumento(values[5], 2),
                        NombreBeneficiario = values[6],
                        ApellidoBeneficiario = values[7],
                        NumDocumentoBeneficiario = values[8],
                        NumCuenta = values[9],
                        ValorGiro = values[13],
                        Estado = values[14].Equals("P", StringComparison.OrdinalIgnoreCase) ? "A" : "E",
                        Concepto = values[15],
                        CausaRechazo = values[16],
                        TipoCuenta = values[10],
                        FechaPago = DateTime.ParseExact(values[11], "MMM dd yyyy hh:mm:ss:fff tt",
                            CultureInfo.InvariantCulture)
                    });
                }
            }
        }

        return reprocesoItems;
    }

    /// <summary>
    /// Returns the text shown by a cell: null when the cell or its value is missing, the shared
    /// string when the cell is of SharedString type, and otherwise the stored text as written in
    /// the XML. For example, a SharedString cell holding "3" returns the fourth entry of the table,
    /// because ElementAt is zero-based.
    /// </summary>
    private string GetCellValue(Cell cell, SharedStringTable sharedStringTable)
    {
        if (cell == null || cell.CellValue == null)
        {
            return null;
        }

        string value = cell.CellValue.Text;

        // Si el tipo de celda es SharedString, buscamos el valor en el SharedStringTable
        if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
        {
            // Obtener el índice de la cadena en el SharedStringTable
            return sharedStringTable.ElementAt(int.Parse(value)).InnerText;
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// Saves a previewed list: it creates a reprocess header for the schedule, then updates each
    /// row's prestación or beneficiary state by type and inserts one detail row per item.
    /// FiltroLista must hold at least one item, since its first item gives the schedule code for
    /// the header.
    /// </summary>
    public void ConfirmarArchivoPago(ReprocesoCronogramaFiltroViewModel filtro)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
        // A schedule may take only one file. An existing header with at least one detail row
        // blocks a second load, while a header without details does not.
        var reproceso = _reprocesoBD.obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
        if (reproceso != null)
        {
            var reprocesosDet = _reprocesoBD.obtenerReprocesoDetLista(reproceso.CODREPROCESOCRONOGRAMA);
            if (reprocesosDet.Count() > 0)
                throw new ApplicationException("Ya se cargó previamente un archivo para este cronograma");
        }

        // The header's schedule type, read through result.Result, drives the per-type branches
        // below. The payment category is still read from the schedule loaded above.
        var result = _reprocesoBD.Insertar(filtro.FiltroLista[0].Prestacion.CodCronograma, filtro.Voucher);

        List<ReprocesoItem> ProcesadoLista = new List<ReprocesoItem>();
        foreach (ReprocesoItem item in filtro.FiltroLista)
        {
            decimal estadoPresAux;
            estadoPresAux = default;

            // The rejected and paid counts cover every row in the list with the same prestación,
            // not just the current row. This makes the prestación-level state the same for all
            // rows of that prestación.
            var reprocesosRechazados = filtro.FiltroLista
                .Where(x => x.Prestacion.CodPrestacion == item.Prestacion.CodPrestacion && x.Estado == "E")
                .ToList();

            var reprocesosPagados = filtro.FiltroLista
                .Where(x => x.Prestacion.CodPrestacion == item.Prestacion.CodPrestacion && x.Estado == "A")
                .ToList();

            decimal estadoPres;
            decimal estadoProceso;

            if (result.Result.CODTIPOCRONOGRAMA == (decimal)EnumTipoCronograma.Auxilios)
            {
                // The beneficiary-level state depends only on this row: Pagada, or PagoRechazado
                // when the row is "E".
                estadoPresAux = (decimal)EstadoPrestacionAuxilioEnum.Pagada.Id;
                if (item.Estado == "E")
                    estadoPresAux = (decimal)EstadoPrestacionAuxilioEnum.PagoRechazado.Id;

                estadoPres = (decimal)EstadoPrestacionAuxilioEnum.Pagada.Id;
                estadoProceso = (decimal)ProcesoPasoAuxilioEnum.GestionPago.Id;
                // For a prestación with rows "E" and "A", the state is PagadaConRechazo at the
                // GestionPago step. With only "E" rows it is PagoRechazado at the same step. With
                // no rejected rows it is Pagada, and the step becomes Finalizado.
                if (reprocesosRechazados.Count() > 0 && reprocesosPagados.Count() > 0)
                {
                    estadoPres = (decimal)EstadoPrestacionAuxilioEnum.PagadaConRechazo.Id;
                }

                else if (reprocesosRechazados.Count() > 0 && reprocesosPagados.Count() == 0)
                {
                    estadoPres = (decimal)EstadoPrestacionAuxilioEnum.PagoRechazado.Id;
                }
                else
                {
                    estadoPres = (decimal)EstadoPrestacionAuxilioEnum.Pagada.Id;
                    estadoProceso = (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id;
                }

                // successExist is true only for the first row of each prestación, because
                // ProcesadoLista receives every item at the end of its iteration.
                bool successExist = false;
                if (!ProcesadoLista.Any(x => x.Prestacion.CodPrestacion == item.Prestacion.CodPrestacion))
                    successExist = true;

                _reprocesoAuxiliosBD.ActualizarEstadoPrestacionAuxilios(item.Prestacion,
                    estadoPres, estadoProceso, successExist, item.FechaPago);
                
                _reprocesoAuxiliosBD.ActualizarEstadoPrestacionAuxilioBeneficiario(item.Prestacion, estadoPresAux,
                    "");
                _reprocesoBD.InsertarDetalle(item);
            }

            // Cesantias uses fixed numeric codes. If any row of the prestación is "E", all three
            // codes switch for every row of that prestación. For example, rows "A" and "E" of one
            // prestación both get 29, 4 and 9.
            if (result.Result.CODTIPOCRONOGRAMA == (decimal)EnumTipoCronograma.Cesantias)
            {
                estadoPres = 44;
                estadoPresAux = 2;
                estadoProceso = 19;
                if (reprocesosRechazados.Count() > 0)
                {
                    estadoPres = 29;
                    estadoPresAux = 4;
                    estadoProceso = 9;
                }

                bool successExist = false;
                if (!ProcesadoLista.Any(x => x.Prestacion.CodPrestacion == item.Prestacion.CodPrestacion))
                    successExist = true;

                // The prestación's data is updated from the row before its state is changed, and
                // the detail row is inserted last.
                _reprocesoCesantiasBD.ActualizarDatosPrestacion(item);
                _reprocesoCesantiasBD.ActualizarEstadoPrestacion(item.Prestacion, estadoPres, estadoPresAux,
                    estadoProceso, null, successExist);

                _reprocesoBD.InsertarDetalle(item);
            }

            // Pension rows are handled one at a time, with no grouping by prestación. Garnishment
            // schedules take the embargo path.
            if (result.Result.CODTIPOCRONOGRAMA == (decimal)EnumTipoCronograma.PensionJuridica)
            {
                if (cronograma.CODCATEGORIAPAGO == (decimal)EnumCategoriaPago.Embargos)
                    ProcesarEmbargoPensionado(item);
                else
                    ProcesarPrestacionPensionado(item);
            }

            if (result.Result.CODTIPOCRONOGRAMA == (decimal)EnumTipoCronograma.InteresesCesantias)
            {
                // The interest-on-cesantias state depends only on this row: 3 when paid, 6 when
                // its status is "E".
                estadoPres = 3;
                if (item.Estado == "E")
                {
                    estadoPres = 6;
                }

                _reprocesoIntCesantiasBD.ActualizarDatosPrestacion(item);
                _reprocesoIntCesantiasBD.ActualizarEstadoPrestacion(item.Prestacion, estadoPres);

                _reprocesoBD.InsertarDetalle(item);
            }

            if (result.Result.CODTIPOCRONOGRAMA == (decimal)EnumTipoCronograma.OtrosTraminte)
            {
                // The codes for other procedures also depend only on this row, with a second set
                // used when the row is "E".
                estadoPres = 20;
                estadoPresAux = 2;
                estadoProceso = 99;
                if (item.Estado == "E")
                {
                    estadoPres = 102;
                    estadoPresAux = 4;
                    estadoProceso = 3;
                }

                _reprocesoOtrosTramitesBD.ActualizarDatosPrestacion(item);
                _reprocesoOtrosTramitesBD.ActualizarEstadoPrestacion(item.Prestacion, estadoPres, estadoPresAux,
                    estadoProceso);
                _reprocesoBD.InsertarDetalle(item);
            }
            // Every item is recorded, whatever its type, but only the Auxilios and Cesantias
            // branches read ProcesadoLista.
            ProcesadoLista.Add(item);
        }
    }

    /// <summary>
    /// Stores a regular pension row. The schedule state is the enum name as text: Pagado, or
    /// EnReporceso for a rejected row. The payment data is updated first, then the state, and then
    /// the detail row is inserted.
    /// </summary>
    private void ProcesarPrestacionPensionado(ReprocesoItem item)
    {
        var estadoPago = EnumEstadoEnCronograma.Pagado.ToString();
        if (item.Estado == "E")
        {
            estadoPago = EnumEstadoEnCronograma.EnReporceso.ToString();
        }

        _reprocesoPensionadosBD.ActualizarDatosPrestacion(item);
        _reprocesoPensionadosBD.ActualizarEstadoPrestacion(item, estadoPago);
        _reprocesoBD.InsertarDetalle(item);
    }

    /// <summary>
    /// Stores a garnishment row: Rechazado for status "E", otherwise Pagado. Unlike the regular
    /// pension path, only the embargo state is updated before the detail is inserted.
    /// </summary>
    private void ProcesarEmbargoPensionado(ReprocesoItem item)
    {
        EnumEstadoEmbargo estadoPago = item.Estado == "E" ? EnumEstadoEmbargo.Rechazado : EnumEstadoEmbargo.Pagado;

        _reprocesoPensionadosBD.ActualizarEstadoEmbargo(item, estadoPago);
        _reprocesoBD.InsertarDetalle(item);
    }

    /// <summary>
    /// Lists the detail rows of a schedule that has a reprocess header. Both consultant and
    /// coordinator roles may call it. The type comes from the header, and the two optional filters
    /// reach only the pension queries: estadoFiltro for garnishments and estadoEnCronograma for
    /// regular payroll.
    /// </summary>
    public Task<List<ReprocesoItem>> ConsultarReproceso(ReprocesoCronogramaFiltroViewModel filtro,
        EnumEstadoEmbargo estadoFiltro = EnumEstadoEmbargo.Rechazado, string estadoEnCronograma = null)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario,
            new string[] { "ConsultorReproceso", "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
        // A missing schedule and a schedule without a header give separate messages, each naming
        // the text code that was asked for.
        if (cronograma == null)
        {
            throw new ApplicationException(
                "No se encontró el cronograma " + filtro.CodCronogramaTexto);
        }

        var reproceso = _reprocesoBD.obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
        if (reproceso == null)
        {
            throw new ApplicationException(
                "No se encontraron registros del cronogrmama " + filtro.CodCronogramaTexto);
        }

        Task<List<ReprocesoItem>> result;

        switch (reproceso.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
                result = _reprocesoCesantiasBD.ConsultarReproceso(filtro);
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
                result = _reprocesoAuxiliosBD.ConsultarReproceso(filtro);
                break;
            case (decimal)EnumTipoCronograma.PensionJuridica:
                result = cronograma.CODCATEGORIAPAGO == (decimal)EnumCategoriaPago.Embargos
                    ? _reprocesoPensionadosBD.ConsultarReprocesoEmbargos(filtro, estadoFiltro)
                    : _reprocesoPensionadosBD.ConsultarReproceso(filtro, estadoEnCronograma);
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                result = _reprocesoIntCesantiasBD.ConsultarReproceso(filtro);
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                result = _reprocesoOtrosTramitesBD.ConsultarReproceso(filtro);
                break;
            default:
                throw new ApplicationException(
                    "No se encontraron registros del cronogrmama " + filtro.CodCronogramaTexto);
        }


        // The query task is waited on here, and each item with a beneficiary gets readable
        // account-type names. The returned task holds the same list, so callers see the filled
        // names.
        foreach (var item in result.Result)
        {
            if (item.Beneficiario == null)
            {
                continue;
            }

            // The current account-type name comes from the beneficiary's code. One query runs per
            // item.
            var tipoCta =
                _reprocesoBD._PEContexto.CuentaTipo_MPP.FirstOrDefault(x =>
                    x.CODCUENTATIPO == item.Beneficiario.CodCuentaTipo);
            if (tipoCta != null)
            {
                item.Beneficiario.CuentaTipo = tipoCta.CUENTATIPO;
            }

            // The previous account-type name comes from the detail row's TIPOCUENTA, turned into a
            // string to compare with CODCUENTATIPO.
            var tipoCtaTx =
                _reprocesoBD._PEContexto.CuentaTipo_MPP.FirstOrDefault(x =>
                    x.CODCUENTATIPO == item.ReprocesoCronogramaDet.TIPOCUENTA.ToString());
            if (tipoCtaTx != null)
            {
                item.Beneficiario.CuentaTipoAnt = tipoCtaTx.CUENTATIPO;
            }
        }

        return result;
    }

    /// <summary>
    /// Loads the editable beneficiary of one detail row. With intCesantias set, the interest data
    /// class is called directly and no header lookup happens. Otherwise the header found through
    /// the detail decides the type, the schedule's category splits pension garnishments, and an
    /// unlisted type returns null.
    /// </summary>
    public AuxilioBeneficiario_M CargaBeneficiario(decimal codReprocesoDet, bool intCesantias)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario,
            new string[] { "ConsultorReproceso", "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        if (intCesantias)
        {
            return _reprocesoIntCesantiasBD.CargaBeneficiario(codReprocesoDet, intCesantias);
        }

        ReprocesoCronograma_MFM reprocesoFM = _reprocesoBD.obtenerReprocesoCodReprocesoDet(codReprocesoDet);
        Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(reprocesoFM.CODCRONOGRAMA);
        var result =
            reprocesoFM.CODTIPOCRONOGRAMA switch
            {
                (decimal)EnumTipoCronograma.Cesantias => _reprocesoCesantiasBD.CargaBeneficiario(codReprocesoDet),
                (decimal)EnumTipoCronograma.Auxilios => _reprocesoAuxiliosBD.CargaBeneficiario(codReprocesoDet),
                (decimal)EnumTipoCronograma.PensionJuridica => cronograma.CODCATEGORIAPAGO == (decimal)EnumCategoriaPago.Embargos 
                    ? _reprocesoPensionadosBD.CargaBeneficiarioEmbargo(codReprocesoDet) 
                    : _reprocesoPensionadosBD.CargaBeneficiario(codReprocesoDet),
                (decimal)EnumTipoCronograma.InteresesCesantias => _reprocesoIntCesantiasBD.CargaBeneficiario(
                    codReprocesoDet,
                    false),
                (decimal)EnumTipoCronograma.OtrosTraminte => _reprocesoOtrosTramitesBD.CargaBeneficiario(
                    codReprocesoDet),
                _ => null
            };

        return result;
    }

    /// <summary>
    /// Normalises the beneficiary's and the representative's names with Util.FormatoTexto before
    /// saving them through the per-type data class. Unlisted schedule types are ignored, and no
    /// exception is thrown for them.
    /// </summary>
    public void ActualizarBeneficiario(AuxilioBeneficiario_M modelo)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        modelo.Nombre1 = Util.FormatoTexto(modelo.Nombre1);
        // Blank optional names become empty strings instead of being formatted, so the
        // concatenation below never inserts null.
        modelo.Nombre2 = string.IsNullOrWhiteSpace(modelo.Nombre2) ? string.Empty : Util.FormatoTexto(modelo.Nombre2);
        modelo.Apellido1 = Util.FormatoTexto(modelo.Apellido1);
        modelo.Apellido2 = string.IsNullOrWhiteSpace(modelo.Apellido2) ? string.Empty : Util.FormatoTexto(modelo.Apellido2);

        // The full name is rebuilt only when the formatted first name and first surname are both
        // non-empty. With an empty second name the joined text has two spaces in a row before it
        // goes to FormatoTexto.
        if (!string.IsNullOrEmpty(modelo.Nombre1) && !string.IsNullOrEmpty(modelo.Apellido1))
        {
            modelo.NombreCompleto =
                Util.FormatoTexto($"{modelo.Nombre1} {modelo.Nombre2} {modelo.Apellido1} {modelo.Apellido2}");
        }

        // Representative fields are processed unless RpteNombre1 is exactly "NA"; the comparison
        // is case-sensitive.
        if (modelo.RpteNombre1 != "NA")
        {
            modelo.RpteNombre1 = Util.FormatoTexto(modelo.RpteNombre1);
            modelo.RpteNombre2 = string.IsNullOrWhiteSpace(modelo.RpteNombre2)
                ? string.Empty
                : Util.FormatoTexto(modelo.RpteNombre2);
            modelo.RpteApellido1 = Util.FormatoTexto(modelo.RpteApellido1);
            modelo.RpteApellido2 = string.IsNullOrWhiteSpace(modelo.RpteApellido2)
                ? string.Empty
                : Util.FormatoTexto(modelo.RpteApellido2);
            modelo.RpteNombreCompleto =
                Util.FormatoTexto(
                    $"{modelo.RpteNombre1} {modelo.RpteNombre2} {modelo.RpteApellido1} {modelo.RpteApellido2}");
        }

        // The type comes from the header linked to the detail code, and the schedule is loaded
        // only for the pension category split.
        ReprocesoCronograma_MFM reprocesoFM = _reprocesoBD.obtenerReprocesoCodReprocesoDet(modelo.CodReprocesoDet);
        Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(reprocesoFM.CODCRONOGRAMA);
        switch (reprocesoFM.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
                _reprocesoCesantiasBD.actualizarBeneficiario(modelo);
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
                _reprocesoAuxiliosBD.actualizarBeneficiario(modelo);
                break;
            case (decimal)EnumTipoCronograma.PensionJuridica:
                if (cronograma.CODCATEGORIAPAGO == (decimal)EnumCategoriaPago.Embargos)
                    _reprocesoPensionadosBD.actualizarBeneficiarioEmbargo(modelo);
                else
                    _reprocesoPensionadosBD.actualizarBeneficiario(modelo);
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                _reprocesoIntCesantiasBD.actualizarBeneficiario(modelo);
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                _reprocesoOtrosTramitesBD.actualizarBeneficiario(modelo);
                break;
        }
    }

    public string CargarDatosAlias(string codAliasNumero, string codEntrada)
    {
        // Passes straight through to the data layer.
        return _reprocesoBD.CargarDatosAlias(codAliasNumero, codEntrada);
    }

    /// <summary>
    /// Emails the beneficiary of one detail row about the reprocess and then stamps the send date.
    /// The item is loaded by the header type, so each type supplies its own email and text fields.
    /// </summary>
    public ReprocesoItem EnviarNotificacion(int codReprocesoDet)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        ReprocesoItem item = null;

        var reprocesoFM = _reprocesoBD.obtenerReprocesoCodReprocesoDet((decimal)codReprocesoDet);
        string nombrePrestacion = "";

        switch (reprocesoFM.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
                item = _reprocesoCesantiasBD.obtenerReprocesoItem(codReprocesoDet);
                nombrePrestacion = item.GenericoPrestacion + " " + item.PrestacionPrincipal;
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
                item = _reprocesoAuxiliosBD.obtenerReprocesoItem((decimal)codReprocesoDet);
                nombrePrestacion = "Auxilios";
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                item = _reprocesoOtrosTramitesBD.obtenerReprocesoItem(codReprocesoDet);
                nombrePrestacion = item.PrestacionPrincipal;
                break;
            case (decimal)EnumTipoCronograma.PensionJuridica:
                item = _reprocesoPensionadosBD.obtenerReprocesoItem(codReprocesoDet);
                nombrePrestacion = " Nomina de Pensionados";
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                item = _reprocesoIntCesantiasBD.obtenerReprocesoItem(codReprocesoDet);
                nombrePrestacion = " Intereses de cesantias";
                break;
        }

        // A missing email stops the call before any template is read or mail is sent.
        if (string.IsNullOrEmpty(item.Email))
        {
            throw new ApplicationException("No tiene registrado el Email");
        }

        // Interest on cesantias uses the REPINTNOT template, and every other type uses
        // REPPRESTNOT.
        var clasePlanoCorreoPlantilla =
            _procesoPrestacionPrc.SeleccionarCorreoPlantilla(reprocesoFM.CODTIPOCRONOGRAMA ==
                                                             (decimal)EnumTipoCronograma.InteresesCesantias
                ? "REPINTNOT"
                : "REPPRESTNOT");

        // Placeholders are replaced one after another. A null value removes its placeholder,
        // because string.Replace treats a null new value as empty.
        var cuerpo = clasePlanoCorreoPlantilla.PLANTILLACUERPO.Replace("{NOMBREBENEFICIARIO}",
                item.NombreBeneficiario)
            .Replace("{APELLIDOBENEFICIARIO}", item.ApellidoBeneficiario)
            .Replace("{CONCEPTO}", item.Concepto)
            .Replace("{CAUSARECHAZO}", item.CausaRechazo);

        var mailService = new MailService(Motor);
        var request = new MailRequest
        {
            ToEmail = item.Email,
            Subject = clasePlanoCorreoPlantilla.ASUNTO,
            Body = cuerpo
        };

        // The send date is written only after SendEmail returns, so an exception from sending
        // leaves the date unset.
        mailService.SendEmail(request);
        _reprocesoBD.ActualizarFechaEnvioNotificacion(codReprocesoDet);


        return item;
    }

    /// <summary>
    /// Sends a detail row back through the per-type data class. Only Cesantias, Auxilios and
    /// OtrosTraminte headers act; other types return without doing anything.
    /// </summary>
    public void DevolverSed(ReprocesoDevolucionSed reprocesoDevolucionSed)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        ReprocesoCronograma_MFM reprocesoFM =
            _reprocesoBD.obtenerReprocesoCodReprocesoDet(reprocesoDevolucionSed.CodReprocesoDet);

        switch (reprocesoFM.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
                _reprocesoCesantiasBD.DevolverSed(reprocesoDevolucionSed);
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
                _reprocesoAuxiliosBD.DevolverSed(reprocesoDevolucionSed);
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                _reprocesoOtrosTramitesBD.DevolverSed(reprocesoDevolucionSed);
                break;
        }
    }

    /// <summary>
    /// Returns a detail row to the applicant. Interest on cesantias uses its own
    /// DevolverAplicarCesantias call, and pension headers do nothing.
    /// </summary>
    public void DevolverSolicitante(ReprocesoDevolucionSed reprocesoDevolucionSed)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        var reproceso = _reprocesoBD.obtenerReprocesoCodReprocesoDet(reprocesoDevolucionSed.CodReprocesoDet);

        switch (reproceso.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
                _reprocesoCesantiasBD.DevolverSolicitante(reprocesoDevolucionSed);
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
                _reprocesoAuxiliosBD.DevolverSolicitante(reprocesoDevolucionSed);
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                _reprocesoOtrosTramitesBD.DevolverSolicitante(reprocesoDevolucionSed);
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                _reprocesoIntCesantiasBD.DevolverAplicarCesantias(reprocesoDevolucionSed);
                break;
        }
    }

    /// <summary>
    /// Lists the rejected rows that may be reapplied. It builds a filter that holds only the
    /// schedule text, asks ConsultarReproceso for EnReproceso garnishments or PendienteRevision
    /// payroll rows, and keeps only rows with status "E".
    /// </summary>
    public List<ReprocesoItem> ConsultarAplicarReproceso(EjecutarReprocesoFiltroViewModel filtro)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario,
            new string[] { "ConsultorReproceso", "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        ReprocesoCronogramaFiltroViewModel filtroRF = new ReprocesoCronogramaFiltroViewModel { CodCronogramaTexto = filtro.CodCronogramaTextoFiltro };
        string estadoEnCronograma = EnumEstadoEnCronograma.PendienteRevision.ToString();

        var listaRF = ConsultarReproceso(filtroRF, EnumEstadoEmbargo.EnReproceso, estadoEnCronograma)
            .Result.Where(x => x.Estado == "E")
            .ToList();

        return listaRF;
    }

    /// <summary>
    /// Marks one detail row as approved for payment. With intCesantias set, the interest class is
    /// called with true and no header lookup happens. Otherwise the header type decides the call,
    /// and the schedule view model is loaded for every type but read only to split pension
    /// garnishments.
    /// </summary>
    public void AprobarParaPago(decimal codReprocesoDet, bool intCesantias = false)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        if (intCesantias)
        {
            _reprocesoIntCesantiasBD.AprobarParaPago(codReprocesoDet, true);
        }
        else
        {
            ReprocesoCronograma_MFM reprocesoFM = _reprocesoBD.obtenerReprocesoCodReprocesoDet(codReprocesoDet);
            CronogramaViewModel cronograma = _cronogramaPrc.ObtenerCronograma(reprocesoFM.CODCRONOGRAMA);
            switch (reprocesoFM.CODTIPOCRONOGRAMA)
            {
                case (decimal)EnumTipoCronograma.Cesantias:
                    _reprocesoCesantiasBD.AprobarParaPago(codReprocesoDet);
                    break;
                case (decimal)EnumTipoCronograma.Auxilios:
                    _reprocesoAuxiliosBD.AprobarParaPago(codReprocesoDet);
                    break;
                case (decimal)EnumTipoCronograma.PensionJuridica:
                    if (cronograma.CodCategoriaPago == (decimal)EnumCategoriaPago.Embargos)
                        _reprocesoPensionadosBD.AprobarParaPagoEmbargo(codReprocesoDet);
                    else
                        _reprocesoPensionadosBD.AprobarParaPago(codReprocesoDet);
                    
                    break;
                case (decimal)EnumTipoCronograma.InteresesCesantias:
                    _reprocesoIntCesantiasBD.AprobarParaPago(codReprocesoDet, false);
                    break;
                case (decimal)EnumTipoCronograma.OtrosTraminte:
                    _reprocesoOtrosTramitesBD.AprobarParaPago(codReprocesoDet);
                    break;
            }
        }
    }

    /// <summary>
    /// Moves reprocessed detail rows into the target schedule. Each string in prestacionLista is a
    /// detail code. The header of the first code sets the type for the whole batch, so all codes
    /// are expected to share it. Each row gets a type-specific update and a key string, its detail
    /// is re-linked to the target schedule, and finally the payment module receives every key in
    /// one call. The list must not be empty, or First throws.
    /// </summary>
    public async Task AsignarPago(string codCronogramaTexto, IEnumerable<string> prestacionLista)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        if (string.IsNullOrEmpty(codCronogramaTexto))
            throw new ApplicationException("El cronograma no puede estar vacio");

        var reprocesoDet =
            _reprocesoBD.obtenerReprocesoDet(Convert.ToDecimal(prestacionLista.First()));
        var reproceso = _reprocesoBD.obtenerReproceso(reprocesoDet.CODREPROCESOCRONOGRAMA);
        var cronograma = _cronogramaBD.Seleccionar(codCronogramaTexto);

        string separador = "*";
        // The separator comes from the target schedule's type, while the per-row branch below
        // follows the header's type. For example, a Cesantias target uses "-" in its keys.
        switch (cronograma.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Cesantias:
            case (decimal)EnumTipoCronograma.InteresesCesantias:
            case (decimal)EnumTipoCronograma.PensionJuridica:
                separador = "-";
                break;
            case (decimal)EnumTipoCronograma.Auxilios:
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                separador = "*";
                break;
        }

        List<string> validacionAsignado = new List<string>();
        string vigencia = null;

        foreach (var prestacion in prestacionLista)
        {
            var reprocesoDetItem =
                _reprocesoBD.obtenerReprocesoDet(Convert.ToDecimal(prestacion));

            switch (reproceso.CODTIPOCRONOGRAMA)
            {
                case (decimal)EnumTipoCronograma.Auxilios:
                    // For Auxilios, a beneficiary code of 0 is sent as -1. Prestación 15 with
                    // beneficiary 0 thus gives the key "15*-1".
                    _reprocesoAuxiliosBD.ActualizarAsignarPagoAuxilios(reprocesoDetItem.CODPRESTACION,
                        reprocesoDetItem.CODBENEFICIARIO == 0 ? -1 : reprocesoDetItem.CODBENEFICIARIO,
                        cronograma.CODCRONOGRAMA, "A");
                    
                    validacionAsignado.Add(reprocesoDetItem.CODPRESTACION + separador +
                                           (reprocesoDetItem.CODBENEFICIARIO == 0
                                               ? -1
                                               : reprocesoDetItem.CODBENEFICIARIO));
                    break;
                case (decimal)EnumTipoCronograma.Cesantias:
                    _reprocesoCesantiasBD.ActualizarAsignarPago(reprocesoDetItem.CODPRESTACION,
                        reprocesoDetItem.CODBENEFICIARIO, cronograma.CODCRONOGRAMA, "A");
                    // For Cesantias, the liquidation is found through the employee of the
                    // prestación. The key joins nine fields, the last being the end date as
                    // yyyyMMddHHmmss. When no liquidation is found, no key is added but the row is
                    // still re-linked.
                    var prestacionEconomica =
                        _reprocesoCesantiasBD._PEContexto.PrestacionEconomica_MPE.FirstOrDefault(x =>
                            x.CODPRESTACIONECONOMICA == reprocesoDetItem.CODPRESTACION);
                    var liquidacionBaseProceso = _cronogramaBD.CargarFiltroAsync(
                        new AplicarCronogramaFiltro() { CodEmpleado = prestacionEconomica.CODEMPLEADO });
                    var liquidacion =
                        liquidacionBaseProceso.Result.FirstOrDefault(x =>
                            x.CodPrestacionEconomica == reprocesoDetItem.CODPRESTACION);

                    if (liquidacion != null)
                    {
                        validacionAsignado.Add(liquidacion.CodPrestacionEconomica + separador +
                                               liquidacion.CodEntidad + separador +
                                               liquidacion.CodTipoDocumento + separador +
                                               liquidacion.NumeroDocumento + separador +
                                               liquidacion.Valor + separador +
                                               liquidacion.ValorPago + separador +
                                               liquidacion.CodEstadoPrestacion + separador +
                                               liquidacion.CodTipoPrestacion + separador +
                                               liquidacion.FechaFinLiquidacion.ToString("yyyyMMddHHmmss"));
                    }


                    break;
                case (decimal)EnumTipoCronograma.PensionJuridica:
                    var categoriaPago =  cronograma.CODCATEGORIAPAGO;
                    // Garnishment rows are assigned directly and add no key. The regular payroll
                    // key is vinculación-nómina-proceso followed by the literal SinAsignar.
                    if (categoriaPago == (decimal)EnumCategoriaPago.Embargos)
                    {
                        _reprocesoPensionadosBD.ActualizarAsignarCronogramaEmbargo(reprocesoDetItem.NUMERODOCUMENTO,
                            cronograma.CODCRONOGRAMA);
                    }
                    else
                    {
                        var liquidacionPensionado =
                            _reprocesoPensionadosBD.seleccionarLiquidacionBaseProceso(reprocesoDetItem);
                        if (liquidacionPensionado != null)
                        {
                            validacionAsignado.Add(liquidacionPensionado.NUMVINCULACION + separador +
                                                   liquidacionPensionado.CODNOMINA + separador +
                                                   liquidacionPensionado.CODPROCESO + separador +
                                                   "SinAsignar");
                        }
                    }
                    break;
                case (decimal)EnumTipoCronograma.InteresesCesantias:
                    var liquidacionInteres =
                        _reprocesoCesantiasBD._FMContexto.AsignadoIntCesantias_MFM.FirstOrDefault(x =>
                            x.CODASIGNADO == reprocesoDetItem.CODPRESTACION);
                    // The interest key joins the assignment, its state, the employee and the
                    // entity with the separator.
                    validacionAsignado.Add(liquidacionInteres.CODASIGNADO + separador +
                                           liquidacionInteres.CODESTADOASIGNADO + separador +
                                           liquidacionInteres.CODEMPLEADO + separador +
                                           liquidacionInteres.CODENTIDAD);
                    // The period year passed to the interest assignment is the year of the last
                    // processed row, so it is the year of the final row when rows differ.
                    vigencia = liquidacionInteres.FECHA.Year.ToString();
                    break;
                case (decimal)EnumTipoCronograma.OtrosTraminte:
                    // Other procedures use the bare prestación code as their key, with no
                    // separator.
                    validacionAsignado.Add(reprocesoDetItem.CODPRESTACION.ToString());
                    break;
            }

            // Actualizar relacion
            _reprocesoBD.actualizarNuevoCronogramaReprocesoDet(reprocesoDetItem.CODREPROCESOCRONOGRAMADET,
                cronograma.CODCRONOGRAMA);
        }

        // A single payment-module call per batch, chosen by the header type. Interest on cesantias
        // also passes "PER" and the year taken from the loop.
        switch (reproceso.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Auxilios:
                await _pagoPrc.AsignarPagoAuxilios(codCronogramaTexto, validacionAsignado);
                break;
            case (decimal)EnumTipoCronograma.Cesantias:
                await _pagoPrc.AsignarPagoPrestacion(codCronogramaTexto, validacionAsignado);
                break;
            case (decimal)EnumTipoCronograma.PensionJuridica:
                await _cronogramaPrcPensiones.AsignarCronogramaEmpleado(codCronogramaTexto, validacionAsignado);
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                await _pagoIntCesantiasPrc.AsignarIntCesantias(codCronogramaTexto, validacionAsignado, "PER", Convert.ToInt32(vigencia));
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                await _pagoPrc.AsignarPagoOTApi(codCronogramaTexto, validacionAsignado);
                break;
        }
    }

    /// <summary>
    /// Takes reprocessed rows back out of reassignment. Unlike AsignarPago, the schedule used is
    /// the header's original one. The text code is checked for emptiness and sent only to the
    /// other-procedures removal. Each row is re-linked to the original schedule and then approved
    /// again through AprobarParaPago, which checks the role again for each row.
    /// </summary>
    public async Task RemoverPago(string codCronogramaTexto, IEnumerable<string> prestacionLista)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new[] { "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        if (string.IsNullOrEmpty(codCronogramaTexto))
            throw new ApplicationException("El cronograma no puede estar vacio");

        var reprocesoDet =
            _reprocesoBD.obtenerReprocesoDet(Convert.ToDecimal(prestacionLista.First()));
        var reproceso = _reprocesoBD.obtenerReproceso(reprocesoDet.CODREPROCESOCRONOGRAMA);
        var cronograma = _cronogramaBD.Seleccionar(reproceso.CODCRONOGRAMA);

        List<string> validacionAsignado = new List<string>();

        foreach (var prestacion in prestacionLista)
        {
            var reprocesoDetItem =
                _reprocesoBD.obtenerReprocesoDet(Convert.ToDecimal(prestacion));

            // The separator is chosen again for each row from the original schedule's type.
            // Auxilios keys always use a literal "*".
            string separador = "*";
            switch (cronograma.CODTIPOCRONOGRAMA)
            {
                case (decimal)EnumTipoCronograma.Cesantias:
                case (decimal)EnumTipoCronograma.InteresesCesantias:
                case (decimal)EnumTipoCronograma.PensionJuridica:
                    separador = "-";
                    break;
                case (decimal)EnumTipoCronograma.Auxilios:
                    separador = "*";
                    break;
            }

            switch (reproceso.CODTIPOCRONOGRAMA)
            {
                case (decimal)EnumTipoCronograma.Auxilios:
                    // For Auxilios and Cesantias, the same assign update as in AsignarPago runs,
                    // but with the original schedule code.
                    _reprocesoAuxiliosBD.ActualizarAsignarPagoAuxilios(reprocesoDetItem.CODPRESTACION,
                        reprocesoDetItem.CODBENEFICIARIO == 0 ? -1 : reprocesoDetItem.CODBENEFICIARIO,
                        cronograma.CODCRONOGRAMA, "A");

                    validacionAsignado.Add(reprocesoDetItem.CODPRESTACION + "*" +
                                           (reprocesoDetItem.CODBENEFICIARIO == 0
                                               ? -1
                                               : reprocesoDetItem.CODBENEFICIARIO));
                    break;
                case (decimal)EnumTipoCronograma.Cesantias:
                    _reprocesoCesantiasBD.ActualizarAsignarPago(reprocesoDetItem.CODPRESTACION,
                        reprocesoDetItem.CODBENEFICIARIO, cronograma.CODCRONOGRAMA, "A");
                    var prestacionEconomica =
                        _reprocesoCesantiasBD._PEContexto.PrestacionEconomica_MPE.FirstOrDefault(x =>
                            x.CODPRESTACIONECONOMICA == reprocesoDetItem.CODPRESTACION);
                    var liquidacionBaseProceso = _cronogramaBD.CargarFiltroAsync(
                        new AplicarCronogramaFiltro() { CodEmpleado = prestacionEconomica.CODEMPLEADO });
                    var liquidacion =
                        liquidacionBaseProceso.Result.FirstOrDefault(x =>
                            x.CodPrestacionEconomica == reprocesoDetItem.CODPRESTACION);
                    if (liquidacion != null)
                    {
                        validacionAsignado.Add(liquidacion.CodPrestacionEconomica + separador +
                                               liquidacion.CodEntidad + separador +
                                               liquidacion.CodTipoDocumento + separador +
                                               liquidacion.NumeroDocumento + separador +
                                               liquidacion.Valor + separador +
                                               liquidacion.ValorPago + separador +
                                               liquidacion.CodEstadoPrestacion + separador +
                                               liquidacion.CodTipoPrestacion + separador +
                                               liquidacion.FechaFinLiquidacion.ToString("yyyyMMddHHmmss"));
                    }


                    break;
                case (decimal)EnumTipoCronograma.PensionJuridica:
                    var categoriaPago =  cronograma.CODCATEGORIAPAGO;

                    if (categoriaPago == (decimal)EnumCategoriaPago.Embargos)
                        _reprocesoPensionadosBD.RemoverAsignarCronogramaEmbargo(reprocesoDetItem.CODREPROCESOCRONOGRAMA,
                            reprocesoDetItem.NUMERODOCUMENTO);
                    else
                        _reprocesoPensionadosBD.RemoverAsignarPago(reprocesoDetItem);
                    break;
                case (decimal)EnumTipoCronograma.InteresesCesantias:
                    // The interest identifier is a four-digit VIGENCIA, a two-digit MES and the
                    // IDENTIFICADOR. For example, 123, 4 and "X" give "012304X". It is sent with
                    // the fixed state 4.
                    var identificador = cronograma.VIGENCIA.ToString("0000") + cronograma.MES.ToString("00") + cronograma.IDENTIFICADOR;
                    _reprocesoIntCesantiasBD.ActualizarAsignarPagoInteresesCesantias(reprocesoDetItem.CODPRESTACION,
                        identificador, 4);
                    var liquidacionInteres =
                        _reprocesoCesantiasBD._FMContexto.AsignadoIntCesantias_MFM.FirstOrDefault(x =>
                            x.CODASIGNADO == reprocesoDetItem.CODPRESTACION);
                    validacionAsignado.Add(liquidacionInteres.CODASIGNADO + separador +
                                           liquidacionInteres.CODESTADOASIGNADO + separador +
                                           liquidacionInteres.CODEMPLEADO + separador +
                                           liquidacionInteres.CODENTIDAD);
                    break;
                case (decimal)EnumTipoCronograma.OtrosTraminte:
                    validacionAsignado.Add(reprocesoDetItem.CODPRESTACION.ToString());
                    break;
            }

            // Actualizar relacion
            _reprocesoBD.actualizarNuevoCronogramaReprocesoDet(reprocesoDetItem.CODREPROCESOCRONOGRAMADET,
                reproceso.CODCRONOGRAMA);
            // The detail code is approved with the default flag, so interest rows go through the
            // header switch rather than the direct interest path.
            this.AprobarParaPago(Convert.ToDecimal(prestacion));
        }

        // Only Auxilios, interest and other-procedure headers end with a payment-module call. For
        // Cesantias and pension headers no payment-module call follows.
        switch (reproceso.CODTIPOCRONOGRAMA)
        {
            case (decimal)EnumTipoCronograma.Auxilios:
                await _pagoPrc.RemoverPagoAuxiliosReproceso(validacionAsignado);
                break;
            case (decimal)EnumTipoCronograma.InteresesCesantias:
                await _pagoPrc.RemoverPagoPrestacion(validacionAsignado);
                break;
            case (decimal)EnumTipoCronograma.OtrosTraminte:
                await _pagoPrc.RemoverPagoOTAPI(validacionAsignado, codCronogramaTexto);
                break;
        }
    }

    /// <summary>
    /// Loads one pension detail row for viewing. Both consultant and coordinator roles are
    /// accepted.
    /// </summary>
    public ReprocesoItem ConsultarPensionado(decimal codReprocesoDet)
    {
        Task<bool> tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario,
            new string[] { "ConsultorReproceso", "CoordinadorReproceso" });
        if (!tieneRol.Result)
            throw new ApplicationException("No tiene permisos para realizar esta acción.");

        return _reprocesoPensionadosBD.ConsultarPensionado(codReprocesoDet);
    }

    public IEnumerable<BancoSucursal_MPP> CargarListaSucursalPensionados()
    {
        // Passes straight through to the pension data layer.
        return _reprocesoPensionadosBD.CargarListaSucursalPensionados();
    }

    public IEnumerable<Banco_MH> CargarListaBanco(decimal codPrestacion)
    {
        // Passes straight through to the data layer for the given prestación.
        return _reprocesoBD.CargarListaBanco(codPrestacion);
    }

    /// <summary>
    /// The data layer receives the motor passed in by the caller, not the one held by this
    /// instance.
    /// </summary>
    public void ActualizarEstadoVinculacionPen(decimal numVinculacion, decimal estado, decimal codPrestacion,
        BD.Motor motor)
    {
        _reprocesoPensionadosBD.ActualizarEstadoVinculacion(numVinculacion, estado, codPrestacion, motor);
    }
}
