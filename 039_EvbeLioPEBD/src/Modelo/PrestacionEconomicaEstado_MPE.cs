using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONECONOMICAESTADO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionEconomicaEstado_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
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
