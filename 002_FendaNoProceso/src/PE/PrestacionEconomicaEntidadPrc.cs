/*
 * Gives the process layer access to benefit data through a PrestacionEconomicaEntidadBD. Each
 * instance builds that object over its own PEParticularContexto, using a connection string
 * assembled from a Conexion_MH record and the settings. Most methods forward to it unchanged. The
 * rest either throw ApplicationException when required data is missing, fall back to a default
 * when a configuration or alias lookup is empty, or compute an average basic salary from labor
 * history. The instance owns the data object and releases it in Dispose.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Proceso.AH;
using System.Linq.Expressions;
using static System.Linq.Enumerable;

namespace FendaNo.Proceso.PE;

public class PrestacionEconomicaEntidadPrc : BasePrc, IDisposable
{
    private PrestacionEconomicaEntidadBD _prestacionEconomicaEntidadBD;
    private readonly Settings_M _settings;

    /// <summary>
    /// _settings must be assigned before ObtenerCadenaConexion runs, because the connection mode is
    /// read from it.
    /// </summary>
    public PrestacionEconomicaEntidadPrc(Motor motor, Conexion_MH conexion, Settings_M settings) : base(motor)
    {
        _settings = settings;
        var cadenaConexion = ObtenerCadenaConexion(conexion);
        var peParticularContexto = new PEParticularContexto(cadenaConexion, settings);
        _prestacionEconomicaEntidadBD = new PrestacionEconomicaEntidadBD(motor, peParticularContexto);
    }

    public void Dispose()
    {
        _prestacionEconomicaEntidadBD?.Dispose();
    }

    public async Task<IEnumerable<TEntidad>> ObtenerListaAsync<TEntidad>() where TEntidad : class
    {
        var data = await _prestacionEconomicaEntidadBD.ObtenerListaAsync<TEntidad>();
        return data;
    }

    /// <summary>
    /// filtro is passed on as an expression tree rather than a compiled delegate.
    /// </summary>
    public async Task<IEnumerable<TEntidad>> ObtenerListaAsync<TEntidad>(Expression<Func<TEntidad, bool>> filtro)
        where TEntidad : class
    {
        var data = await _prestacionEconomicaEntidadBD.ObtenerListaAsync<TEntidad>(filtro);
        return data;
    }

    public async Task<List<BeneficiarioSolicitud_MPE>> SeleccionarBeneficiarioSolicitudListaAsync(
        decimal codPrestacionEconomica)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarBeneficiarioSolicitudListaAsync(
            codPrestacionEconomica);
        return data;
    }

    public async Task<InfoBancariaTercero_MPE> SeleccionarInfoBancariaTerceroAsync(decimal codPrestacionEconomica)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarInfoBancariaTerceroAsync(codPrestacionEconomica);
        return data;
    }

    public async Task<InformacionBancariaSolicitud_MPE> SeleccionarInformacionBancariaSolicitudAsync(
        decimal codPrestacionEconomica)
    {
        var data =
            await _prestacionEconomicaEntidadBD.SeleccionarInformacionBancariaSolicitudAsync(codPrestacionEconomica);
        return data;
    }

    public async Task<InformacionVivienda_MPE> SeleccionarInformacionViviendaAsync(decimal codPrestacionEconomica)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarInformacionViviendaAsync(codPrestacionEconomica);
        return data;
    }

    public async Task<List<PrestacionDocumento_MPE>> SeleccionarPrestacionDocumentoListaAsync(
        decimal codPrestacionEconomica)
    {
        var data =
            await _prestacionEconomicaEntidadBD.SeleccionarPrestacionDocumentoListaAsync(codPrestacionEconomica);

        return data;
    }

    public async Task<TiempoServicio_MPE> SeleccionarTiempoServicioAsync(decimal codPrestacionEconomica)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarTiempoServicioAsync(codPrestacionEconomica);
        return data;
    }

    /// <summary>
    /// Configuration 6153 must exist, and a missing row throws before any liquidation is read; its
    /// CONFIGURACION text is passed to the liquidation query.
    /// </summary>
    public async Task<LiquidacionFactorDetalle_M> SeleccionarLiquidacionAsync(decimal codPrestacionEconomica)
    {
        var configuracion =
            await SeleccionarConfiguracionAsync(6153);
        if (configuracion == null)
            throw new ApplicationException(
                "No se encontró la configuración 6153");

        var data =
            await _prestacionEconomicaEntidadBD.SeleccionarLiquidacionAsync(codPrestacionEconomica,
                configuracion.CONFIGURACION);

        return data;
    }

    public async Task<List<LiquidacionFactorDetalle_M>> SeleccionarLiquidacionListaAsync(
        decimal codPrestacionEconomica)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarLiquidacionListaAsync(codPrestacionEconomica);
        return data;
    }

    public async Task<List<Novedad_MPE>> SeleccionarNovedadListaAsync(decimal codEmpleado)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarNovedadListaAsync(codEmpleado);
        return data;
    }

    #region Metodos privado de prestacion economica entidad

    private string ObtenerCadenaConexion(Conexion_MH conexion)
    {
        var clave = SeguridadPrc.Desencriptar(conexion.CLAVEBD);

        if (_settings.ModoConexion == 1)
            return $"{conexion.CADENACONEXION};User Id={conexion.USUARIOBD};Password={clave}";

        return
            $"{conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=")};User Id={conexion.USUARIOBD};Password={clave}";
    }

    public async Task<Configuracion_MH> SeleccionarConfiguracionAsync(decimal codConfiguracion)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarConfiguracionAsync(codConfiguracion);
        return data;
    }

    /// <summary>
    /// Returns valorDefecto when the record is null or its CONFIGURACION is null; an empty string
    /// is returned as is.
    /// </summary>
    public async Task<string> SeleccionarConfiguracion2(string codConfiguracion, string valorDefecto)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarConfiguracion2(codConfiguracion);
        return data?.CONFIGURACION ?? valorDefecto;
    }

    #endregion

    public async Task<List<PrestacionActo_MPE>> SeleccionarPrestacionActoAsync(decimal codPrestacionEconomica)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarPrestacionActoAsync(codPrestacionEconomica);
        return data;
    }

    /// <summary>
    /// ruta defaults to Entidad and is passed straight to the data layer.
    /// </summary>
    public async Task<List<PrestacionOtroDocumento_MPE>> SeleccionarPrestacionOtroDocumentoAsync(
        decimal codPrestacionEconomica, string ruta = "Entidad")
    {
        var data =
            await _prestacionEconomicaEntidadBD.SeleccionarPrestacionOtroDocumentoAsync(
                codPrestacionEconomica, ruta);
        return data;
    }

    public async Task<PrestacionDocumento_MPE?> SeleccionarPrestacionTipoDocumentoAsync(decimal codPrestacionEconomica,
        decimal codTipoDocumento)
    {
        var data = await _prestacionEconomicaEntidadBD.SeleccionarPrestacionDocumentoAsync(codPrestacionEconomica,
            codTipoDocumento);

        return data;
    }

    /// <summary>
    /// A process code of 0 is treated as having no configured flow. A null or empty step list
    /// raises the same message, so a successful call returns at least one step.
    /// </summary>
    public async Task<List<ProcesoPaso_M>> SeleccionarProcesoPasos(decimal codTipoPrestacion,
        decimal codTipoTramite)
    {
        var codProceso = await _prestacionEconomicaEntidadBD.SeleccionarProceso(codTipoPrestacion,
            codTipoTramite);
        if (codProceso == 0)
            throw new ApplicationException(
                "No se encontro un flujo correspondiente a este tipo de prestación. Consulte con su proveedor");

        var procesoPasos = await _prestacionEconomicaEntidadBD.SeleccionarProcesoPasos(codProceso);
        if (procesoPasos == null || procesoPasos.Count == 0)
            throw new ApplicationException(
                "No se encontro un flujo correspondiente a este tipo de prestación. Consulte con su proveedor");

        return procesoPasos;
    }

    public async Task<List<ProcesoPrestacion_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica)
    {
        return await _prestacionEconomicaEntidadBD.SeleccionarProcesoPrestacion(codPrestacionEconomica);
    }

    public async Task<string> TraerEstadoPresacionAsync(decimal codEstadoPrestacion)
    {
        var data = await _prestacionEconomicaEntidadBD.TraerEstadoPresacionAsync(codEstadoPrestacion);
        return data;
    }

    public async Task<List<HistoriaLaboral_MPE>> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
    {
        return await _prestacionEconomicaEntidadBD.SeleccionarHistoriaLaboral(codPrestacionEconomica);
    }

    public async Task<List<HistoriaSalarial_MPE>> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
    {
        return await _prestacionEconomicaEntidadBD.SeleccionarHistoriaSalarial(codPrestacionEconomica);
    }

    public async Task<AliasNumeroDet_MH?> SeleccionarAliasNumero(string codAliasNumero, string codEntrada)
    {
        var resultado = await _prestacionEconomicaEntidadBD.SeleccionarAliasNumero(codAliasNumero, codEntrada);
        return resultado;
    }

    /// <summary>
    /// Returns CODSALIDA only when a row exists and the value is not null, empty or whitespace;
    /// otherwise it returns valorDefecto.
    /// </summary>
    public async Task<string> SeleccionarAliasNumero(string codAliasNumero, string codEntrada, string valorDefecto)
    {
        var aliasNumero = await SeleccionarAliasNumero(codAliasNumero, codEntrada);
        if (aliasNumero != null && !string.IsNullOrWhiteSpace(aliasNumero.CODSALIDA))
        {
            return aliasNumero.CODSALIDA;
        }

        return valorDefecto;
    }

    /// <summary>
    /// Returns the basic salary to use together with the vinculation rows it came from. If the
    /// plain average over rows touching the last three months equals the basic of the latest row,
    /// that basic and those rows are returned. Otherwise a day-weighted average over the last
    /// twelve months is computed.
    /// </summary>
    public async Task<Tuple<decimal, IEnumerable<LiqVinculacionDet>>> ObtenerBasicoPromedio(
        decimal codPrestacionEconomica, DateTime fechaIni, DateTime fechaFin)
    {
        var historiaLaboralLista = await SeleccionarHistoriaLaboral(codPrestacionEconomica);

        // Keeps rows that overlap the range, where an open end counts as still active, and that
        // are not retirement novelties. FECHAINI must have a value, because .Value throws
        // InvalidOperationException on null.
        if (historiaLaboralLista == null || !historiaLaboralLista.Any(x =>
                x.FECHAINI!.Value <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni) && !x.EsNovedadRetiro))
            throw new ApplicationException(
                "No fue posible cargar la información de planta en el rango de fechas del " +
                fechaIni.ToShortDateString() + " al " + fechaFin.ToShortDateString());

        historiaLaboralLista = historiaLaboralLista.Where(x =>
                x.FECHAINI!.Value <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni) && !x.EsNovedadRetiro)
            .OrderBy(x => x.FECHAINI!.Value).ToList();
        // An open-ended row is closed at fechaFin, and a missing BASICO counts as 0, which lowers
        // any average it joins.
        var liqVinculacionDetLista = historiaLaboralLista.Select(x => new LiqVinculacionDet
        {
            FECHAINI = x.FECHAINI!.Value,
            FECHAFIN = x.FECHAFIN ?? fechaFin,
            BASICO = x.BASICO ?? 0,
            BASICOENCARGO = x.BASICOENCARGO
        }).ToList();

        // The window starts the day after the same calendar day three months earlier, so it covers
        // three whole months ending at fechaFin.
        var fechaIni90Dias = fechaFin.AddMonths(-3).AddDays(1);
        var lista90Dias = liqVinculacionDetLista.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni90Dias);
        if (lista90Dias == null || !lista90Dias.Any())
            throw new ApplicationException("No se encontró información de los ultimos 3 meses");

        decimal basicoPromedio;
        // The earlier check uses the same filter and guarantees at least one row, so LastOrDefault
        // is not null here.
        decimal ultimoBasico = liqVinculacionDetLista.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;

        // Unweighted over rows: rows of 1000 and 1200 average 1100 no matter how many days each
        // one covers.
        basicoPromedio = lista90Dias.Average(x => x.BASICO);
        if (basicoPromedio == ultimoBasico)
            return new Tuple<decimal, IEnumerable<LiqVinculacionDet>>(ultimoBasico, lista90Dias);

        // $basicoPromedio no es igual a $ultimoBasico es por ende que se utiliza basico promedio para el interes
        // se cambia el periodo de tiempo a 12 meses
        var fechaIni360Dias = fechaFin.AddMonths(-12).AddDays(1);
        var lista360Dias = liqVinculacionDetLista.Where(x => x.FECHAINI <= fechaFin && x.FECHAFIN >= fechaIni360Dias);
        if (lista360Dias == null || !lista360Dias.Any())
            throw new ApplicationException("No se encontró información de los ultimos 12 meses");

        // Each row is clipped to the twelve-month window so that only days inside it are counted.
        var lista360DiasCustom = lista360Dias.Select(x => new
        {
            FECHAINI = x.FECHAINI < fechaIni360Dias ? fechaIni360Dias : x.FECHAINI,
            FECHAFIN = x.FECHAFIN > fechaFin ? fechaFin : x.FECHAFIN,
            x.BASICO
        });
        basicoPromedio = 0;
        // diasTotal sums the clipped day counts from DiferenciaDias, and each row adds its daily
        // rate times its days.
        var dias = 0;
        var diasTotal = 0;
        foreach (var item in lista360DiasCustom)
        {
            dias = item.FECHAINI.DiferenciaDias(item.FECHAFIN);
            basicoPromedio += (dias * item.BASICO) / 30;
            diasTotal += dias;
        }

        // Example: 200 days at 1000 and 160 days at 1200 add 6666.67 and 6400, for 13066.67 over
        // 360 days; 30 * 13066.67 / 360 gives 1088.89, the same as (200*1000 + 160*1200) / 360. If
        // diasTotal stays 0, the decimal division throws DivideByZeroException. The rows returned
        // are the unclipped ones, as a deferred query over the in-memory list.
        return new Tuple<decimal, IEnumerable<LiqVinculacionDet>>(30 * basicoPromedio / diasTotal, lista360Dias);
    }

    public List<VinculacionIntCesantias> CargarVinculacionLista(RequestVinculaciones request,
        FendaNo.BD.Motor motor = null)
    {
        var res = _prestacionEconomicaEntidadBD.CargarVinculacionLista(request.CodEmpleado, request.CodEntidad,
            request.Entidad);
        // Waits synchronously through Result, so a failure in the data call surfaces as an
        // AggregateException.
        var data = res.Result;
        return data;
    }

    /// <summary>
    /// Runs synchronously, and the caller supplies the prescriptions, vinculations, payments and
    /// prior values that the data layer combines.
    /// </summary>
    public List<ValoresCesantias_M> SeleccionarValoresCesantiasLista(decimal codEmpleado, int periodo,
        List<EmpleadoPrescripcion_MPE> listPrescripciones, List<VinculacionIntCesantias> vinculaciones,
        List<PagoCesantia_MCL> pagosCesantia, List<ValoresCesantias_MPE> valoresCesantia)
    {
        return _prestacionEconomicaEntidadBD.SeleccionarValoresCesantiasLista(codEmpleado, periodo,
            listPrescripciones, vinculaciones, pagosCesantia, valoresCesantia);
    }

    public async Task<PeticionArchivo_M> SeleccionarPeticionArchivo(decimal codPeticion)
    {
        return await _prestacionEconomicaEntidadBD.SeleccionarPeticionArchivo(codPeticion);
    }

    public async Task<List<ActualizarConsultaPrestacion>> ObtenerCedulasBeneficiarios(decimal codPrestacionEconomica)
    {
        return await _prestacionEconomicaEntidadBD.ObtenerCedulasBeneficiarios(codPrestacionEconomica);
    }

    public async Task ActualizarConsultaPrestacionBeneficiarios(ActualizarConsultaPrestacion prestacion)
    {
        await _prestacionEconomicaEntidadBD.ActualizarConsultaBeneficiario(prestacion);
    }

    public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondo(decimal codEmpleado)
    {
        return await _prestacionEconomicaEntidadBD.ObtenerAfiliacionFondo(codEmpleado);
    }

    public async Task<List<InformacionEmbargos>> ObtenerEmbargosXNumDocumento(string numDocumento)
    {
        return await _prestacionEconomicaEntidadBD.ObtenerEmbargosXNumDocumento(numDocumento);
    }

    public List<Vinculacion_MPP> ObtenerVinculacionesXEntidad(decimal codEmpleado)
    {
        return _prestacionEconomicaEntidadBD.ObtenerVinculacionesXEntidad(codEmpleado);
    }

    public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado,
        DateTime fecha, List<PagoCesantia_MCL> pagoCesantia)
    {
        return _prestacionEconomicaEntidadBD.ObtenerEmpleadoPrescripcion(codEntidad, codEmpleado, fecha, pagoCesantia);
    }

    public async Task<Empleado_MPE> ObtenerDatosEmpleado(decimal codEmpleado)
    {
        return await _prestacionEconomicaEntidadBD.ObtenerDatosEmpleado(codEmpleado);
    }

    public List<EmpleadoEntidadActiva> ListaUltimaVinculacion(RequestListaVinculaciones resquest,
        FendaNo.BD.Motor motor = null)
    {
        // Only the request's employee list, entity code and entity are forwarded.
        return _prestacionEconomicaEntidadBD.ListaUltimaVinculacion(resquest.ListaCodEmpleado, resquest.CodEntidad,
            resquest.Entidad);
    }

    public List<ValoresCesantias_MPE> ObtenerValorCesantias(decimal codEmpleado)
    {
        return _prestacionEconomicaEntidadBD.ObtenerValorCesantias(codEmpleado);
    }
}
