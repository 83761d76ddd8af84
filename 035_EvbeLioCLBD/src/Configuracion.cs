namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Codigos de configuracion (Motor.LeerConfiguracion) que lee ReactivacionBD.
    /// General guarda los tipos de concepto (letras, por defecto "D") de las novedades periodicas que se reactivan.
    /// </summary>
    public enum Configuracion
    {
        General = 9452
    }
}
