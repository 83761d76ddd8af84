namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Estados de la prestación que ValidacionInformacionPrc (010) deja editar; códigos del mismo paso en la otra versión
    /// (002 FM/TO/ValidacionInformacionPrc: CODESTADOPRESTACION == 22 || == 21).
    /// </summary>
    public enum EnumPrestacionEstado
    {
        Devuelto_fallo_al_validar_Informacion_de_Cesantias = 21,
        Validacion_Pendiente = 22
    }
}
