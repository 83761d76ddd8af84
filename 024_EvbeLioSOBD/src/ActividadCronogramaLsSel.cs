/*
 * Binds LsSel to ACTIVIDADPLANSEGSAL_TSO over CodActividad and Actividad, optionally narrowed to
 * one subprogram code given as text.
 */
using System;
using System.Globalization;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ActividadCronogramaLsSel : LsSel
    {
        public ActividadCronogramaLsSel(Motor motor, bool AgregarItemTodo) : base(motor, "ACTIVIDADPLANSEGSAL_TSO", "CodActividad", "Actividad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        public ActividadCronogramaLsSel(Motor motor, bool AgregarItemTodo, string codSubPrograma) : base(motor, "ACTIVIDADPLANSEGSAL_TSO", "CodActividad", "Actividad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Empty text leaves Condicion unset; otherwise the code is parsed in the invariant
            // culture and written back, so "1,200" yields "codsubprograma = 1200" and non-numeric
            // text throws.
            if (!codSubPrograma.Equals(string.Empty))
                this.Condicion = "codsubprograma = " + decimal.Parse(codSubPrograma, NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
