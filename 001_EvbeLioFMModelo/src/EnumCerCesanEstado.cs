namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Estados de la certificación de cesantías (CODCERTIFICACIONCESESTADO) en que ValidacionInformacionPrc.CargarCes deja editar;
    /// códigos supuestos (siguientes libres).
    /// </summary>
    public enum EnumCerCesanEstado
    {
        En_revision = 1,
        Devuelto_a_revision = 2
    }
}
