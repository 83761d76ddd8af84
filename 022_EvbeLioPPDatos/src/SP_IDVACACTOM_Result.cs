using System;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Fila de SP_IDVACACTOM: vacaciones tomadas en un rango de fechas.
    /// </summary>
    public class SP_IDVACACTOM_Result
    {
        public string NUMDOCUMENTO { get; set; }

        public string Nombre { get; set; }

        public string Apellido { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public DateTime? FECHACREACION { get; set; }
    }
}
