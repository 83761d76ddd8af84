/*
 * Holds one step of a transfer act in edit: codes and names for display, the transfer response,
 * the petition file, the act's step list and the current step, and four flags; the two aliases
 * bind PeticionArchivo_M and TrasladoActoDet_MPE to FendaNo.Modelo.PE.
 */
using System.Collections.Generic;
using PeticionArchivo_M = FendaNo.Modelo.PE.PeticionArchivo_M;
using TrasladoActoDet_MPE = FendaNo.Modelo.PE.TrasladoActoDet_MPE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Edición de un paso del acto de traslado (TrasladoActoPrc.CargarTrasladoActoDet/Guardar, TrasladoActoBD), como
    /// BonoActoDet_M: FendaNo.Modelo.PE.TrasladoActoDet_M no puede llevar la respuesta del traslado (TrasladoRespuesta_MPE).
    /// </summary>
    public class TrasladoActoDet_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTrasladoActo { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public TrasladoRespuesta_MPE Respuesta { get; set; }
        public PeticionArchivo_M PeticionArchivo { get; set; }
        /// <summary>
        /// Not initialized: it stays null until a caller assigns it, rather than being an empty
        /// list.
        /// </summary>
        public List<TrasladoActoDetItem_M> TrasladoActoDetLista { get; set; }
        public TrasladoActoDet_MPE TrasladoActoDetActual { get; set; }
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// These four flags start as false on a new instance.
        /// </summary>
        public bool Guardar { get; set; }
        public bool AsignarAGalbedex { get; set; }
        public bool Firmar { get; set; }
        public bool Continuar { get; set; }
    }
}
