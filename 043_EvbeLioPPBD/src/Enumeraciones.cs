namespace EvbeLio.PP.BD
{

    public enum EnumSigno
    {
        Diferente = 1,
        IguaL = 2,
    }

    public enum Vincu
    {
        Diferente = 1,
        IguaL  = 2, 
    }


    public enum enumDepuracionPlantaRegistroEstadosValidacion
    {
        Iniciado = 0,
        Modificado = 1,
        Reportado = 2,
        Revisado = 3,
    }
    public enum enumDepuracionProcesoEstados
    {
        Registrado = 0,
        Iniciado = 1, 
        Reportado = 2,
        Revisado = 3,
        Cerrado = 4, 
        // DepuracionPlantaFltUC: a Planificado process closed and awaiting its employee update file (code not shown by any file)
        Cerrado_Planificado = 5,
    }
    public enum enumDepuracionProcesoRegistroEstados
    {
        /// <summary>
        /// Zero is the default of an unset field, so a record state never assigned reads as
        /// Sin_Observaciones.
        /// </summary>
        Sin_Observaciones  = 0,
        Con_Observaciones  = 1,
        Inexistente        = 2,
        Nuevo              = 3,

    }

    /// <summary>
    /// Estados que tiene el proceso e manejo de HistoriaLaboral.
    /// </summary>
    public enum enumEstadosHistoriaLaboral
    {
        Ingresada  = 0,
        Reportado  = 1, 
        Revisado   = 2,
        Actualizado = 3, 
        Cerrado    = 4,
        /// <summary>
        /// Pendiente takes 5, after Cerrado, so sorting or comparing by number places it last.
        /// </summary>
        Pendiente = 5
    }
}
