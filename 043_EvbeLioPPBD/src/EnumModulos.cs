namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Modulos que ClasesGeneralesBD nombra en la pista de auditoria (EnumModulos.CL.ToString() da "CL").
    /// </summary>
    public enum EnumModulos
    {
        CL
    }
}
