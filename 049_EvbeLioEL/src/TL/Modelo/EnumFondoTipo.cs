namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Tipos de fondo (CODFONDOTIPO de FONDOTIPO_TPP) que piden los trámites de grupo familiar y de cesantías.
    /// FondoPension = 2 y FondoCesantias = 9 son los códigos con que las consultas de FONDOXEMPLEADO_TPP leen la AFP y el
    /// fondo de cesantías; Administradora = 1 es el de la EPS (salud).
    /// </summary>
    public enum EnumFondoTipo
    {
        Administradora = 1,
        FondoPension = 2,
        FondoCesantias = 9,
        // ARL (riesgos laborales) de TramitePrc.ObtenerCargarARL: código supuesto, el siguiente libre
        ARL = 3
    }
}
