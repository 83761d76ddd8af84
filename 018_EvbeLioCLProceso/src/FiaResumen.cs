/*
 * Holds five decimal amounts V1 to V5, whose sum Total recomputes on each read, plus text fields
 * and a counter.
 */
namespace EvbeLio.CL.Proceso
{
    public class FiaResumen
    {
        public decimal Total { get { return V1 + V2 + V3 + V4 + V5; } }
        public string id;
        public string Tipo;
        public decimal V1 = 0;
        public decimal V2 = 0;
        public decimal V3 = 0;
        public decimal V4 = 0;
        public decimal V5 = 0;
        public string CodTercero;
        public int Contador;
    }
}
