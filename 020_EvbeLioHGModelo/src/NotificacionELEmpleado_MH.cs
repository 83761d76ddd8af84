/*
 * A plain record of two decimal codes, two nullable timestamps that stay null unless set, and a
 * message string.
 */
using System;

namespace EvbeLio.HG.Modelo
{
   public class NotificacionELEmpleado_MH
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODNOTIFICACIONEL { get; set; }
        public DateTime? FECHAULTIMAEJECUCION { get; set; }
        public DateTime? FECHAPROXIMAEJECUCION { get; set; }
        public string ULTIMOMENSAJE { get; set; }
    }
}
