namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Origen de una novedad de liquidacion (columna ORIGEN de NOVPERIODICA_TCL/NOVOCASIONAL_TCL, con DETORIGEN el codigo
    /// del registro que la genero). Embargo: 2, el origen con que EmbargoBD marca las novedades de un embargo.
    /// </summary>
    public enum enumNovedadTipoLiquidacion
    {
        Embargo = 2
    }
}
