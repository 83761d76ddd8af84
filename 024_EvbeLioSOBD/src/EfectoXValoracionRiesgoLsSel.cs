/*
 * Lists amenazas tied to one risk valuation. Condicion joins EfectoXValoracionRiesgo_TSO to
 * Amenaza_TSS on codefecto = codamenaza and filters by codValoracionRiesgo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EfectoXValoracionRiesgoLsSel : LsSel
    {
        public EfectoXValoracionRiesgoLsSel(Motor motor, bool agregarItemTodo, decimal codValoracionRiesgo) : base(motor, "EfectoXValoracionRiesgo_TSO evr, Amenaza_TSS a", "a.CodAmenaza", "a.Amenaza", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            this.Condicion = "a.codamenaza = evr.codefecto AND evr.codvaloracionriesgo = " + codValoracionRiesgo;
        }
    }
}
