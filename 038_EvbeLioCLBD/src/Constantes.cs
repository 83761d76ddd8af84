/*
 * Declares three integer-backed enumerations of codes: liquidation process kinds, liquidation
 * origins and liquidation steps. Every member has an explicit value, so a stored integer converts
 * by number rather than by position in the list. Casting a number that no member declares still
 * succeeds, and ToString then returns only the number.
 */
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;


namespace EvbeLio.CL.BD
{
    #region Enumeraciones

    /// <summary>
    /// Members are not in numeric order, and some values are skipped. Because ND is 0, the default
    /// value of an unset field of this type is ND.
    /// </summary>
    public enum enumProcesoL
    {
        ND = 0,
        Nomina = 1,
        Cesantias = 2,
        Prima = 6,
        Retefuente = 16,
        RetroActivo = 13,
        RetroActivoParcial = 14,
        IngRet = 10,
        ReintxCaja = 18,
        PagoInactivos = 19,
        RetroActivoInactivo = 20,
        RetroActivoActivo = 21,
        MultiPeriodo = 24,
        LiqDef = 4,
        VacacionesIndependientes = 29,
        NominaAdicional = 30,
        ReliquidacionLiqDef = 31,
        RegresoNomina = 32,
        Aportes = 33,
        ApropiacionPrestaciones = 34,
        ApropiacionVacaciones = 35,
        DEFINITIVA = 36,
        /// <summary>
        /// DEFINITIVA and Definitiva differ only in letter case and are distinct values, 36 and 37.
        /// Parsing by name without case sensitivity cannot be relied on to tell them apart.
        /// </summary>
        Definitiva = 37,
        DefinitivaVacaciones = 38,
        FALLECIMIENTO = 39,
        FLE = 40,
        FondoCorte = 41,
        Frecuencia = 42,
        HA = 43,
        HP = 44,
        Incapacidades = 45,
        Indemnizacion = 46,
        Liquidacion = 47,
        LiquidacionDefinitiva = 48,
        LiquidacionLote = 49,
        LiquidacionLoteDefinitiva = 50,
        LiquidacionQuincenal = 51,
        MultiPeriodoVinculaciones = 52,
        NominaMensual = 53,
        NominaParcial = 54,
        Normal = 55,
        PR_CES = 56,
        Periodica = 57,
        PeriodoIntVacaciones = 58,
        PeriodoPrestacional = 59,
        PeriodoRetroactivo = 60,
        PeriodoVacaciones = 61,
        PrimaServivios = 62,
        Primas = 63,
        ProcesoParcial = 64,
        REVISIONNOVEDADES = 65,
        REVISIONNOVEDADESCONGELADOS = 66,
        RL = 67,
        RV = 68,
        RecalcularLiquidacion = 69,
        ReliquidacionNominaLiquidacionDefinitiva = 70,
        ReliquidacionNominaNormal = 71,
        RetroActivoVacResolucion = 72,
        RetroFecAjuste = 73,
        Retroactivo = 74,
        RetroactivoEstructuraSalarial = 75,
        RetroactivoNominaCesantias = 76,
        RetroactivoNominaPension = 77,
        Retroactivos = 78,
        RetroactivosParciales = 79,
        SIMULADOR = 80,
        SUSPENCION = 81,
        Vacaciones = 82,
        VinculacionDefinitivaDesligada = 83,
        cProcesoL_Cesantias = 84,
        cProcesoL_Embargos = 85,
        cProcesoL_MovimientoProgramado = 86,
        cProcesoL_Novedades = 87,
        cProcesoL_VinculacionesMultiperiodo = 88,
        cProcesoLiq_Afiliaciones = 89,
        cProcesoLiq_Reliquidacion = 90,
        cProcesoLiq_ReliquidacionRet = 91,
        cProcesoLiq_RetroactivoVac = 92,
        cProcesoLiq_Retroactivos = 93,
        cProcesoLiq_RetroactivosCorridos = 94
    }

    /// <summary>
    /// No member is 0, so default(enumProcedenciaL) has no name. Some names also appear in
    /// enumProcesoL with different numbers; Aportes is 32 here and 33 there. Converting between the
    /// two enums therefore has to go through a mapping, not a cast.
    /// </summary>
    public enum enumProcedenciaL
    {
        NOMINA = 1,
        CESANTIAS = 2,
        LIQUIDACIONDEFINITIVA = 4,
        PRIMAS = 6,
        RETEFUENTE = 8,
        INGRET = 10,
        RETROACTIVO = 13,
        SENTENCIAS = 14,
        PagosAtrasados = 15,
        NominaAdicional = 30,
        ReliquidacionDef = 31,
        Aportes = 32,
        Definitiva = 33,
        Liquidacion = 34,
        NomAnteriorSFondos = 35,
        Nomina = 36,
        PeriodoRetroactivo = 37,
        RV = 38,
        cProcedenciaL_Novedades = 39
    }

    /// <summary>
    /// Values run 1 to 9 with none at 0, so an uninitialized step variable holds an unnamed value.
    /// </summary>
    public enum EnumLiquidacionPaso
    {
        ProcesarContrato = 1,
        ProcesarAusencias = 2,
        ProcesarVacaciones = 3,
        ProcesarNovParticionadas = 4,
        FraccionarAusencias = 5,
        Liq = 6,
        Novedades = 7,
        Plan = 8,
        Vacaciones = 9
    }
    #endregion
}
