/*
 * Builds the read-only consultation views for a pensioner's pension or auxilio, plus the search
 * list that leads to them. CargarFiltroAsync reads two status lists from alias configuration and
 * searches by document type and number. PensionAsync and AuxilioAsync fill a Consulta_View one
 * section at a time. For each section they read a configuration flag, store it on the view, and
 * query that section only when the flag is "S". Most private helpers forward to
 * ConsultaPensionadoBD, while document lists come from the pension and auxilio process classes.
 * Last, ValorReconocido is set from the liquidation row whose factor matches a configured code.
 */
using FendaNo.Comun.Enums;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE;
using FasesEnum = FendaNo.Modelo.PE.FasesEnum;


namespace FendaNo.Proceso.Pensionado;

public class ConsultaPensionadoPrc : BasePrc
{
    /// <summary>
    /// Data-access object behind the search and every section query except the document lists.
    /// </summary>
    private readonly BD.Pensionado.ConsultaPensionadoBD _consultaPensionadoBD;
    /// <summary>
    /// Reads the configuration flags and alias lists that decide which sections are loaded and what
    /// they are filtered by.
    /// </summary>
    private readonly UtilPrc _utilPrc;
    /// <summary>
    /// Used only by CargarDocumentosPension and CargarDocumentosAuxilios, which reuse these process
    /// classes instead of the data object above.
    /// </summary>
    private readonly FendaNo.Proceso.PE.PrestacionPensionPrc _prestacionPensionPrc;
    private readonly FendaNo.Proceso.PE.PrestacionAuxilioPrc _prestacionAuxilioPrc;


    public ConsultaPensionadoPrc(BD.Motor motor) : base(motor)
    {
        _consultaPensionadoBD = new BD.Pensionado.ConsultaPensionadoBD(motor);
        _utilPrc = new UtilPrc(motor);
        _prestacionPensionPrc = new FendaNo.Proceso.PE.PrestacionPensionPrc(motor);
        _prestacionAuxilioPrc = new FendaNo.Proceso.PE.PrestacionAuxilioPrc(motor);
    }

    /// <summary>
    /// Both lists come from alias group CONPENAUXCONF, under keys PENESTVER and AUXESTVER. They are
    /// read one after the other, then passed with the document type and number to the search.
    /// </summary>
    public async Task<List<Modelo.Pensionado.ConsultarPensionadoItem_M>> CargarFiltroAsync(Modelo.Pensionado.ConsultarPensionadoFiltro_M modelo)
    {
        List<decimal> estPensNoEnt = await _utilPrc.CargarAliasNumeroConvertToList<decimal>("CONPENAUXCONF", "PENESTVER");
        List<decimal> estAuxNoEnt = await _utilPrc.CargarAliasNumeroConvertToList<decimal>("CONPENAUXCONF", "AUXESTVER");

        // The pension list goes before the auxilio list in the call, in the same order they were
        // read.
        return await _consultaPensionadoBD.CargarFiltroAsync(modelo.CodTipoDocumento, modelo.NumDocumento, estPensNoEnt, estAuxNoEnt);
    }

    #region CONSULTAR PENSIÓN

    /// <summary>
    /// Every section's flag is read and stored even when the section is off, so all Mostrar flags
    /// are set on the returned view. A section's data keeps the view's default when its flag is
    /// anything but "S". The comparison is exact, so "s" or null counts as off. For example,
    /// VIEWCPALIQ = "N" leaves Liquidacion unset. Sections are awaited one after another, never in
    /// parallel.
    /// </summary>
    public async Task<Modelo.Pensionado.Consulta_View> PensionAsync(decimal codPrestacion, decimal codEmpleado)
    {
        Modelo.Pensionado.Consulta_View query = new Modelo.Pensionado.Consulta_View();

        query.MostrarDatosPersonales = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPADAPE");
        if (query.MostrarDatosPersonales == "S")
        {
            // Personal data is keyed by codPrestacion, while the labor and salary history below
            // use codEmpleado. Nothing here checks that the two identify the same person.
            query.DatosPersonales = await ConsultarDatosPersonales(codPrestacion);
        }

        query.MostrarPrestacion = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAPRE");
        if (query.MostrarPrestacion == "S")
        {
            // The PENESTNOT statuses are passed as the notified states for the pension query. The
            // auxilio view uses AUXESTNOT instead.
            query.Prestacion = await ConsultarPrestacionPension(codPrestacion, await _utilPrc.CargarAliasNumeroConvertToList<decimal>("CONPENAUXCONF", "PENESTNOT"));
        }

        query.MostrarActoAdministrativo = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAAA");
        if (query.MostrarActoAdministrativo == "S")
        {
            query.ActoAdministrativo = await ConsultarActoAdministrativoPension(codPrestacion);
        }

        query.MostrarLiquidacion = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPALIQ");
        if (query.MostrarLiquidacion == "S")
        {
            query.Liquidacion = await ConsultarLiquidacion(codPrestacion);
        }

        query.MostrarNovedadesLab = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPANOVLAB");
        if (query.MostrarNovedadesLab == "S")
        {
            query.Laborales = await ConsultarHistoriaLaboral(codEmpleado);
        }

        query.MostrarHistoriaSalarial = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAHISSAL");
        if (query.MostrarHistoriaSalarial == "S")
        {
            query.Salariales = await ConsultarHistoriaSalarial(codEmpleado);
        }

        query.MostrarBeneficiarios = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPABEN");
        if (query.MostrarBeneficiarios == "S")
        {
            query.Beneficiarios = await ConsultarBeneficiariosPension(codPrestacion);
        }

        query.MostrarMesadas = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAME");
        if (query.MostrarMesadas == "S")
        {
            // Payments and deductions both go through ConsultarPrestacionMesadas and differ only
            // in their concept list: PENCONMES here, PENCONDES below. Both lists are read as
            // strings, not decimals.
            query.Mesadas = await ConsultarPrestacionMesadas(codPrestacion, await _utilPrc.CargarAliasNumeroConvertToList<string>("CONPENAUXCONF", "PENCONMES"));
        }
        
        query.MostrarMesadasDescuentos = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPADEME");
        if (query.MostrarMesadasDescuentos == "S")
        {
            query.MesadasDescuentos = await ConsultarPrestacionMesadas(codPrestacion, await _utilPrc.CargarAliasNumeroConvertToList<string>("CONPENAUXCONF", "PENCONDES"));
        }

        query.MostrarDocumentos = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPADOC");
        if (query.MostrarDocumentos == "S")
        {
            query.Documentos = await CargarDocumentosPension(codPrestacion);
        }

        // The factor code is read whether or not Prestacion was loaded. ValorReconocido is
        // overwritten only when Prestacion is not null, which needs VIEWCPAPRE = "S" and a
        // non-null result from the prestación query. The liquidation is queried again for this
        // step, even when the Liquidacion section above already loaded it.
        string codFactor = await _utilPrc.CargarConfiguracionConvertTo<string>("CONPENAUX_FACPEN");
        if (query.Prestacion != null)
            query.Prestacion.ValorReconocido = await ConsultarLiquidacionXFactor(codPrestacion, codFactor);

        return query;
    }

    #endregion

    #region CONSULTAR AUXILIO

    /// <summary>
    /// Uses the same view flags and the same liquidation, labor and salary queries as PensionAsync.
    /// The prestación, acto administrativo, beneficiary and document queries are the auxilio
    /// versions. The statuses come from AUXESTNOT and the factor from CONPENAUX_FACAUX, and this
    /// view has no mesada or deduction sections.
    /// </summary>
    public async Task<Modelo.Pensionado.Consulta_View> AuxilioAsync(decimal codPrestacion, decimal codEmpleado)
    {
        Modelo.Pensionado.Consulta_View query = new Modelo.Pensionado.Consulta_View();
        
        query.MostrarDatosPersonales = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPADAPE");
        if (query.MostrarDatosPersonales == "S")
        {
            query.DatosPersonales = await ConsultarDatosPersonales(codPrestacion);
        }

        query.MostrarPrestacion = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAPRE");
        if (query.MostrarPrestacion == "S")
        {
            query.Prestacion = await ConsultarPrestacionAuxilio(codPrestacion, await _utilPrc.CargarAliasNumeroConvertToList<decimal>("CONPENAUXCONF", "AUXESTNOT"));
        }

        query.MostrarActoAdministrativo = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAAA");
        if (query.MostrarActoAdministrativo == "S")
        {
            query.ActoAdministrativo = await ConsultarActoAdministrativoAuxilio(codPrestacion);
        }

        query.MostrarLiquidacion = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPALIQ");
        if (query.MostrarLiquidacion == "S")
        {
            query.Liquidacion = await ConsultarLiquidacion(codPrestacion);
        }

        query.MostrarNovedadesLab = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPANOVLAB");
        if (query.MostrarNovedadesLab == "S")
        {
            query.Laborales = await ConsultarHistoriaLaboral(codEmpleado);
        }

        query.MostrarHistoriaSalarial = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPAHISSAL");
        if (query.MostrarHistoriaSalarial == "S")
        {
            query.Salariales = await ConsultarHistoriaSalarial(codEmpleado);
        }

        query.MostrarBeneficiarios = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPABEN");
        if (query.MostrarBeneficiarios == "S")
        {
            query.Beneficiarios = await ConsultarBeneficiariosAuxilio(codPrestacion);
        }

        query.MostrarDocumentos = await _utilPrc.CargarConfiguracionConvertTo<string>("VIEWCPADOC");
        if (query.MostrarDocumentos == "S")
        {
            query.Documentos = await CargarDocumentosAuxilios(codPrestacion);
        }

        // Same final step as the pension view, with the auxilio factor key. Example: liquidation
        // rows with factors X = 500 and Y = 80, and CONPENAUX_FACAUX = "Y", give ValorReconocido
        // 80.
        string codFactor = await _utilPrc.CargarConfiguracionConvertTo<string>("CONPENAUX_FACAUX");
        if (query.Prestacion != null)
            query.Prestacion.ValorReconocido = await ConsultarLiquidacionXFactor(codPrestacion, codFactor);

        return query;
    }

    #endregion





  



    private async Task<decimal?> ConsultarPrestacionMesadaReconocida(decimal codPrestacion)
    {
        var query = await _consultaPensionadoBD.ConsultarPrestacionMesadaReconocida(codPrestacion);
        return query;
    }

    /// <summary>
    /// The conceptos list decides which concepts are returned, which is how one query serves both
    /// the payment and the deduction sections.
    /// </summary>
    private async Task<List<Modelo.Pensionado.Mesada_Item>> ConsultarPrestacionMesadas(decimal codPrestacion, List<string> conceptos)
    {
        var query = await _consultaPensionadoBD.ConsultarPrestacionMesadas(codPrestacion, conceptos);
        return query;
    }

    /// <summary>
    /// Like the other private Consultar helpers, this awaits the data layer and returns its result
    /// unchanged, with no filtering or null handling of its own.
    /// </summary>
    private async Task<List<Modelo.Pensionado.BeneficiarioItem_M>> ConsultarBeneficiariosPension(decimal codPrestacion)
    {
        List<Modelo.Pensionado.BeneficiarioItem_M> query = await _consultaPensionadoBD.ConsultarBeneficiariosPension(codPrestacion);
        return query;
    }

    private async Task<List<Modelo.Pensionado.HistoriaLaboral_View>> ConsultarHistoriaLaboral(decimal codEmpleado)
    {
        List<Modelo.Pensionado.HistoriaLaboral_View> query = await _consultaPensionadoBD.ConsultarHistoriaLaboral(codEmpleado);
        return query;
    }

    private async Task<List<Modelo.Pensionado.HistoriaSalarial_View>> ConsultarHistoriaSalarial(decimal codEmpleado)
    {
        List<Modelo.Pensionado.HistoriaSalarial_View> query = await _consultaPensionadoBD.ConsultarHistoriaSalarial(codEmpleado);
        return query;
    }

    private async Task<List<Modelo.Pensionado.Liquidacion_View>> ConsultarLiquidacion(decimal codPrestacion)
    {
        List<Modelo.Pensionado.Liquidacion_View> query = await _consultaPensionadoBD.ConsultarLiquidacion(codPrestacion);
        return query;
    }

    private async Task<Modelo.Pensionado.ActoAdministrativo_View> ConsultarActoAdministrativoPension(decimal codPrestacion)
    {
        Modelo.Pensionado.ActoAdministrativo_View query = await _consultaPensionadoBD.ConsultarActoAdministrativoPension(codPrestacion);
        return query;
    }

    private async Task<Modelo.Pensionado.Prestacion_View> ConsultarPrestacionPension(decimal codPrestacion, List<decimal> estadosNotificado)
    {
        Modelo.Pensionado.Prestacion_View query = await _consultaPensionadoBD.ConsultarPrestacionPension(codPrestacion, estadosNotificado);        
        return query;
    }

    private async Task<Modelo.Pensionado.DatosPersonales_View> ConsultarDatosPersonales(decimal codPrestacion)
    {
        Modelo.Pensionado.DatosPersonales_View query = await _consultaPensionadoBD.ConsultarDatosPersonales(codPrestacion);
        return query;
    }




    private async Task<List<Modelo.Pensionado.BeneficiarioItem_M>> ConsultarBeneficiariosAuxilio(decimal codPrestacion)
    {
        var query = await _consultaPensionadoBD.ConsultarBeneficiariosAuxilio(codPrestacion);
        return query;
    }

    private async Task<Modelo.Pensionado.ActoAdministrativo_View> ConsultarActoAdministrativoAuxilio(decimal codPrestacion)
    {
        var query = await _consultaPensionadoBD.ConsultarActoAdministrativoAuxilio(codPrestacion);
        return query;
    }

    private async Task<Modelo.Pensionado.Prestacion_View> ConsultarPrestacionAuxilio(decimal codPrestacion, List<decimal> estadosNotificado)
    {
        var query = await _consultaPensionadoBD.ConsultarPrestacionAuxilio(codPrestacion, estadosNotificado);
        return query;
    }



    /// <summary>
    /// Passes FasesEnum.ValidacionLiquidacionGalbedex's id, cast to decimal, as the phase. Task.Run
    /// moves the synchronous CargarDocumentosAuxilios call onto the thread pool so it can be
    /// awaited.
    /// </summary>
    public async Task<List<Modelo.Pensionado.DocumentoPrestacion>> CargarDocumentosAuxilios(decimal codPrestacion, decimal fase = 0)
    {
        var listaDocumento = await Task.Run(() => _prestacionAuxilioPrc.CargarDocumentosAuxilios(codPrestacion, (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id));

        // Only these six fields are copied into each DocumentoPrestacion. The order of the source
        // list is kept.
        return listaDocumento.Select(x => new Modelo.Pensionado.DocumentoPrestacion
        {
            CodPrestacion = x.CodPrestacion,
            CodTipoDocumento = x.CodTipoDocumento,
            TipoDocumento = x.TipoDocumento,
            NombreOriginal = x.NombreOriginal,
            Ruta = x.Ruta,
            Existe = x.Existe
        })
        .ToList();
    }

     /// <summary>
     /// codTipoPension is forwarded as given. PensionAsync calls this without it, so null reaches
     /// CargarDocumentosPension. The synchronous call runs on the thread pool through Task.Run, and
     /// the result is projected to the same six fields as the auxilio version.
     /// </summary>
     public async Task<List<Modelo.Pensionado.DocumentoPrestacion>> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null)
    {
        var listaDocumento = await Task.Run(() => _prestacionPensionPrc.CargarDocumentosPension(codPrestacion, codTipoPension));

        return listaDocumento.Select(x => new Modelo.Pensionado.DocumentoPrestacion
        {
            CodPrestacion = x.CodPrestacion,
            CodTipoDocumento = x.CodTipoDocumento,
            TipoDocumento = x.TipoDocumento,
            NombreOriginal = x.NombreOriginal,
            Ruta = x.Ruta,
            Existe = x.Existe
        })
        .ToList();
    }


    /// <summary>
    /// Reads the full liquidation list for the prestación and takes the first row whose CodFactor
    /// equals codFactor by exact string comparison. If several rows share the factor, the first
    /// wins. Example: rows (A, 100), (B, 40), (A, 7) with codFactor "A" return 100.
    /// </summary>
    private async Task<decimal?> ConsultarLiquidacionXFactor(decimal codPrestacion, string codFactor)
    {
        List<Modelo.Pensionado.Liquidacion_View> query = await _consultaPensionadoBD.ConsultarLiquidacion(codPrestacion);
        Modelo.Pensionado.Liquidacion_View liqu = query.FirstOrDefault(x => x.CodFactor == codFactor);
        // Returns null when no row matched, so ValorReconocido then becomes null.
        return liqu?.Valor;    
    }
}
