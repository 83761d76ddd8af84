/*
 * Screen model for one act. It holds header fields, the request file, a list of detail items, the
 * current detail and an assigned user. Its four bool flags default to false, and nothing here sets
 * them or makes them exclusive.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTActoDet_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodPresOTActo { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string Empleado { get; set; }

        /// <summary>
        /// ARCHIVO on this object builds a data URI from its bytes.
        /// </summary>
        public PeticionArchivo_M_TO PeticionArchivo { get; set; }
        public List<PresOTActoDetItem_M_TO> PresOTActoDetLista { get; set; }
        public PresOTActoDet_MPE_TO PresOTActoDetActual { get; set; }
        public string UsuarioAsignado { get; set; }

        /// <summary>
        /// Each flag is independent; a caller may set more than one.
        /// </summary>
        public bool Guardar { get; set; }
        public bool AsignarAGalbedex { get; set; }
        public bool Firmar { get; set; }
        public bool Continuar { get; set; }
    }
}
