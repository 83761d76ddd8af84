using System;

namespace EvbeLio.SS.Comun
{
    /// <summary>
    /// Bits of AusenciaSubTipo_TSS.Opciones (read by AusenciaPrc.OpcionesAusenciaSubTipo).
    /// Prorroga, DiagnosticoTipo and PermisoRemunerado take the values that AusenciaUC and
    /// ImportarAusenciaPrc test (1, 8, 16); 2 is the administrative act (AusenciaPrc.OpcionActoAdministrativo)
    /// and 32 opens the calendar days on AusenciaUC. No file shows the others: they take the next free powers of two.
    /// </summary>
    [Flags]
    public enum AusenciaSubTipo
    {
        Prorroga = 1,
        ExcepcionCronograma = 4,
        DiagnosticoTipo = 8,
        PermisoRemunerado = 16,
        TopeDias = 64,
        Decreto1072 = 128,
        Luto = 256,
        Decreto785 = 512,
        Horas = 1024
    }
}
