/*
 * Records, for one benefit, when and by whom each schedule action was taken: assign, remove,
 * report and respond. Each is stored as a nullable date with a user name.
 */
using System;

namespace EvbeLio.PE.Modelo
{
   public class PrestacionEstado_MPE
    {
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// A null date means that action has not been stamped for the benefit.
        /// </summary>
        public DateTime? ASIGNARCRONOGRAMAFECHA { get; set; }
        public string ASIGNARCRONOGRAMAUSUARIO { get; set; }
        public DateTime? REMOVERCRONOGRAMAFECHA { get; set; }
        public string REMOVERCRONOGRAMAUSUARIO { get; set; }
        public DateTime? REPORTARCRONOGRAMAFECHA { get; set; }
        public string REPORTARCRONOGRAMAUSUARIO { get; set; }
        public DateTime? RESPONDERCRONOGRAMAFECHA { get; set; }
        public string RESPONDERCRONOGRAMAUSUARIO { get; set; }
    }
}
