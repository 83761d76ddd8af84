/*
 * Data classes with no behaviour: a Tramite groups decimal codes and strings with three lists
 * (strings, TramiteDato name/type/value entries, and TramiteAccion entries), while
 * InsertarTramiteRequest carries only a CodTramite.
 */
using System.Collections.Generic;

namespace EvbeLio.PE.Entidades
{
    public class Tramite
    {
        public decimal CodTramite { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string Entidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Estado { get; set; }
        public string InstanciaID { get; set; }
        /// <summary>
        /// None of the three lists has an initializer, so each stays null until a caller assigns
        /// it.
        /// </summary>
        public List<string> TramiteInstanciaLista { get; set; }
        public List<TramiteDato> TramiteDatoLista { get; set; }
        public List<TramiteAccion> TramiteAccionLista { get; set; }
    }
    public class TramiteDato
    {
        public string Nombre { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// Valor is kept as a string whatever Tipo holds.
        /// </summary>
        public string Valor { get; set; }
    }
    public class TramiteAccion
    {
        public string Accion { get; set; }
        public string Rol { get; set; }
        public string Usuario { get; set; }
        public string Url { get; set; }
    }

    public class InsertarTramiteRequest
    {
        public decimal CodTramite { get; set; }
    }
}
