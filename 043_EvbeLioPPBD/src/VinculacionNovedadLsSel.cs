/*
 * Selection list of vinculación novedades; the second constructor takes Condicion from the caller.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class VinculacionNovedadLsSel : LsSel
    {
        public VinculacionNovedadLsSel(Motor MotorBD, Boolean AgregarItemTodo) : base(MotorBD, "VinculacionNovedad_TPP", "CodVinculacionNovedad", "VinculacionNovedad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }

        public VinculacionNovedadLsSel(Motor MotorBD, Boolean AgregarItemTodo, string Condicion) : base(MotorBD, "VinculacionNovedad_TPP", "CodVinculacionNovedad", "VinculacionNovedad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // The caller's text becomes the filter exactly as given, with nothing added around it.
            this.Condicion = Condicion;
        }
    }
}
