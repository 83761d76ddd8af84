/*
 * Describes the progress of one bond benefit. ProcesoPrestacionBono holds the benefit code, a
 * PuedeDesistir flag, a list of ProcesoPasoBono steps and an InformacionGeneralBono summary. Both
 * the step list and the summary are created on construction, so a new object reads them as
 * non-null unless a caller replaces them with null.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoPrestacionBono
    {
        public decimal CodPrestacion { get; set; }
        public bool PuedeDesistir { get; set; }
        public List<ProcesoPasoBono> ProcesoPasos { get; set; } = new List<ProcesoPasoBono>();
        public InformacionGeneralBono InformacionGeneral { get; set; } = new InformacionGeneralBono();
    }

    public class ProcesoPasoBono
    {
        /// <summary>
        /// CodProcesoPrestacion and CodPrestacion are nullable on a step while CodProcesoPaso is
        /// not. A step can therefore carry its step code with no benefit code set.
        /// </summary>
        public decimal? CodProcesoPrestacion { get; set; }
        public decimal? CodPrestacion { get; set; }
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string ProcesoPasoDescripcion { get; set; }
        public decimal? CodEstadoPaso { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        /// <summary>
        /// FechaCrea is a string, so the creation date is held as already formatted text.
        /// </summary>
        public string FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public decimal CodResponsable { get; set; }
        public bool Existe { get; set; }
        /// <summary>
        /// Orden is a decimal position for sorting the steps. The ProcesoPasos list itself is not
        /// kept sorted by this type.
        /// </summary>
        public decimal Orden { get; set; }
    }

    public class InformacionGeneralBono
    {
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string NumRadicado { get; set; }
    }
}
