/*
 * Holds one absence row for the appointment detail views, where
 * DetalleNombramientoViewmodel.FiltroListaAusencia carries a list of them; it has no logic of its
 * own.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// Una ausencia de la vinculacion (NombramientosPBD.DetalleAusenciasVinculacion, y la API de nombramientos que
    /// devuelve la misma lista).
    /// </summary>
    public class DetalleAusenciaFiltroItem
    {
        /// <summary>
        /// Each text such as ActoAdministrativo sits beside its numeric code, such as
        /// CodActoAdministrativo. The codes are nullable, so an absent value stays null rather than
        /// 0.
        /// </summary>
        public string ActoAdministrativo { get; set; }
        public string AusenciaEstado { get; set; }
        public string AusenciaSubTipo { get; set; }
        public string AusenciaTipo { get; set; }
        public decimal? CodActoAdministrativo { get; set; }
        public decimal? CodAusenciaEstado { get; set; }
        public decimal? CodAusenciaSubTipo { get; set; }
        public decimal? CodAusenciaTipo { get; set; }
        /// <summary>
        /// Unlike the other codes, the diagnosis type code is text.
        /// </summary>
        public string CodDiagnosticoTipo { get; set; }
        /// <summary>
        /// CodEmpleado, CodEntidad, NumVinculacion, SecuenciaAusencia and VinculacionDet are the
        /// only non-nullable numbers, and they default to 0 when unset.
        /// </summary>
        public decimal CodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal? CostoDiario { get; set; }
        public string DiagnosticoTipo { get; set; }
        public decimal? DiasCalendario { get; set; }
        public decimal? DiasCosto { get; set; }
        public decimal? DiasHabiles { get; set; }
        public string Empleado { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// These flags are plain strings; nothing here limits their values.
        /// </summary>
        public string EsAusencia { get; set; }
        public string EsProrroga { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// All seven dates are nullable.
        /// </summary>
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? FechaFin { get; set; }
        public DateTime? FechaFinOcurrencia { get; set; }
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaLiquidacion { get; set; }
        public DateTime? FechaOcurrencia { get; set; }
        public DateTime? FechaSolicitudPermiso { get; set; }
        public string MotivoPermiso { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public decimal? NumeroIncapacidad { get; set; }
        public decimal NumVinculacion { get; set; }
        public string OBS { get; set; }
        public decimal? ProrrogaAusencia { get; set; }
        public string RegistroMedico { get; set; }
        public decimal SecuenciaAusencia { get; set; }
        public decimal VinculacionDet { get; set; }
    }
}
