namespace EvbeLio.EO.Proceso.Gestion
{
    /// <summary>
    /// Estados de la prestación OT (CODESTADOPRESTACION de PrestacionOT_VPE) con que PrestacionSXMController lista las
    /// sanciones por mora previas ya aprobadas. Ningún archivo muestra el código: supuesto el de
    /// EnumEstadoPrestacionOT.ActoAdministrativoAprobado (26).
    /// </summary>
    public enum EstadoProcesoPension
    {
        Aprobado = 26
    }
}
