namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Nivel de la dependencia (IDNIVELDEPENDENCIA) en el modelo Sicof.
    /// </summary>
    public enum NivelDependencia
    {
        TresPuntoUno = 1
    }
}
