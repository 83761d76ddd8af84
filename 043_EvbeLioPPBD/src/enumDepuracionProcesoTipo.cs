namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Tipos del proceso de depuración de planta (DEPURACIONPROCESO_TPP.CODTIPOPROCESO). DepuracionPlantaCrearProcesoUC
    /// ofrece los tipos "1" y "2" (el "2" quita el grado y exige correos); DepuracionPlantaFltUC compara con estos nombres.
    /// </summary>
    public enum enumDepuracionProcesoTipo
    {
        Planificado = 1,
        Terminacion_Contrato = 2,
    }
}
