namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Codigos de proceso de liquidacion (CodProceso de ProcesoLiquidacionDet_TCL) que lee ConfirmarNominaPrc.
    /// Cesantias y Retefuente tienen los codigos de enumProcesoL; los demas no los muestra ningun archivo:
    /// van fuera del rango conocido para no coincidir con otro proceso (codigos por confirmar).
    /// </summary>
    public enum EnumProceso
    {
        Cesantias = 2,
        Retefuente = 16,
        Provision_prima = 95,
        Reliquidacion = 96,
        Reliquidacion_nomina_GALBEDEX = 97,
        Cambio_de_esquema_Vacaciones = 98
    }
}
