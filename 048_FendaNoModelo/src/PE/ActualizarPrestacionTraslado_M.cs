/*
 * Plain holder pairing a CodPrestacion with a new CodEstadoPaso and an Observacion text.
 */
namespace FendaNo.Modelo.PE
{
    public  class ActualizarPrestacionTraslado_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPaso { get; set; }
        public string Observacion { get; set; }
    }
}
