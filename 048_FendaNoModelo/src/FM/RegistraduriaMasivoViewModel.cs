/*
 * Holds two string options, EnPantalla and EnArchivo, with a RespuestaLista of
 * RegistraduriaMasivoRespuestaItem results.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class RegistraduriaMasivoViewModel
    {
        public string EnPantalla { get; set; }
        public string EnArchivo { get; set; }
        public List<RegistraduriaMasivoRespuestaItem> RespuestaLista { get; set; }
    }
}
