/*
 * Carries what an edit screen needs for one case: its codes, three role flags, the Fallo_M and
 * FalloInfo_M records, and a log list.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class EditarFalloViewModel
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public bool EsConsultor { get; set; }
        public bool EsCoordinador { get; set; }
        public bool TienePermisos { get; set; }
        public Fallo_M Fallo { get; set; }
        public FalloInfo_M FalloInfo { get; set; }
        /// <summary>
        /// Starts as an empty list, so it can be iterated without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<LogProcesoFallo_MPE> LogProceso { get; set; } = new List<LogProcesoFallo_MPE>();
    }
}
