namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Codigos de Configuracion_TH de la historia de vinculacion que lee TrasladoOcurrenciaPrc. Ningun archivo muestra
    /// el codigo: es supuesto, y mientras no se compruebe la lectura cae en su valor por defecto (108).
    /// </summary>
    public enum enumHVinculacion
    {
        VinculacionNovedad = 9202
    }
}
