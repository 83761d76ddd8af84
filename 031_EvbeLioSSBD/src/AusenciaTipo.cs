/*
 * Builds LsSel configurations for AusenciaTipo_TSS and AusenciaSubTipo_TSS, each optionally
 * filtered by Activa, with the subtype list also filtered by a parent CodAusenciaTipo.
 */
using EVROLIN.HG.BD;
using System;

namespace EvbeLio.SS.BD
{
    public class AusenciaTipoLsSel : LsSel
    {
        public AusenciaTipoLsSel(Motor MotorBD, bool AgregarItemTodo=false, string Activa = "") : base(MotorBD, "AusenciaTipo_TSS", "CodAusenciaTipo", "AusenciaTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            if(Activa!="")
                Condicion = "Activa =" + Motor.Sql.Cadena(Activa);
        }
    }

    public class AusenciaSubTipoLsSel : LsSel
    {
        public AusenciaSubTipoLsSel(Motor MotorBD, bool AgregarItemTodo = false, string Activa = "",string CodAusenciaTipo="") : base(MotorBD, "AusenciaSubTipo_TSS", "CodAusenciaSubTipo", "AusenciaSubTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            if (!CodAusenciaTipo.Equals(string.Empty))
                Condicion = "CodAusenciaTipo = " + Motor.Sql.Cadena(CodAusenciaTipo);
            else
                Condicion = "CodAusenciaTipo = 0";

            // Activa can be joined with AND because Condicion was set on both branches above.
            if (Activa != "")
                Condicion = Condicion + " AND Activa =" + Motor.Sql.Cadena(Activa);
        }
    }
}
