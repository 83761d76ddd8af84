namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Bits de Opciones de un proceso de importación (ParamProcesar.Opciones) que lee
    /// ImportarColsanitasPrepagadaPrc. Ningún archivo muestra el valor: Encabezado toma el primer
    /// bit, como IGNORA_PRIMERA_LINEA en EvbeLio.CL.Proceso.OpcionProceso; por confirmar.
    /// </summary>
    public enum OpcionesProceso : long
    {
        Encabezado = 1
    }
}
