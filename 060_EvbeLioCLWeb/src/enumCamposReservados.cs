namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Campos reservados de los filtros CL (FiltroEstandarUC): el nombre de cada miembro es el de la columna que
    /// el filtro entrega en ParametrosReservados y en ObtenerPosicionCamposReservados.
    /// </summary>
    public enum enumCamposReservados
    {
        NUMVINCULACION,
        NUMEMBARGO
    }
}
