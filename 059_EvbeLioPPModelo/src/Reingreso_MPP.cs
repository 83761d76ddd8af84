/*
 * Holds a re-entry request: the chosen method, employee code and name, a date as text, and an
 * uploaded file.
 */
using System.Web;

namespace EvbeLio.PP.Modelo
{
    public class Reingreso_MPP
    {
        public string SeleccionMetodo { get; set; }
        public string CODEMPLEADO { get; set; }
        public string Empleado { get; set; }
        public string FECHA { get; set; }
        public HttpPostedFileBase Archivo { get; set; }
    }
}
