namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Pasos de la certificación de cesantías (CODCERTIFICACIONCESPASO) que ValidacionInformacionPrc.CargarCes lee;
    /// código supuesto (el paso del empleado es el 1, como en ProcesoPrestacion).
    /// </summary>
    public enum EnumCerCesanPaso
    {
        Empleado = 1
    }
}
