using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;


namespace EvbeLio.CL.BD
{
    #region Enumeraciones

    /// <summary>
    /// These codes must match codproceso in the database. Process 1 is sorted last and process 4 is
    /// excluded in the retroactive queries.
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
        RegresoNomina = 32
    }

    /// <summary>
    /// Same-named codes differ here. Retefuente is 8 here but 16 above, and 14 here is not
    /// RetroActivoParcial.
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
        ReliquidacionDef = 31
    }

    public enum EnumLiquidacionPaso
    {
        ProcesarContrato = 1,
        ProcesarAusencias = 2,
        ProcesarVacaciones = 3,
        ProcesarNovParticionadas = 4
    }
    #endregion
}
