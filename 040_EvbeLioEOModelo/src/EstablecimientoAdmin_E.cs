/*
 * Administrative staff row for an establishment. EstablecimientoAdmin_MEO holds the same data, but
 * its start date and position fields are named FECHAINGRESOEMPRESA, CODCARGOEMPRESA and
 * CARGOEMPRESA.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoAdmin_E 
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string FUNCION { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public string CODCARGO { get; set; }
        public string CARGO { get; set; }
        public string GRADO { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string AREA { get; set; }
    }
}
