namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Códigos de configuración (Configuracion_TH) de pensionados que 055 PensionadoUC lee con Motor.LeerConfiguracion
    /// ("S" enciende la opción; sin fila, "N"). Ningún archivo muestra sus códigos: son supuestos (los siguientes libres tras 9483).
    /// </summary>
    public enum MaeConfiguraciones
    {
        PPEsCompartidaFon = 9484,
        PPEsMesadaInicial = 9485,
    }
}
