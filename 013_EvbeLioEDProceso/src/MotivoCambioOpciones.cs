/*
 * Bit flags meant to be combined with |. Each member except Default is a separate power of two,
 * and Default, zero, means no flag.
 */
using System;

namespace EvbeLio.ED.Proceso
{
    [Flags]
    public enum MotivoCambioOpciones
    {
        Default = 0,
        CambioDependenciaEncargo = 1,
        CambioDependencia = 2,
        CambioEncargo = 4,
        CambioCargoEmpresa = 8,
        CambioEvaluadorMasivo = 16,
        CambioPorActualizacion = 32,
        CambioEvaluadorYSubalternos = 64,
    }
}
