namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Tipo de empleo (IDTIPOEMPLEO) del detalle de vinculación en el modelo Sicof.
    /// </summary>
    public enum PlantaPrestServ
    {
        NombramientoProvisional = 1
    }
}
