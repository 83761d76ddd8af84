/*
 * Has the same eleven fields as EstablecimientoAdmin_E, but the start date, position code and
 * position name use different names. Copying the two classes by property name would therefore skip
 * those three, so they must be mapped by hand.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoAdmin_MEO 
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string FUNCION { get; set; }
        public DateTime? FECHAINGRESOEMPRESA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string GRADO { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string AREA { get; set; }
    }
}
