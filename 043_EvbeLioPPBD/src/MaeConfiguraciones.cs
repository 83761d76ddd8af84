namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Códigos de configuración (Configuracion_TH) de pensionados que 055 PensionadoUC lee con Motor.LeerConfiguracion
    /// ("S" enciende la opción; sin fila, "N"). Ningún archivo muestra sus códigos: son supuestos.
    /// </summary>
    public enum MaeConfiguraciones
    {
        PPEsCompartidaFon = 1,
        PPEsMesadaInicial = 2,
    }
}
