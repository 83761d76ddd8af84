namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Posiciones de las columnas de la grilla dgGestionar de IntegracionDUEFltUC (su marcado las pone en este orden).
    /// </summary>
    public enum Columnas
    {
        CodCod_IntegracionDUEFlt = 0,
        Tipo = 1,
        Dependencia = 2,
        CodAlterno = 3,
        Columna_Insertar = 4,
        Columna_Actualizar = 5
    }
}
