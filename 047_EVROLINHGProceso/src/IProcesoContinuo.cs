namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// A continuous process loaded as a plug-in by ProcesoContinuoPrc: created with the Motor as its only
    /// constructor argument, then run by Ejecutar.
    /// </summary>
    public interface IProcesoContinuo
    {
        void Ejecutar();
    }
}
