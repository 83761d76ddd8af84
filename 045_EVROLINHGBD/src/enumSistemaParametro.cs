namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Codigos de Configuracion_TH de parametros del sistema que lee TrasladoOcurrenciaPrc. Ningun archivo muestra
    /// el codigo: es supuesto, y mientras no se compruebe la lectura cae en su valor por defecto.
    /// </summary>
    public enum enumSistemaParametro
    {
        NivelSuperior = 9203
    }
}
