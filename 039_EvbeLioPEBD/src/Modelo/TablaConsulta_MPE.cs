namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de ProcesoPrestacionBD.
    /// </summary>
    public class TablaConsulta_MPE
    {
    }
}
