/*
 * Plain data holder for one audit entry of a consolidated salary history: keys, state, timestamp,
 * user, action, optional approval date, and the history as text and as model.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class AuditoriaHistorialSalarial
    {
        public decimal CODAUDITORIA { get; set; }
        public decimal CODHISTORIASALCONSOLIDADA { get; set; }
        public decimal CODESTADOHISTORIASAL { get; set; }
        public DateTime FECHAHORA { get; set; }
        public string USUARIO { get; set; }
        public string HISTORIASALARIAL { get; set; }
        public DateTime? FECHAAPROBACION { get; set; }
        public string ACCION { get; set; }
        public HistoriaSalConsolidada_MPP HISTORIASALARIALMODEL { get; set; }
    }
}
