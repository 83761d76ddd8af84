namespace EvbeLio.EO.Modelo
{
    /// <summary>
    /// Codigos de Configuracion_TH que lee el traslado de ocurrencias (TrasladoOcurrenciaPrc). Ningun archivo muestra
    /// el codigo: es supuesto, y mientras no se compruebe la lectura cae en su valor por defecto.
    /// </summary>
    public enum enumOcurrenciaHistoria
    {
        TipoMotivo = 9201
    }
}
