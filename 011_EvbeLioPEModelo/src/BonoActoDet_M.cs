using System.Collections.Generic;
using BonoActoDet_MPE = FendaNo.Modelo.PE.BonoActoDet_MPE;
using PeticionArchivo_M = FendaNo.Modelo.PE.PeticionArchivo_M;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Edición de un paso del acto de bono (BonoActoPrc.CargarBonoActoDet/Guardar, BonoActoBD), como PresOTActoDet_M
    /// para otros trámites: FendaNo.Modelo.PE.BonoActoDet_M no puede llevar la respuesta del bono (BonoRespuesta_MPE).
    /// </summary>
    public class BonoActoDet_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodBonoActo { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public BonoRespuesta_MPE Respuesta { get; set; }
        public PeticionArchivo_M PeticionArchivo { get; set; }
        public List<BonoActoDetItem_M> BonoActoDetLista { get; set; }
        public BonoActoDet_MPE BonoActoDetActual { get; set; }
        public string UsuarioAsignado { get; set; }
        public bool Guardar { get; set; }
        public bool AsignarAGalbedex { get; set; }
        public bool Firmar { get; set; }
        public bool Continuar { get; set; }
    }
}
