/*
 * Gathers, for one prestación keyed by CODPRESTACIONECONOMICA, the employee's header data and
 * three detail lists: embargos, novedades and anticipos. The header holds two decimal codes and
 * the rest as strings, and each list item is its own small class below. All three lists start
 * empty, so code that fills the model can add to them directly and code that reads it can loop
 * without a null check, unless a caller assigns null.
 */
namespace FendaNo.Modelo.PE
{
    public class DescuentoPrestacionViewModel
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string GENERICOPRESTACION { get; set; }
        public string PRESTACIONPRINCIPAL { get; set; }
        public string GRADOESCALAFON { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public string REGIMENCESANTIAS { get; set; }
        public string TIPOVINCULACION { get; set; }
        public string CONPASIVO { get; set; }
        public string SITUADOFISCAL { get; set; }

        public List<InformacionEmbargo> ListaEmbargos { get; set; } = new List<InformacionEmbargo>();
        public List<InformacionNovedades> ListaNovedades { get; set; } = new List<InformacionNovedades>();
        public List<InformacionAnticipos> ListaAnticipos { get; set; } = new List<InformacionAnticipos>();
    }

    public class InformacionEmbargo
    {
        public DateTime? FechaEmbargo { get; set; }
        public string TerceroJuzgado { get; set; }
        public string Tercero { get; set; }
        public string NumeroOficio { get; set; }
        public string Estado { get; set; }
        public string CodConexion { get; set; }
    }

    public class InformacionNovedades
    {
        public decimal Secuencia { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        /// <summary>
        /// Valor and both period dates are nullable, so a novedad may lack an amount or bounds,
        /// while FechaRadicacion is non-nullable and reads DateTime.MinValue when never assigned.
        /// </summary>
        public decimal? Valor { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public DateTime FechaRadicacion { get; set; }
        public string Estado { get; set; }
        public string CodConexion { get; set; }
    }

    public class InformacionAnticipos
    {
        public string Comprobante { get; set; }
        /// <summary>
        /// Unlike the embargo and novedad rows, an anticipo's dates and Valor are non-nullable;
        /// unset ones read as DateTime.MinValue and zero.
        /// </summary>
        public DateTime FechaPago { get; set; }
        public decimal Valor { get; set; }
        public string NumeroRadicacion { get; set; }
        public string Estado { get; set; }
        public DateTime FechaActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
    }
}
